/*
 * Drives the identity browser and the address contacts page through Browser, against one TestSite
 * fixture shared by every test in the class. The constructor seeds rows keyed from 2000 upward.
 * Each test opens the start page, posts a portal entry to reach a page, then posts form fields and
 * checks grid row keys, control values or raw HTML. Posted field names use the "$" control
 * prefixes below, while rendered element ids use the same path joined with "_".
 */
using System.Linq;
using Xunit;

namespace Welririx.Resources.Tests
{
	/// <summary>The identity browser (criteria panel, identity and contact detail panels) and the address contacts panel,
	/// opened from the start page and used through the stand-in browsers' pages.</summary>
	public class BrowserTests : IClassFixture<TestSite>
	{
		/// <summary>
		/// Naming prefixes of the search, identity detail and contact detail panels; a posted field
		/// is a prefix plus the control id.
		/// </summary>
		private const string Csi = "SearchPanel_view$", Ibd = "IdentityDetail_view$", Cia = "ContactDetail_view$";
		private readonly TestSite site;

		public BrowserTests(TestSite site)
		{
			this.site = site;
			// xUnit builds a new instance for each test, so this runs before every test; the
			// INSERT OR IGNORE statements make later runs leave the existing rows alone.
			Fill(site);
		}

		/// <summary>Four identities alike by last name (a contractor, one with a licence valid today, one expired), their
		/// contacts (one foreign), a web user, a duplicate and an entitlement record.</summary>
		private static void Fill(TestSite site)
		{
			new Browser(site).Get("/Default.aspx"); // the start page makes the sibling modules' tables
			// 2002 has an expire date in the past, so it appears only when cbExpired is ticked;
			// 2000 is the only contractor ('Y').
			site.Query("INSERT OR IGNORE INTO CONTACTIDENTITY (IDKEY, NAMELAST, NAMEFIRST, ISCONTRACTOR, EXPIREDATE) VALUES (2000, 'Browse', 'Ann', 'Y', NULL), "
				+ "(2001, 'Browse', 'Bob', 'N', NULL), (2002, 'Browsey', 'Cal', 'N', '2020-01-01 00:00:00'), (2003, 'Browning', 'Dee', 'N', NULL)");
			// The licence of 2001 runs far into the future and the licence of 2003 has expired, so
			// the licensed filter keeps only 2001.
			site.Query("INSERT OR IGNORE INTO CONTRACTORSLICENSE (LICENSEKEY, LICENSEE_IDKEY, LICENSETYPE, LICENSENO, ISINACTIVE, EXPIREDATE) VALUES "
				+ "(2000, 2001, 'GEN', 'B-1', 'N', '2999-01-01 00:00:00'), (2001, 2003, 'GEN', 'B-2', 'N', '2020-01-01 00:00:00')");
			// Contact 2001 is foreign, which gives it the twenty-digit phone mask. CORRDELIVERY
			// values 2 and 0 are shown as "Both" and "Mail" in the contact panel test.
			site.Query("INSERT OR IGNORE INTO CONTACT (CNTCTKEY, IDKEY, ADDR1, CITY, DAYPHONE, FOREIGNADDR, EMAIL, CORRDELIVERY) VALUES "
				+ "(2000, 2000, '1 Elm St', 'Salem', '5035550100', 'N', 'ann@example.com', 2), (2001, 2001, '9 Rue Haute', 'Paris', '33140000000', 'Y', '', 0)");
			site.Query("INSERT OR IGNORE INTO WEBUSER (WEBUSERKEY, USERNAME, EMAIL) VALUES (2000, 'annb', 'ann@example.com'), (2001, 'bobby', '')");
			// Marks 2003 as an alias duplicate of 2000, which the detail panel of 2000 renders as
			// a "2003" button and the word "Alias".
			site.Query("INSERT OR IGNORE INTO IDENTITYDUPLICATE (IDDUPKEY, PRIMARY_IDKEY, DUPLICATE_IDKEY, ISALIAS) VALUES (2000, 2000, 2003, 'Y')");
			// Entitlement type key 1000 is shown by its code "SENIOR" in the entitlement test.
			site.Query("INSERT OR IGNORE INTO ENTITLEMENTCONTACT (ENTCONTACTKEY, IDKEY, ENTITLEMENTNO, ENTTYPEKEY, EFFECTIVEDATE) VALUES (2000, 2000, 'E-77', 1000, '2024-05-01 00:00:00')");
		}


