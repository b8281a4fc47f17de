/*
 * Calls the identity and contact classes directly, without pages, on a temporary database that the
 * constructor seeds and points ServerApplication.Settings at; Dispose deletes the file. xUnit
 * builds the class anew for each test, so every test gets its own file, and the process-wide
 * settings are pointed at it before the test runs. NewContact builds an unsaved Home contact under
 * a temporary key, and Stored checks for an identity by its last name.
 */
using System;
using System.IO;
using System.Linq;
using Welririx.Contact.Identity.Version2;
using Welririx.Core;
using Xunit;

namespace Welririx.Resources.Tests
{
	/// <summary>The rules of saving identities and contacts, called directly on a database of their own.</summary>
	public class IdentityRuleTests : IDisposable
	{
		/// <summary>
		/// A new file name for each test instance, so tests never share rows.
		/// </summary>
		private readonly string database = Path.Combine(Path.GetTempPath(), "welririx-" + Guid.NewGuid().ToString("N") + ".db");

		public IdentityRuleTests()
		{
			TestSite.Seed(database);
			ServerApplication.Settings["AppRoot"] = TestSite.Source;
			ServerApplication.Settings["Database"] = database;
		}

		public void Dispose()
		{
			File.Delete(database);
		}

		/// <summary>
		/// The key passed is temporary; after a successful Add the contact holds a stored key of
		/// 1000 or more, as the transaction test checks.
		/// </summary>
		private static Contact NewContact(int temporaryKey, string addressLine1)
		{
			var contact = new Contact { ContactKey = temporaryKey, AddressLine1 = addressLine1, City = "Springfield", State = "IL", PostalCode = "62701" };
			contact.ContactType.Code = "Home";
			return contact;
		}

		private static bool Stored(string lastName)
		{
			var identity = new ContactIdentity { LastName = lastName };
			var where = new Welririx.Core.Data.DBOperativeCollection();
			where.Add(new Welririx.Core.Data.IDOperativeByCommonID("Resources", "ContactIdentity.LastName", lastName));
			// Loads by last name through a where collection; NoDataFound means no identity with
			// that name is stored.
			return !identity.Load(where).IsNoDataFound;
		}

		[Fact]
		public void AFederalTaxIdAnotherIdentityHasIsRefusedOnAddAndUpdate()
		{
			var first = new ContactIdentity { LastName = "Taxed", FederalTaxId = "12-3456789" };
			Assert.True(first.Add().IsSuccess);

			// The surrounding blanks show that the comparison ignores them.
			var second = new ContactIdentity { LastName = "Again", FederalTaxId = " 12-3456789 " };
			Result added = second.Add();
			Assert.True(added.HasFailed);
			Assert.Equal((long)ContactIdentityResultCodes.DuplicateFederalTaxId, added.Code);
			Assert.Equal(ResultSeverity.Error, added.Severity);
			Assert.False(Stored("Again"));

			var other = new ContactIdentity { IdentityKey = 1002 };
			other.Load();
			other.FederalTaxId = "12-3456789";
			// Updating another identity to a taken ID fails with the same code, while updating the
			// holder itself passes.
			Assert.Equal((long)ContactIdentityResultCodes.DuplicateFederalTaxId, other.Update().Code);
			first.LastName = "Retaxed";
			Assert.True(first.Update().IsSuccess, "an identity keeps its own federal tax ID");
		}

		[Fact]
		public void ANewIdentityIsStoredWithItsContactsInOneTransactionOrNotAtAll()
		{
			var identity = new ContactIdentity { LastName = "Newman", FirstName = "Ann" };
			identity.Contacts.Add(NewContact(2, "1 Elm St"));
			identity.Contacts.Add(NewContact(3, "2 Oak St"));
			Assert.True(identity.BeginTransaction("AddIdentityAndContact").IsSuccess);
			Result result = identity.Add();
			foreach (IContact contact in identity.Contacts)
			{
				contact.Identity.IdentityKey = identity.IdentityKey;
				// Each contact needs the identity's new key before its own Add. The results are
				// combined with +=, and a single failure makes the combined result fail.
				result += contact.Add();
			}
			Assert.True(result.IsSuccess);
			Assert.True(identity.CommitTransaction("AddIdentityAndContact").IsSuccess);
			Assert.True(identity.Contacts.Cast<IContact>().All(c => c.ContactKey >= 1000 && c.IsLoaded));

			var loaded = new ContactIdentity { IdentityKey = identity.IdentityKey };
			Assert.False(loaded.Load().IsNoDataFound);
			Assert.Equal("Ann", loaded.FirstName);
			Assert.Equal(new[] { "1 Elm St", "2 Oak St" }, loaded.Contacts.Cast<IContact>().Select(c => c.AddressLine1).ToArray());
			Assert.Equal("Home", loaded.Contacts[0].ContactType.Code);
			Assert.Equal(identity.IdentityKey, loaded.Contacts[0].Identity.IdentityKey);

			var failing = new ContactIdentity { LastName = "Rolledback" };
			failing.BeginTransaction("AddIdentityAndContact");
			result = failing.Add();
			Contact kept = NewContact(2, "3 Ash St");
			kept.Identity.IdentityKey = failing.IdentityKey;
			result += kept.Add();
			// This contact never receives the identity key, so its Add fails, and the rollback
			// also removes the contact already added.
			result += NewContact(3, "4 Fir St").Add();
			Assert.True(result.HasFailed, "a contact of no stored identity is refused");
			Assert.True(failing.RollBackTransaction("AddIdentityAndContact").IsSuccess);
			Assert.False(Stored("Rolledback"));
			Assert.True(new Contact { ContactKey = kept.ContactKey }.Load().IsNoDataFound);
		}

		[Fact]
		public void ADuplicateContactHasTheSameAddressAndTypeAndAnEmailAddressMustLookRight()
		{
			var identity = new ContactIdentity { IdentityKey = 1000 };
			identity.Load();
			identity.Contacts.Add(NewContact(2, "1 Elm St"));
			bool isDup = false;
			int identityKey = 0;

			// Address, case and surrounding blanks aside, matches the identity's in-memory contact
			// of the same type and hands the identity key back by ref.
			NewContact(3, "  1 ELM st ").CheckDuplicateContact(ref isDup, ref identityKey, identity);
			Assert.True(isDup, "the same address in memory, in other case and blanks");
			Assert.Equal(1000, identityKey);

			Contact work = NewContact(3, "1 Elm St");
			work.ContactType.Code = "Work";
			work.CheckDuplicateContact(ref isDup, ref identityKey, identity);
			Assert.False(isDup, "another contact type");

			var stored = new Contact { City = "springfield ", State = "il", PostalCode = "62701" };
			stored.ContactType.Code = "";
			// With no address and an empty type, the city and state compared without case or
			// blanks match the identity's stored contact.
			stored.CheckDuplicateContact(ref isDup, ref identityKey, new ContactIdentity { IdentityKey = 1000 });
			Assert.True(isDup, "the stored contact 1000 of identity 1000");

			// A blank address counts as valid. A domain without a dot and an inner space are
			// refused.
			Assert.True(new Contact { EMailAddress = "  " }.IsEmailValid());
			Assert.True(new Contact { EMailAddress = "ann.newman@example.org" }.IsEmailValid());
			Assert.False(new Contact { EMailAddress = "ann.newman@example" }.IsEmailValid());
			Assert.False(new Contact { EMailAddress = "ann newman@example.org" }.IsEmailValid());
		}
	}
}
