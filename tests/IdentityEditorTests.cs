/*
 * Uses the identity editor and the contact editor it opens, each test starting from a new Browser
 * on the shared TestSite and checking both the pages and the rows written. AddContact is the round
 * trip several tests need: it opens a new contact from the contacts tab, posts a complete contact
 * and expects to land back on the identity editor. Tests that need their own identities insert
 * them with plain INSERT under fixed keys, so each such key must stay unique among the class's
 * tests, which share the fixture's database.
 */
using Xunit;

namespace Welririx.Resources.Tests
{
	/// <summary>The identity editor and the contact editor, opened from the start page and used through their pages.</summary>
	public class IdentityEditorTests : IClassFixture<TestSite>
	{
		/// <summary>
		/// Prefix of the posted names inside the contacts tab's view.
		/// </summary>
		private const string ContactsTab = "tabPageContacts_view$";
		private readonly TestSite site;

		public IdentityEditorTests(TestSite site)
		{
			this.site = site;
		}

		/// <summary>Adds a contact through the contact editor and comes back to the identity editor.</summary>
		private static void AddContact(Browser browser, string address, string email)
		{
			browser.Submit(ContactsTab + "btNewContact");
			Assert.Contains("/BrowserUpdateContact.aspx", browser.Url);
			// Delivery follows the e-mail: Email when an address is given, Mail otherwise. The
			// editor refuses Email delivery without an address, as the e-mail test shows.
			browser.Submit("btSaveContact", "DContactType", "Home", "EAddressLine1", address, "ECity", "Springfield", "EState", "IL",
				"EPostalCode", "62704", "EDayPhone", "2175550199", "Eemail", email, "ddbCorrespondenceDelivery", email.Length > 0 ? "Email" : "Mail");
			// Landing back on the identity editor shows the contact was accepted; the messages
			// explain a refusal.
			Assert.True(browser.Url.Contains("/BrowserUpdateIdentity.aspx"), browser.Messages);
		}

		[Fact]
		public void CreatingAnIdentityWithAContactStoresBothAndADuplicateFederalTaxIdIsRefused()
		{
			// OpenIdentity(null) starts a new identity. A null button posts the names as a field
			// change without saving.
			Browser browser = new Browser(site).OpenIdentity(null);
			browser.Submit(null, "EditLastName", "Jones", "EditFirstName", "Ann", "EditFedTaxID", "12-3456789");
			browser.Submit(ContactsTab + "btNewContact");
			// A web user created from the unsaved contact is stored at once and is removed again
			// when that contact is cancelled.
			browser.Submit("btCreateWebUser", "Eemail", "gone@example.com");
			Assert.Equal(1L, site.Query("SELECT COUNT(*) FROM WEBUSER WHERE USERNAME = 'gone@example.com'"));
			browser.Submit("btCancel");
			Assert.Equal(0L, site.Query("SELECT COUNT(*) FROM WEBUSER WHERE USERNAME = 'gone@example.com'"));
			AddContact(browser, "1 Elm St", "ann@example.com");
			Assert.Contains("1 Elm St", browser.Html);

			browser.Submit("_btSave");
			// Saving a new identity returns to the start page. There, lblReturned begins with the
			// new key and the action Add, and the key generated is 1000 or more.
			Assert.Contains("/Default.aspx", browser.Url);
			object key = site.Query("SELECT IDKEY FROM CONTACTIDENTITY WHERE NAMELAST = 'Jones'");
			Assert.True(System.Convert.ToInt32(key) >= 1000);
			Assert.StartsWith(key + ", Add", browser.Text("lblReturned"));
			Assert.Equal("ann@example.com", site.Query("SELECT EMAIL FROM CONTACT WHERE IDKEY = " + key));

			browser = new Browser(site).OpenIdentity(null);
			// A second identity with the same federal tax ID stays on the editor with a message
			// and is not stored.
			browser.Submit(null, "EditLastName", "Other", "EditFedTaxID", "12-3456789");
			browser.Submit("_btSave");
			Assert.Contains("/BrowserUpdateIdentity.aspx", browser.Url);
			Assert.Contains("federal tax ID", browser.Messages);
			Assert.Equal(0L, site.Query("SELECT COUNT(*) FROM CONTACTIDENTITY WHERE NAMELAST = 'Other'"));
		}