		/// <summary>
		/// Posts the portal entry with field entry+"$0" carrying the value the page opens with (for
		/// example an identity key, or an empty string). It asserts that the redirect reached the
		/// page, and puts the URL and messages in the failure text.
		/// </summary>
		private static Browser Open(TestSite site, string entry, string page, string value)
		{
			var browser = new Browser(site);
			browser.Get("/Default.aspx");
			browser.Submit(entry, entry + "$0", value);
			Assert.True(browser.Url.Contains(page), browser.Url + " " + browser.Messages);
			return browser;
		}

		/// <summary>
		/// Opens the browser with no identity, then posts btnSearch with alternating field names
		/// and values.
		/// </summary>
		private Browser Search(params string[] fields)
		{
			Browser browser = Open(site, "IdentityBrowser", "/IdentityBrowser.aspx", "");
			browser.Submit("btnSearch", fields);
			return browser;
		}

		[Fact]
		public void SearchIdentitiesWithTheLastNameAndWebUserPopups()
		{
			// The prefix "Brow" matches four last names, but 2002 has expired, so three rows come
			// back in key order.
			Browser browser = Search(Csi + "slastname", "Brow");
			Assert.Equal(new[] { "2000", "2001", "2003" }, browser.RowKeys("gdIdentities"));

			// The last-name popup runs on Host.aspx. Picking row 2001 there returns to the browser
			// with that identity's first name in the box, so the next search narrows to 2001
			// alone.
			browser.Submit(Csi + "slastname$popup", Csi + "slastname", "Browse");
			Assert.Contains("/Host.aspx", browser.Url);
			Assert.Equal(new[] { "2000", "2001" }, browser.RowKeys("view$Grid1"));
			browser.Submit("view$btnSelect", "view$Grid1$selected", "2001");
			Assert.Contains("/IdentityBrowser.aspx", browser.Url);
			Assert.Equal("Bob", browser.Value("SearchPanel_view_sfirstname"));
			browser.Submit("btnSearch");
			Assert.Equal(new[] { "2001" }, browser.RowKeys("gdIdentities"));

			// The web-user popup with "ann" finds user 2000 only, and selecting it puts its user
			// name into the search box.
			browser.Submit(Csi + "webuser$popup", Csi + "webuser", "ann");
			Assert.Equal(new[] { "2000" }, browser.RowKeys("gdWebUsers"));
			browser.Submit("btSelect", "gdWebUsers$selected", "2000");
			Assert.Equal("annb", browser.Value("SearchPanel_view_webuser"));
		}

		[Theory]
		[InlineData("cbExpired", new[] { "2000", "2001", "2002", "2003" })]
		[InlineData("cbIsContractor", new[] { "2000" })]
		[InlineData("cbIsLicensed", new[] { "2001" })]
		public void TheContractorLicensedAndExpiredBoxesChangeTheQuery(string box, string[] expected)
		{
			// Same search each time with one box ticked: cbExpired adds 2002, cbIsContractor
			// leaves only 2000, and cbIsLicensed leaves 2001 because the licence of 2003 has
			// expired.
			Assert.Equal(expected, Search(Csi + "slastname", "Brow", Csi + box, "on").RowKeys("gdIdentities"));
		}

