/*
 * Drives the identity editor's tabs through a Browser on the shared TestSite. Each test opens an
 * identity, or an unsaved one when the key is null, at a tab, then opens the relationship,
 * duplicate or licensed-contact editor. It saves through that editor and checks both the tab
 * grid's row keys and the stored rows. DuplicateRuleTests instead seeds a temporary database for
 * each test and calls IdentityDuplicate.VerifyCanAddLinks directly, reducing each result to its
 * code.
 */
using System;
using System.IO;
using System.Linq;
using Welririx.Core;
using Xunit;

namespace Welririx.Resources.Tests
{
	/// <summary>Relationships, duplicates and licensed contacts, added from the identity editor's tabs through their
	/// editors and the identity picker.</summary>
	public class RelationshipEditorTests : IClassFixture<TestSite>
	{
		/// <summary>
		/// Prefixes of the controls inside each tab. For example, gdRelationships in the
		/// relationships tab is posted as tabPageRelationships_view$gdRelationships.
		/// </summary>
		private const string RelationshipsTab = "tabPageRelationships_view$", DuplicatesTab = "tabPageDuplicates_view$", LicensesTab = "tabPageLicenses_view$";
		private readonly TestSite site;

		public RelationshipEditorTests(TestSite site)
		{
			this.site = site;
		}

		[Fact]
		public void ARelationshipIsAddedWithALicensedContactListedOnBothSidesEditedAndDeletedButNotToItself()
		{
			// Identity 1002 becomes the source of the new relationship.
			Browser browser = new Browser(site).OpenIdentity("1002", "tabPageRelationships");
			browser.Submit(RelationshipsTab + "btNewRelationship");
			Assert.Contains("/UpdateRelationship.aspx", browser.Url);
			Assert.Contains(">Employee</option>", browser.Html);
			// Both type fields are posted, yet the pair Cousin and Employee is refused with the
			// both-types message.
			browser.Submit("btSave", "_ebDestinationLastName", "Smithers", "_ebSourceType", "Cousin", "_ebDestinationType", "Employee");
			Assert.Contains("Both relationship types are required", browser.Messages);
			// Smi and Jan find Smith, Jane, the identity being edited, so the save is refused.
			browser.Submit("btSave", "_ebDestinationLastName", "Smi", "_ebDestinationFirstName", "Jan", "_ebSourceType", "Employer", "_ebDestinationType", "Employee");
			Assert.Contains("related to itself", browser.Messages);

			// Smithers alone matches 1001, and the types typed before stay in the form. The box
			// also stores a licensed relationship with 1001 as licensee.
			browser.Submit("btSave", "_ebDestinationLastName", "Smithers", "_ebDestinationFirstName", "", "_cbAlsoAddLicensedContact", "on");
			Assert.Contains("/BrowserUpdateIdentity.aspx", browser.Url);
			object key = site.Query("SELECT IDRELKEY FROM IDENTITYRELATIONSHIP WHERE SOURCE_IDKEY = 1002 AND DEST_IDKEY = 1001 AND SOURCE_RELTYPE = 'Employer' AND DEST_RELTYPE = 'Employee'");
			Assert.NotNull(key);
			Assert.Equal(1L, site.Query("SELECT COUNT(*) FROM LICENSEDRELATIONSHIP WHERE PROVIDEDFOR_IDKEY = 1002 AND LICENSEE_IDKEY = 1001"));
			Assert.Contains(key.ToString(), browser.RowKeys(RelationshipsTab + "gdRelationships"));
			Assert.Contains("Smithers", browser.Html);
			// A second browser on 1001 lists the same key, so the one stored row shows from both
			// sides.
			Assert.Contains(key.ToString(), new Browser(site).OpenIdentity("1001", "tabPageRelationships").RowKeys(RelationshipsTab + "gdRelationships"));

			browser.Submit(RelationshipsTab + "btEditRelationship", RelationshipsTab + "gdRelationships$selected", key.ToString());
			// The editor shows the destination as last name, comma, first name.
			Assert.Equal("Smithers, Wayland", browser.Value("_ebDestination2"));
			browser.Submit("btSave", "_ebSourceType", "Partner", "_ebDestinationType", "Partner");
			Assert.Equal("Partner", site.Query("SELECT DEST_RELTYPE FROM IDENTITYRELATIONSHIP WHERE IDRELKEY = " + key));

			// The delete removes the stored row as well as the grid row.
			browser.Submit(RelationshipsTab + "gdRelationships$delete", RelationshipsTab + "gdRelationships$selected", key.ToString());
			Assert.Equal(0L, site.Query("SELECT COUNT(*) FROM IDENTITYRELATIONSHIP WHERE IDRELKEY = " + key));
			Assert.DoesNotContain(key.ToString(), browser.RowKeys(RelationshipsTab + "gdRelationships"));
		}

