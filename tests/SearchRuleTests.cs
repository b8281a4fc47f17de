/*
 * Checks the query layer the lookup rests on, against a freshly seeded temporary database for each
 * test. Criteria are built as DBOperativeCollection items naming Resources common IDs,
 * ContactCollection loads the matching contacts, and Load reduces them to their keys. The last
 * tests call LoadByContractorId and open ContractorLookupApplet through a new AppletSession.
 */
using System;
using System.IO;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.Resources.Tests
{
	/// <summary>The rules the lookup rests on, called directly on a database of their own.</summary>
	public class SearchRuleTests : IDisposable
	{
		private readonly string database = Path.Combine(Path.GetTempPath(), "welririx-" + Guid.NewGuid().ToString("N") + ".db");

		public SearchRuleTests()
		{
			TestSite.Seed(database);
			ServerApplication.Settings["AppRoot"] = TestSite.Source;
			ServerApplication.Settings["Database"] = database;
		}

		public void Dispose()
		{
			File.Delete(database);
		}

		private static int[] Load(DBOperativeCollection where)
		{
			var contacts = new ContactCollection();
			contacts.Load(where);
			// Keys are returned in load order, so the expected arrays fix the order as well.
			return contacts.Cast<IContact>().Select(c => c.ContactKey).ToArray();
		}

		private static IDOperativeByCommonID Criterion(string commonId, ComparisonOperator op, object value)
		{
			return new IDOperativeByCommonID("Resources", commonId, op, value);
		}

		[Fact]
		public void CriteriaFollowPathsAcrossTablesAndExpiryLeavesOutExpiredRows()
		{
			var where = new DBOperativeCollection();
			where.Add(Criterion("Contact.Identity.LastName", ComparisonOperator.SBW, "Smith"));
			where.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.IsContractor", 'Y'));
			Assert.Equal(new[] { 1000, 1001, 1003, 1004 }, Load(where));

			var contacts = new ContactCollection();
			// Adding both expiration criteria to the same collection drops 1003 and 1004.
			contacts.AddIdentityExpirationOperative(where);
			contacts.AddContactExpirationOperative(where);
			Assert.Equal(new[] { 1000, 1001 }, Load(where));
		}

		[Fact]
		public void StartsWithTakesWildcardCharactersLiterally()
		{
			var where = new DBOperativeCollection();
			where.Add(Criterion("Contact.Identity.LastName", ComparisonOperator.StartsWith, "Sm_"));
			// The underscore matches only itself, so Smith is not found.
			Assert.Equal(new[] { 1005 }, Load(where));
		}

		[Fact]
		public void ANestedGroupJoinsItsItemsByItsInnerConcatinatorAndTheRestByItsOuter()
		{
			var either = new DBOperativeCollection();
			either.Add(Criterion("Contact.City", ComparisonOperator.Equal, "Shelbyville"));
			either.Add(Criterion("Contact.City", ComparisonOperator.Equal, "Chicago"));
			var where = new DBOperativeCollection();
			where.Add(new IDOpNestCollection(either, Concatinator.Or, Concatinator.And));
			Assert.Equal(new[] { 1001, 1004 }, Load(where));

			where.Add(new IDOperativeByCommonID("Resources", "Contact.Identity", 1000));
			Assert.Equal(new[] { 1004 }, Load(where));
		}

		[Fact]
		public void LoadByContractorIdFindsOnlyAGivenContractorId()
		{
			var identity = new ContactIdentity { ContractorId = "" };
			Assert.True(identity.LoadByContractorId().IsNoDataFound);
			Assert.Equal(1, identity.IdentityKey);

			identity.ContractorId = "C-200";
			Assert.False(identity.LoadByContractorId().IsNoDataFound);
			Assert.Equal(1001, identity.IdentityKey);
			Assert.Equal("Smithers", identity.LastName);
		}

		[Fact]
		public void TheInitViewOverloadIsChosenByTheArgumentsRuntimeTypes()
		{
			var session = new AppletSession();
			Result result;
			// The same applet is opened three times, and only the runtime type of the argument
			// differs.
			session.Open("Welririx.Resources.ContractorLookupApplet", null, null, new object[] { 1001 }, out result);
			Assert.True(result.IsSuccess && !result.IsNoDataFound, "an int is an identity key: its contractor ID C-200 matches");
			session.Open("Welririx.Resources.ContractorLookupApplet", null, null, new object[] { "1001" }, out result);
			Assert.True(result.IsNoDataFound, "a string is a contractor ID: none is 1001");
			session.Open("Welririx.Resources.ContractorLookupApplet", null, null, new object[] { true }, out result);
			Assert.True(result.HasFailed, "no InitView takes a bool");
		}
	}
}
