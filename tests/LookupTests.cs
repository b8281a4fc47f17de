/*
 * Drives the lookup and picker pages through a Browser against the shared TestSite fixture. Each
 * test opens a page from /Default.aspx by submitting a named entry with its arguments. It then
 * submits buttons and form fields and checks the listed row keys, the messages, the returned label
 * and the stored rows. Seeded rows use INSERT OR IGNORE, so a test that runs again against the one
 * database shared by the class does not fail on duplicate keys. The last test also opens the
 * applet directly through AppletSession, changing the process-wide ServerApplication.Settings and
 * clearing the denied rights afterwards.
 */
using System.Collections;
using System.IO;
using Welririx.Core;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.Resources.Tests
{
	/// <summary>The contact lookup, the contractor licence picker and the contact picker of an identity, opened from the
	/// start page and used through their pages.</summary>
	public class LookupTests : IClassFixture<TestSite>
	{
		/// <summary>
		/// Prefix of the field names inside the picker hosted by /Host.aspx. Rows builds its grid
		/// names from the same literal, so the two must change together.
		/// </summary>
		private const string Eca = "view$";
		/// <summary>
		/// One instance is shared by every test of the class through xUnit's class fixture, so rows
		/// seeded by one test are visible to the others.
		/// </summary>
		private readonly TestSite site;

		public LookupTests(TestSite site)
		{
			this.site = site;
		}


		/// <summary>
		/// Reads a grid inside the hosted picker, so gdSearch is read as view$gdSearch.
		/// </summary>
		private static string[] Rows(Browser browser, string gridId)
		{
			return browser.RowKeys("view$" + gridId);
		}

		/// <summary>
		/// Uses this class's fixture. The static overload also takes another site, which the
		/// denied-right case needs.
		/// </summary>
		private Browser Open(string entry, string page, params string[] values)
		{
			return Open(site, entry, page, values);
		}

		/// <summary>
		/// Loads the start page and submits the entry button with each argument in a field named
		/// after the entry and its index. For example, entry ContactLookup with value "1" posts
		/// ContactLookup$0 = 1. Unless the browser then lands on a URL containing page, the test
		/// fails at once with the URL and messages as its text.
		/// </summary>
		private static Browser Open(TestSite site, string entry, string page, params string[] values)
		{
			var browser = new Browser(site);
			browser.Get("/Default.aspx");
			// Names and values alternate in one array, the form Submit takes, so there are two
			// slots per value.
			var fields = new string[values.Length * 2];
			for (int i = 0; i < values.Length; i++)
			{
				fields[2 * i] = entry + "$" + i;
				fields[2 * i + 1] = values[i];
			}
			browser.Submit(entry, fields);
			Assert.True(browser.Url.Contains(page), browser.Url + " " + browser.Messages);
			return browser;
		}

		[Fact]
		public void FindAndPickAContact()
		{
			Browser browser = Open("ContactLookup", "/ContactSearch.aspx", "1");
			browser.Submit("btnSearch", "ebLastName", "Smith");
			// Not listed: the expired Smithson and John Smith's expired contact 1004.
			Assert.Equal(new[] { "1000", "1001", "1002" }, browser.RowKeys("ContactList"));
			// The last name is posted empty, so only the city filters, leaving the one contact in
			// Shelby.
			browser.Submit("btnSearch", "ebLastName", "", "ebCity", "Shelby");
			Assert.Equal(new[] { "1001" }, browser.RowKeys("ContactList"));

			// Selecting with no row chosen stays on the page with a message. With 1001 chosen, the
			// start page shows that key.
			browser.Submit("btnSelect");
			Assert.Contains("Select a contact.", browser.Messages);
			browser.Submit("btnSelect", "ContactList$selected", "1001");
			Assert.Contains("/Default.aspx", browser.Url);
			Assert.Equal("1001", browser.Text("lblReturned"));

			// A fresh browser is used here. Quitting returns nothing, which the start page shows
			// as (nothing).
			browser = Open("ContactLookup", "/ContactSearch.aspx", "1");
			browser.Submit("btnQuit");
			Assert.Equal("(nothing)", browser.Text("lblReturned"));
		}

		[Fact]
		public void FromAListedRowTheEditorsOpenAndComingBackSearchesAgain()
		{
			Browser browser = Open("ContactLookup", "/ContactSearch.aspx", "1");
			// Spring matches the city Springfield, which is read from 1000 later in the test.
			browser.Submit("btnSearch", "ebLastName", "Smith", "ebCity", "Spring");
			Assert.Equal(new[] { "1000", "1002" }, browser.RowKeys("ContactList"));

			// Each action leads to an editor, and after its cancel the search page lists the same
			// two rows again.
			browser.Submit("ContactList$merge", "ContactList$selected", "1002");
			Assert.Contains("/BrowserUpdateContact.aspx", browser.Url);
			browser.Submit("btCancel");
			Assert.Equal(new[] { "1000", "1002" }, browser.RowKeys("ContactList"));

			// newitem opens the identity editor prefilled with the searched last name. Its cancel
			// asks a question, answered Yes by a submit naming no button.
			browser.Submit("ContactList$newitem");
			Assert.Contains("/BrowserUpdateIdentity.aspx", browser.Url);
			Assert.Equal("Smith", browser.Value("EditLastName"));
			browser.Submit("btCancel");
			browser.Submit(null, "__answer", "Yes");

			browser.Submit("btnUpdateContact", "ContactList$selected", "1000");
			Assert.Contains("/BrowserUpdateContact.aspx", browser.Url);
			Assert.Equal("Springfield", browser.Value("ECity"));
			browser.Submit("btCancel");
			// open goes to InfoViewContact, whose cancel also returns to the search with the same
			// rows.
			browser.Submit("ContactList$open", "ContactList$selected", "1002");
			Assert.Contains("/InfoViewContact.aspx", browser.Url);
			browser.Submit("btCancel");
			Assert.Contains("/ContactSearch.aspx", browser.Url);
			Assert.Equal(new[] { "1000", "1002" }, browser.RowKeys("ContactList"));
		}

		[Fact]
		public void ANearMatchIsOfferedWhenNothingMatchesAll()
		{
			Browser browser = Open("ContactLookup", "/ContactSearch.aspx", "1");
			Assert.Equal("", browser.Text("_lbNoneFound"));
			// The search uses a lower-case name and a city that nothing has. The list falls back
			// to the last-name matches and the label calls them near matches.
			browser.Submit("btnSearch", "ebLastName", "smith", "ebCity", "Nowhere");
			Assert.Equal(new[] { "1000", "1002" }, browser.RowKeys("ContactList"));
			Assert.Contains("near matches", browser.Text("_lbNoneFound"));
		}

		[Fact]
		public void TheLicensedAndContractorBoxesNarrowTheList()
		{
			// Three licences are seeded: 1001 active with no expiry, 1000 expired, and 1002
			// inactive.
			site.Query("INSERT OR IGNORE INTO CONTRACTORSLICENSE (LICENSEKEY, LICENSEE_IDKEY, LICENSETYPE, LICENSENO, ISINACTIVE, EXPIREDATE) VALUES "
				+ "(1100, 1001, 'GEN', 'G-1', 'N', NULL), (1101, 1000, 'GEN', 'G-2', 'N', '2020-01-01 00:00:00'), (1102, 1002, 'ELEC', 'E-1', 'Y', NULL)");
			Browser browser = Open("ContactLookup", "/ContactSearch.aspx", "1");
			browser.Submit("btnSearch", "ebLastName", "Smith", "_cbIsContractor", "on");
			Assert.Equal(new[] { "1000", "1001" }, browser.RowKeys("ContactList"));
			// Posting the contractor box as null unchecks it. The licensed box then keeps only
			// 1001, the one with an active, unexpired licence.
			browser.Submit("btnSearch", "_cbIsContractor", null, "_cbIsLicensed", "on");
			Assert.Equal(new[] { "1001" }, browser.RowKeys("ContactList"));
		}

		[Fact]
		public void PickAContractorLicence()
		{
			// Holder 1200 owns licences 1200 to 1202, which are active, inactive and expired.
			// Licensee 1201 is linked to Holder with no expiry and has licence 1203. Stranger's
			// link has expired, so its licence 1204 must not appear.
			site.Query("INSERT OR IGNORE INTO CONTACTIDENTITY (IDKEY, NAMELAST, ISCONTRACTOR) VALUES (1200, 'Holder', 'Y'), (1201, 'Licensee', 'Y'), (1202, 'Stranger', 'Y')");
			site.Query("INSERT OR IGNORE INTO CONTRACTORSLICENSE (LICENSEKEY, LICENSEE_IDKEY, LICENSETYPE, LICENSENO, ISINACTIVE, EXPIREDATE) VALUES "
				+ "(1200, 1200, 'GEN', 'H-1', 'N', NULL), (1201, 1200, 'ELEC', 'H-2', 'Y', NULL), (1202, 1200, 'PLMB', 'H-3', 'N', '2020-01-01 00:00:00'), "
				+ "(1203, 1201, 'GEN', 'L-1', 'N', '2999-01-01 00:00:00'), (1204, 1202, 'GEN', 'S-1', 'N', NULL)");
			site.Query("INSERT OR IGNORE INTO LICENSEDRELATIONSHIP (LICRELKEY, PROVIDEDFOR_IDKEY, LICENSEE_IDKEY, EXPIREDATE) VALUES "
				+ "(1200, 1200, 1201, NULL), (1201, 1200, 1202, '2020-01-01 00:00:00')");
			// The picker is opened for identity 1200, passed as its single argument.
			Browser browser = Open("ContractorLicensePicker", "/Host.aspx", "1200");
			// The identity's licences and its effective licensee's; not the licence of the licensee whose link has expired.
			Assert.Equal(new[] { "1200", "1201", "1202", "1203" }, Rows(browser, "gdSearch"));
			// Effective-only drops the inactive 1201 and the expired 1202.
			browser.Submit(Eca + "btnSearch", Eca + "cbEffectiveOnly", "on");
			Assert.Equal(new[] { "1200", "1203" }, Rows(browser, "gdSearch"));
			// With effective-only unchecked, the type EL leaves only the ELEC licence.
			browser.Submit(Eca + "btnSearch", Eca + "ebLicenseType", "EL", Eca + "cbEffectiveOnly", null);
			Assert.Equal(new[] { "1201" }, Rows(browser, "gdSearch"));

			browser.Submit(Eca + "btnSelect", Eca + "gdSearch$selected", "1201");
			Assert.Equal("row 1201", browser.Text("lblReturned"));
		}

		[Fact]
		public void PickAddAndDeleteTheContactsOfAnIdentity()
		{
			site.Query("INSERT OR IGNORE INTO CONTACTIDENTITY (IDKEY, NAMELAST, NAMEFIRST) VALUES (1300, 'Picker', 'Pat')");
			site.Query("INSERT OR IGNORE INTO CONTACT (CNTCTKEY, IDKEY, CONTACTTYPE, ADDR1, CITY) VALUES (1300, 1300, 'Work', '9 Oak St', 'Salem'), (1301, 1300, 'Home', '1 Elm St', 'Salem')");
			// Posted as IdentityContacts$0 = false and IdentityContacts$1 = true.
			Browser browser = Open("IdentityContacts", "/Host.aspx", "false", "true");
			browser.Submit(Eca + "btnSearch", Eca + "ebSearchLastName", "Pick");
			// The clicked control is named by the identity's key. Clicking it loads that
			// identity's contacts.
			browser.Submit(Eca + "IdentityList$1300");
			// Its contacts, and the blank contact a new one is typed into.
			Assert.Equal(new[] { "1300", "1301", "1" }, Rows(browser, "ContactList"));

			// The delete removes both the grid row and the stored contact.
			browser.Submit(Eca + "ContactList$delete", Eca + "ContactList$selected", "1300");
			Assert.Equal(new[] { "1301", "1" }, Rows(browser, "ContactList"));
			Assert.Equal(0L, site.Query("SELECT COUNT(*) FROM CONTACT WHERE CNTCTKEY = 1300"));

			// button1 returns the chosen contact key to the host.
			browser.Submit(Eca + "button1", Eca + "ContactList$selected", "1301");
			Assert.Equal("1301", browser.Text("lblReturned"));

			// Without right 1580 a contact is not deleted.
			using (var denied = new TestSite("1580"))
			{
				// A second site built with 1580 denied. Its counts are read through denied, the
				// site this browser used.
				browser = Open(denied, "IdentityContacts", "/Host.aspx", "false", "true");
				browser.Submit(Eca + "btnSearch", Eca + "ebSearchLastName", "Smith");
				browser.Submit(Eca + "IdentityList$1002");
				browser.Submit(Eca + "ContactList$delete", Eca + "ContactList$selected", "1002");
				Assert.Contains("1002", Rows(browser, "ContactList"));
				Assert.Equal(1L, denied.Query("SELECT COUNT(*) FROM CONTACT WHERE CNTCTKEY = 1002"));
			}
		}

		[Fact]
		public void ANewIdentityWithItsContactNeedsALastNameAndCarriesTheNamesTyped()
		{
			Browser browser = Open("IdentityContacts", "/Host.aspx", "false", "true");
			// No last name is given, so the message names the field and no Dover contact is
			// stored.
			browser.Submit(Eca + "btnNewIdentity", Eca + "ebNewContactType", "Work", Eca + "ebNewCity", "Dover");
			Assert.Contains("A value is required: ebNewLastName", browser.Messages);
			Assert.Equal(0L, site.Query("SELECT COUNT(*) FROM CONTACT WHERE CITY = 'Dover'"));

			// The city is not posted again, yet the stored contact has Dover. So values typed
			// before the refused save stay in the form.
			browser.Submit(Eca + "btnNewIdentity", Eca + "ebNewLastName", "Newman", Eca + "ebNewFirstName", "Nora");
			object key = site.Query("SELECT c.CNTCTKEY FROM CONTACT c JOIN CONTACTIDENTITY i ON i.IDKEY = c.IDKEY WHERE i.NAMELAST = 'Newman' AND i.NAMEFIRST = 'Nora' AND c.CITY = 'Dover'");
			Assert.Equal(key.ToString(), browser.Text("lblReturned"));
		}

		[Fact]
		public void AnAddedContactIsHomeUnlessTypedAndAddingNeedsRight1578()
		{
			site.Query("INSERT OR IGNORE INTO CONTACTIDENTITY (IDKEY, NAMELAST, NAMEFIRST) VALUES (1400, 'Adder', 'Al')");
			Browser browser = Open("IdentityContacts", "/Host.aspx", "false", "true");
			browser.Submit(Eca + "btnSearch", Eca + "ebSearchLastName", "Adder");
			browser.Submit(Eca + "IdentityList$1400");
			// A new identity lists only the blank row 1.
			Assert.Equal(new[] { "1" }, Rows(browser, "ContactList"));
			// menuCommand1 adds the typed address with no contact type, and the address is stored
			// as Home.
			browser.Submit(Eca + "menuCommand1", Eca + "ebNewAddressLine1", "5 Ash St", Eca + "ebNewCity", "Salem");
			object key = site.Query("SELECT CNTCTKEY FROM CONTACT WHERE IDKEY = 1400");
			Assert.Equal(key.ToString(), browser.Text("lblReturned"));
			Assert.Equal("Home", site.Query("SELECT CONTACTTYPE FROM CONTACT WHERE IDKEY = 1400"));

			// Denied right 1578: the applet, opened as the portal opens it, stores nothing.
			ServerApplication.Settings["Database"] = Path.Combine(site.Root, "App_Data", "welririx.db");
			ServerApplication.Settings["DeniedRights"] = "1578";
			try
			{
				Result opened;
				// The arguments mirror the page entry's false and true, plus an empty Hashtable.
				VisualApplet picker = AppletSession.Current.Open("Welririx.Resources.EditContactApplet", null, null, new object[] { false, true, new Hashtable() }, out opened);
				// The event reports success for identity 1400, yet the count stays at the one
				// contact added above.
				Assert.True(AppletSession.Current.Fire(picker, "AddContact", null, "1400").IsSuccess);
				Assert.Equal(1L, site.Query("SELECT COUNT(*) FROM CONTACT WHERE IDKEY = 1400"));
			}
			finally
			{
				// Cleared in finally, so later tests are not denied the right even when an
				// assertion fails.
				ServerApplication.Settings["DeniedRights"] = "";
			}
		}
	}
}