		[Fact]
		public void IdentityDetailsOpenTheEditorViewersAndDataMiner()
		{
			Browser browser = Search(Csi + "slastname", "Browse");
			browser.Submit("gdIdentities$open", "gdIdentities$selected", "2000");
			Assert.Equal("Browse", browser.Value("IdentityDetail_view_lastname"));
			Assert.Equal(new[] { "2000" }, browser.RowKeys(Ibd + "gdContact"));
			Assert.Contains(">2003</button>", browser.Html);
			Assert.Contains("Alias", browser.Html);

			// The database is changed while the editor is open, and after Cancel the panel shows
			// the new first name. This proves the panel reloads from the database on return. The
			// name is put back because the fixture is shared and the address test expects the
			// original name.
			browser.Submit(Ibd + "infoButton");
			Assert.Contains("/BrowserUpdateIdentity.aspx", browser.Url);
			site.Query("UPDATE CONTACTIDENTITY SET NAMEFIRST = 'Anne' WHERE IDKEY = 2000");
			browser.Submit("btCancel");
			Assert.Equal("Anne", browser.Value("IdentityDetail_view_firstname"));
			site.Query("UPDATE CONTACTIDENTITY SET NAMEFIRST = 'Ann' WHERE IDKEY = 2000");

			// Zoom buttons are named grid$zoom$row$column, here the first cell of the first
			// contact row.
			browser.Submit(Ibd + "gdContact$zoom$0$0");
			Assert.Contains("/InfoViewContact.aspx", browser.Url);
			browser.Submit("btCancel");
			browser.Submit(Ibd + "btnRebateHistory");
			Assert.Contains("/BillingStandIn.aspx", browser.Url);
			browser.Submit("btClose");

			// Zooming on the duplicate opens a nested browser on 2003; btClose returns to 2000,
			// whose first name is checked to confirm the return.
			browser.Submit(Ibd + "_gridDuplicates$zoom$0$0");
			Assert.Contains("/IdentityBrowser.aspx", browser.Url);
			Assert.Equal("Browning", browser.Value("IdentityDetail_view_lastname"));
			browser.Submit("btClose");
			Assert.Equal("Ann", browser.Value("IdentityDetail_view_firstname"));

			// btnDetail replaces the detail controls with a stored-values view, and DetailButton
			// switches back to the controls.
			browser.Submit(Ibd + "btnDetail");
			Assert.Contains("Stored values", browser.Html);
			Assert.DoesNotContain("IdentityDetail_view_lastname", browser.Html);
			browser.Submit(Ibd + "DetailButton");
			Assert.Equal("Browse", browser.Value("IdentityDetail_view_lastname"));
			Assert.DoesNotContain("Stored values", browser.Html);
		}

		[Fact]
		public void TheContactPanelShowsTheIdentitysContactAndOpensTheEditor()
		{
			// Opening with a key lists just that identity and fills the contact panel from its
			// contact, here the foreign one.
			Browser browser = Open(site, "IdentityBrowser", "/IdentityBrowser.aspx", "2001");
			Assert.Equal(new[] { "2001" }, browser.RowKeys("gdIdentities"));
			Assert.Equal("9 Rue Haute", browser.Value("ContactDetail_view_addr1"));
			Assert.Equal("####################", browser.Attribute("ContactDetail_view_dayphone", "data-maskformat"));
			Assert.Equal("Mail", browser.Value("ContactDetail_view_ebCorrespondenceDelivery"));

			browser = Open(site, "IdentityBrowser", "/IdentityBrowser.aspx", "2000");
			Assert.Equal("(###) ###-####", browser.Attribute("ContactDetail_view_dayphone", "data-maskformat"));
			Assert.Equal("ann@example.com", browser.Value("ContactDetail_view_email"));
			Assert.Equal("Both", browser.Value("ContactDetail_view_ebCorrespondenceDelivery"));
			// The city change made while the editor is open shows after Cancel, so the contact
			// panel also reloads on return.
			browser.Submit(Cia + "infoButton");
			Assert.Contains("/BrowserUpdateIdentity.aspx", browser.Url);
			site.Query("UPDATE CONTACT SET CITY = 'Eugene' WHERE CNTCTKEY = 2000");
			browser.Submit("btCancel");
			Assert.Equal("Eugene", browser.Value("ContactDetail_view_city"));
		}