		[Fact]
		public void SeveralMatchesOpenThePickerWithoutTheIdentityAndANewIdentityStoresItsRelationshipOnSave()
		{
			Browser browser = new Browser(site).OpenIdentity(null, "tabPageRelationships");
			// A post naming no button types the unsaved identity's names into the form.
			browser.Submit(null, "EditLastName", "Smith", "EditFirstName", "Junior");
			browser.Submit(RelationshipsTab + "btNewRelationship");
			// The last name alone matches 1000 and 1002, so the identity picker opens instead of
			// saving.
			browser.Submit("btSave", "_ebDestinationLastName", "Smith", "_ebSourceType", "Child", "_ebDestinationType", "Parent");
			Assert.Contains("/LookupContactIdentity.aspx", browser.Url);
			Assert.Contains("Select Identity", browser.Html);
			Assert.Equal(new[] { "1000", "1002" }, browser.RowKeys("gdContacts"));

			browser.Submit("btSelect", "gdContacts$selected", "1002");
			Assert.Contains("/UpdateRelationship.aspx", browser.Url);
			Assert.Equal("Smith, Jane", browser.Value("_ebDestination2"));
			// For an unsaved identity the relationship is only shown. It is stored, as the next
			// count proves, only when the identity's own _btSave runs.
			browser.Submit("btSave");
			Assert.Contains("Jane", browser.Html);
			Assert.Equal(0L, site.Query("SELECT COUNT(*) FROM IDENTITYRELATIONSHIP WHERE DEST_IDKEY = 1002 AND SOURCE_RELTYPE = 'Child'"));

			browser.Submit("_btSave");
			Assert.Equal(1L, site.Query("SELECT COUNT(*) FROM IDENTITYRELATIONSHIP r JOIN CONTACTIDENTITY i ON i.IDKEY = r.SOURCE_IDKEY "
				+ "WHERE i.NAMEFIRST = 'Junior' AND r.DEST_IDKEY = 1002 AND r.SOURCE_RELTYPE = 'Child' AND r.DEST_RELTYPE = 'Parent'"));
		}

		[Fact]
		public void ADuplicateOrAliasIsAddedButNotASecondPrimaryOrACircleAndDeleted()
		{
			// The duplicate link is made from 1003, with Smithers 1001 as the primary.
			Browser browser = new Browser(site).OpenIdentity("1003", "tabPageDuplicates");
			browser.Submit(DuplicatesTab + "gdDuplicates$newitem");
			Assert.Contains("/UpdateDuplicate.aspx", browser.Url);
			browser.Submit("btSave", "_ebDestinationLastName", "Smithers", "_ddDuplicateType", "alias");
			Assert.Contains("/BrowserUpdateIdentity.aspx", browser.Url);
			object key = site.Query("SELECT IDDUPKEY FROM IDENTITYDUPLICATE WHERE PRIMARY_IDKEY = 1001 AND DUPLICATE_IDKEY = 1003 AND ISALIAS = 'Y'");
			Assert.NotNull(key);
			Assert.Equal(new[] { key.ToString() }, browser.RowKeys(DuplicatesTab + "gdDuplicates"));

			browser.Submit(DuplicatesTab + "gdDuplicates$newitem");
			// Jane Smith as primary would give 1003 a second primary, so the save is refused.
			browser.Submit("btSave", "_ebDestinationLastName", "Smith", "_ebDestinationFirstName", "Jane");
			Assert.Contains("only one primary", browser.Messages);
			// Making 1003 the primary of 1001 would reverse the stored link, and it is refused
			// with the own-primary message.
			browser.Submit("btSave", "_ebDestinationLastName", "Smithers", "_ebDestinationFirstName", "", "Primary", "_rbSourcePrimary");
			Assert.Contains("its own primary", browser.Messages);
			browser.Submit("btCancel");
			// Counted over the whole table: after the cancel only the alias link is stored.
			Assert.Equal(1L, site.Query("SELECT COUNT(*) FROM IDENTITYDUPLICATE"));

			browser.Submit(DuplicatesTab + "gdDuplicates$delete", DuplicatesTab + "gdDuplicates$selected", key.ToString());
			Assert.Equal(0L, site.Query("SELECT COUNT(*) FROM IDENTITYDUPLICATE"));
		}

		[Fact]
		public void ANewIdentitysDuplicatesTabOffersTradeNamesAndNoDuplicateLinkAfterPostbacks()
		{
			Browser browser = new Browser(site).OpenIdentity(null, "tabPageDuplicates");
			// Two trade names are added through the blank row gdDba$n$1 of an unsaved identity.
			browser.Submit(DuplicatesTab + "gdDba$add", DuplicatesTab + "gdDba$n$1", "Corner Shop");
			browser.Submit(DuplicatesTab + "gdDba$add", DuplicatesTab + "gdDba$n$1", "Second Shop");
			Assert.Contains("Corner Shop", browser.Html);
			Assert.DoesNotContain("gdDuplicates", browser.Html);
			Assert.DoesNotContain("Add duplicate or alias", browser.Html);
			// Forge posts the newitem of the hidden duplicate grid anyway. The page stays on the
			// identity editor instead of opening the duplicate editor.
			browser.Forge(DuplicatesTab + "gdDuplicates$newitem");
			Assert.Contains("/BrowserUpdateIdentity.aspx", browser.Url);
		}