		[Fact]
		public void AnOpenedIdentityIsLockedUntilEditAndAContractorNeedsAContractorId()
		{
			Browser browser = new Browser(site).OpenIdentity("1002");
			Assert.Equal("Jane", browser.Value("EditFirstName"));
			// An opened identity renders its fields disabled until _btEdit, after which the
			// attribute reads empty.
			Assert.Contains("disabled", browser.Attribute("EditFirstName", "disabled"));

			browser.Submit("_btEdit");
			Assert.Equal("", browser.Attribute("EditFirstName", "disabled"));
			browser.Submit(null, "EditFirstName", "Janet", "_cbIsContractor", "on");
			// Marking the identity as a contractor without a contractor id is refused. The message
			// names the missing field, and ISCONTRACTOR stays N.
			browser.Submit("btUpdate");
			Assert.Contains("_ebContractorId", browser.Messages);
			Assert.Equal("N", site.Query("SELECT ISCONTRACTOR FROM CONTACTIDENTITY WHERE IDKEY = 1002"));

			// Once the id is given, the same update stores the name change, the id and
			// ISCONTRACTOR Y together.
			browser.Submit("btUpdate", "_ebContractorId", "C-500");
			Assert.Equal("Janet", site.Query("SELECT NAMEFIRST FROM CONTACTIDENTITY WHERE IDKEY = 1002"));
			Assert.Equal("C-500", site.Query("SELECT CONTRACTORID FROM CONTACTIDENTITY WHERE IDKEY = 1002"));
			Assert.Equal("Y", site.Query("SELECT ISCONTRACTOR FROM CONTACTIDENTITY WHERE IDKEY = 1002"));
		}

		[Fact]
		public void AnIdentitysContactsAreAddedEditedViewedAndDeletedButNotTheLastOne()
		{
			Browser browser = new Browser(site).OpenIdentity("1001");
			// The contact is added without an e-mail, so its delivery is Mail.
			AddContact(browser, "9 Oak Ave", "");
			object added = site.Query("SELECT CNTCTKEY FROM CONTACT WHERE ADDR1 = '9 Oak Ave' AND IDKEY = 1001");
			Assert.NotNull(added);

			// The selected row key decides which contact the edit button opens.
			browser.Submit(ContactsTab + "btEditContact", ContactsTab + "gdContact$selected", added.ToString());
			Assert.Contains("/BrowserUpdateContact.aspx", browser.Url);
			Assert.Equal("9 Oak Ave", browser.Value("EAddressLine1"));
			browser.Submit("btSaveContact", "ECity", "Decatur");
			Assert.Contains("/BrowserUpdateIdentity.aspx", browser.Url);
			Assert.Contains("Decatur", browser.Html);
			Assert.Equal("Decatur", site.Query("SELECT CITY FROM CONTACT WHERE CNTCTKEY = " + added));

			// $open shows the contact in a read-only view, and Cancel returns to the editor.
			browser.Submit(ContactsTab + "gdContact$open", ContactsTab + "gdContact$selected", added.ToString());
			Assert.Contains("/InfoViewContact.aspx", browser.Url);
			Assert.Equal("Decatur", browser.Value("ECity"));
			browser.Submit("btCancel");

			// Deleting the seeded contact 1001 succeeds because the added contact remains.
			// Deleting that last one is then refused, and its row stays.
			browser.Submit(ContactsTab + "gdContact$delete", ContactsTab + "gdContact$selected", "1001");
			Assert.Null(site.Query("SELECT CNTCTKEY FROM CONTACT WHERE CNTCTKEY = 1001"));
			browser.Submit(ContactsTab + "gdContact$delete", ContactsTab + "gdContact$selected", added.ToString());
			Assert.Contains("at least one contact", browser.Messages);
			Assert.NotNull(site.Query("SELECT CNTCTKEY FROM CONTACT WHERE CNTCTKEY = " + added));
		}