		[Fact]
		public void TheEntitlementBoxShowsOnlyWithRight34595()
		{
			Browser browser = Open(site, "IdentityBrowser", "/IdentityBrowser.aspx", "2000");
			Assert.Equal("E-77", browser.Value("IdentityDetail_view_ebEntitlementNumber"));
			browser.Submit("gdIdentities$open", "gdIdentities$selected", "2000");
			Assert.Equal("SENIOR", browser.Value("IdentityDetail_view_ebEntitlementType"));
			browser = Open(site, "IdentityBrowser", "/IdentityBrowser.aspx", "2001");
			// Identity 2001 has no entitlement row, so a label replaces the entitlement inputs.
			Assert.Equal("No entitlement record.", browser.Text("IdentityDetail_view_lblNoRecord"));
			Assert.DoesNotContain("IdentityDetail_view_ebEntitlementNumber", browser.Html);

			// A separate site with right 34595 denied starts from an empty database, so it needs
			// its own Fill. The entitlement box must stay absent even after a round trip through
			// the stored-values view.
			using (var denied = new TestSite("34595"))
			{
				Fill(denied);
				browser = Open(denied, "IdentityBrowser", "/IdentityBrowser.aspx", "2000");
				Assert.Contains("IdentityDetail_view_lastname", browser.Html);
				Assert.DoesNotContain("IdentityDetail_view_gbEntitlement", browser.Html);
				browser.Submit(Ibd + "btnDetail");
				browser.Submit(Ibd + "DetailButton");
				Assert.DoesNotContain("IdentityDetail_view_gbEntitlement", browser.Html);
			}
		}

		[Fact]
		public void AddressContactsAreCurrentUntilAnEndDatePasses()
		{
			// A link is listed as current unless one of its end dates has passed. 2004 ends today
			// and stays current. 2002, 2003 and 2005 each have one end date in the past and go to
			// the second grid, even though 2005's other role runs on.
			site.Query("INSERT OR IGNORE INTO ADDRESS (ADDRESSKEY, BLOCK) VALUES (2000, 'B7')");
			site.Query("INSERT OR IGNORE INTO ADDRESSCONTACTLINK (LINKKEY, ADDRESSKEY, CNTCTKEY, ISOWNER, ISOCCUPANT, OWNERTODATE, OCCUPANTTODATE) VALUES "
				+ "(2000, 2000, 2000, 'Y', 'N', NULL, NULL), (2001, 2000, 2001, 'N', 'Y', NULL, '2999-01-01 00:00:00'), "
				+ "(2002, 2000, 1000, 'Y', 'N', '2020-01-01 00:00:00', NULL), (2003, 2000, 1001, 'N', 'Y', NULL, '2020-01-01 00:00:00'), "
				+ "(2004, 2000, 1002, 'Y', 'Y', date('now'), '2999-01-01 00:00:00'), (2005, 2000, 1003, 'Y', 'Y', '2020-01-01 00:00:00', '2999-01-01 00:00:00')");
			Browser browser = Open(site, "AddressContacts", "/AddressBrowser.aspx", "2000");
			Assert.Equal(new[] { "2000", "2001", "2004" }, browser.RowKeys("AddressContacts_view$addressContactLink"));
			Assert.Equal(new[] { "2002", "2003", "2005" }, browser.RowKeys("AddressContacts_view$Grid1"));
			// The third cell follows ISOWNER: 'Y' for contact 2000 and 'N' for contact 2001.
			Assert.Contains("<td>Ann</td><td>Browse</td><td>Yes</td>", browser.Html);
			Assert.Contains("<td>Bob</td><td>Browse</td><td>No</td>", browser.Html);
		}
	}
}