		[Fact]
		public void ALicensedContactIsAddedEditedAndDeletedButNotToItself()
		{
			Browser browser = new Browser(site).OpenIdentity("1004", "tabPageLicenses");
			browser.Submit(LicensesTab + "btNewLicensedContact");
			Assert.Contains("/UpdateLicensedRelationship.aspx", browser.Url);
			// Sm_th with first name Under is refused because it names the identity being edited.
			browser.Submit("btSave", "_ebDestinationLastName", "Sm_th", "_ebDestinationFirstName", "Under");
			Assert.Contains("its own licensed contact", browser.Messages);

			browser.Submit("btSave", "_ebDestinationLastName", "Smithers", "_ebDestinationFirstName", "");
			object key = site.Query("SELECT LICRELKEY FROM LICENSEDRELATIONSHIP WHERE PROVIDEDFOR_IDKEY = 1004 AND LICENSEE_IDKEY = 1001");
			Assert.NotNull(key);
			Assert.Equal(new[] { key.ToString() }, browser.RowKeys(LicensesTab + "gdLicensedContacts"));

			browser.Submit(LicensesTab + "btEditLicensedContact", LicensesTab + "gdLicensedContacts$selected", key.ToString());
			Assert.Equal("Smithers", browser.Value("_ebDestinationLastName"));
			// The typed expire date is stored and read back starting with the same day.
			browser.Submit("btSave", "ebExpireDate", "2030-01-31");
			Assert.StartsWith("2030-01-31", Convert.ToString(site.Query("SELECT EXPIREDATE FROM LICENSEDRELATIONSHIP WHERE LICRELKEY = " + key)));

			browser.Submit(LicensesTab + "gdLicensedContacts$delete", LicensesTab + "gdLicensedContacts$selected", key.ToString());
			Assert.Equal(0L, site.Query("SELECT COUNT(*) FROM LICENSEDRELATIONSHIP WHERE LICRELKEY = " + key));
		}
	}

	/// <summary>The rules of duplicate links, called directly on a database of their own.</summary>
	public class DuplicateRuleTests : IDisposable
	{
		/// <summary>
		/// A fresh file for each instance. xUnit creates one instance per test, so each test seeds
		/// its own database and Dispose deletes it.
		/// </summary>
		private readonly string database = Path.Combine(Path.GetTempPath(), "welririx-" + Guid.NewGuid().ToString("N") + ".db");

		public DuplicateRuleTests()
		{
			// Seeded before the process-wide settings point at it, so code that runs later reads
			// this file.
			TestSite.Seed(database);
			ServerApplication.Settings["AppRoot"] = TestSite.Source;
			ServerApplication.Settings["Database"] = database;
		}

		public void Dispose()
		{
			File.Delete(database);
		}

		/// <summary>
		/// Builds an unsaved link holding only its own key and the keys of the two identities.
		/// </summary>
		private static IdentityDuplicate Link(int temporaryKey, int primary, int duplicate)
		{
			return new IdentityDuplicate { IdentityDuplicateKey = temporaryKey, PrimaryContact = new ContactIdentity { IdentityKey = primary },
				DuplicateContact = new ContactIdentity { IdentityKey = duplicate } };
		}

		/// <summary>
		/// Checks the links against the stored ones, with an empty collection as the other
		/// argument. Returns 0 on success, otherwise the failure code, so the assertions compare
		/// against the code constants.
		/// </summary>
		private static long Verify(params IdentityDuplicate[] links)
		{
			var toAdd = new IdentityDuplicateCollection();
			foreach (IdentityDuplicate link in links)
				toAdd.Add(link);
			Result result = IdentityDuplicate.VerifyCanAddLinks(null, new IdentityDuplicateCollection(), toAdd);
			return result.IsSuccess ? 0 : result.Code;
		}

		[Fact]
		public void ALinkMayGiveNoIdentityTwoPrimariesOrMakeACircleWithTheStoredLinks()
		{
			// Stores 1000 as the primary of 1001.
			Assert.True(Link(2, 1000, 1001).Add().IsSuccess);
			// 1001 as the primary of 1002 passes, so a chain is allowed.
			Assert.Equal(0L, Verify(Link(2, 1001, 1002)));
			Assert.Equal(IdentityDuplicate.SelfLinkCode, Verify(Link(2, 1002, 1002)));
			// Refused because 1001 already has 1000 as its primary.
			Assert.Equal(IdentityDuplicate.TwoPrimariesCode, Verify(Link(2, 1002, 1001)));
			// Together with the stored link, these close the circle 1000, 1001, 1002, 1000.
			Assert.Equal(IdentityDuplicate.CircularCode, Verify(Link(2, 1001, 1002), Link(3, 1002, 1000)));

			var deleted = new IdentityDuplicateCollection();
			// Passed as deleted, so 1001 no longer counts as having a primary and 1002 may become
			// it.
			deleted.Add(Link(1000, 1000, 1001));
			var none = new IdentityDuplicateCollection();
			var added = new IdentityDuplicateCollection();
			added.Add(Link(2, 1002, 1001));
			Assert.True(IdentityDuplicate.VerifyCanAddLinks(null, deleted, added, none).IsSuccess, "the deleted link no longer counts");
		}
	}
}