		[Fact]
		public void TheContactEditorChecksTheEmailAndMakesWebUsersAndContractors()
		{
			Browser browser = new Browser(site).OpenIdentity("1000");
			browser.Submit(ContactsTab + "btEditContact", ContactsTab + "gdContact$selected", "1000");
			// Email delivery is refused first with an empty address and then with a malformed one,
			// each with its own message.
			browser.Submit("btSaveContact", "ddbCorrespondenceDelivery", "Email", "Eemail", "");
			Assert.Contains("needs an e-mail address", browser.Messages);
			browser.Submit("btSaveContact", "Eemail", "not an address");
			Assert.Contains("not valid", browser.Messages);

			// Checking Foreign switches the day phone's placeholder to the twenty-place form.
			browser.Submit(null, "CForeign", "on");
			Assert.Equal("####################", browser.Attribute("EDayPhone", "placeholder"));

			// The web user is stored under the e-mail, and that name is shown in ebWebUser.
			browser.Submit("btCreateWebUser", "Eemail", "john@example.com");
			Assert.Equal("john@example.com", browser.Value("ebWebUser"));
			Assert.Equal(1L, site.Query("SELECT COUNT(*) FROM WEBUSER WHERE USERNAME = 'john@example.com'"));
		}

		[Fact]
		public void AContractorAssociatedInTheContactEditorIsKeptByTheIdentitysNextSave()
		{
			site.Query("INSERT INTO CONTACTIDENTITY (IDKEY, NAMELAST, NAMEFIRST, ISCONTRACTOR) VALUES (1600, 'Builder', 'Bo', 'N'); "
				+ "INSERT INTO CONTACT (CNTCTKEY, IDKEY, CITY) VALUES (1600, 1600, 'Salem')");
			Browser browser = new Browser(site).OpenIdentity("1600");
			browser.Submit(ContactsTab + "btEditContact", ContactsTab + "gdContact$selected", "1600");
			// The contractor id set on the contractor page is held with the identity. It is
			// written when the identity is next updated, here together with an unrelated
			// middle-initial edit.
			browser.Submit("btAssociateContractor");
			Assert.Contains("/UpdateContractor.aspx", browser.Url);
			browser.Submit("btSave", "ebContractorId", "C-900");
			browser.Submit("btSaveContact");
			Assert.Contains("/BrowserUpdateIdentity.aspx", browser.Url);
			browser.Submit("_btEdit");
			browser.Submit("btUpdate", "EditMI", "B");
			// The AND of the three comparisons reads back as 1 only when all three columns hold.
			Assert.Equal(1L, site.Query("SELECT NAMEMID = 'B' AND ISCONTRACTOR = 'Y' AND CONTRACTORID = 'C-900' FROM CONTACTIDENTITY WHERE IDKEY = 1600"));
		}

		[Fact]
		public void AFieldSavedAndThenChangedBackToItsOpenedValueIsStored()
		{
			site.Query("INSERT INTO CONTACTIDENTITY (IDKEY, NAMELAST, NAMEFIRST, ISCONTRACTOR) VALUES (1601, 'Vale', 'Ona', 'N'); "
				+ "INSERT INTO CONTACT (CNTCTKEY, IDKEY, CITY) VALUES (1601, 1601, 'Salem')");
			Browser browser = new Browser(site).OpenIdentity("1601");
			browser.Submit("_btEdit");
			// Changing a field and then changing it back to its opened value must still be
			// written, so the second update stores the original first name again.
			browser.Submit("btUpdate", "EditFirstName", "Onawa");
			Assert.Equal("Onawa", site.Query("SELECT NAMEFIRST FROM CONTACTIDENTITY WHERE IDKEY = 1601"));
			browser.Submit("_btEdit");
			browser.Submit("btUpdate", "EditFirstName", "Ona");
			Assert.Equal("Ona", site.Query("SELECT NAMEFIRST FROM CONTACTIDENTITY WHERE IDKEY = 1601"));
		}
	}
}
