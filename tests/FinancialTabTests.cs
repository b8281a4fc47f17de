/*
 * Tests the identity editor's Financial tab and the entitlement editor. Each test builds its own
 * TestSite with a chosen list of denied rights. Site also writes Entitlement.aspx, a copy of the
 * start page with one more portal entry that runs EntitlementOpener, so the entitlement editor can
 * be opened as a child applet. The tests check the credit rating and its history, that unrendered
 * links cannot be posted, what the editor stores, and what denied rights hide or lock.
 */
using System.IO;
using Welririx.Billing;
using Welririx.Core;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.Resources.Tests
{
	/// <summary>Opens the entitlement editor as the identity editor does, with an entitlement record of identity 1000;
	/// shows what the editor hands back.</summary>
	public class EntitlementOpener : VisualApplet
	{
		/// <summary>
		/// Builds an unsaved entitlement record, sets identity key 1000 on its Identity reference,
		/// and calls the editor applet by its type name with Returned as the callback.
		/// </summary>
		public Result InitView()
		{
			var entitlement = new EntitlementContact();
			entitlement.Identity.IdentityKey = 1000;
			return CallChildApplet("Welririx.Resources.EntitlementContactInformationApplet", Returned, entitlement);
		}

		/// <summary>
		/// Ignores whatever the editor hands back and only reports success.
		/// </summary>
		public Result Returned(params object[] values)
		{
			return Result.Success;
		}
	}

	/// <summary>The identity editor's Financial tab (credit rating and history) and the entitlement editor.</summary>
	public class FinancialTabTests
	{

		/// <summary>A site with a credit rating setup, three ratings of identity 1000, and the rights given denied.</summary>
		private static TestSite Site(string deniedRights)
		{
			var site = new TestSite(deniedRights);
			// The new entry is inserted just before the ContractorLookupById tag, found by its
			// exact text; if that text changes, Replace finds nothing and the Entitlement entry
			// never appears.
			File.WriteAllText(Path.Combine(site.Root, "Entitlement.aspx"), File.ReadAllText(Path.Combine(TestSite.Source, "Default.aspx"))
				.Replace("<Welririx:PortalEntry ID=\"ContractorLookupById\"", "<Welririx:PortalEntry ID=\"Entitlement\" runat=\"server\" Text=\"Entitlement\" Moniker=\"Welririx.Resources.Tests.EntitlementOpener\" />\n<Welririx:PortalEntry ID=\"ContractorLookupById\""));
			// The three ratings are inserted out of date order, and the newest is the middle row,
			// so both the label and the newest-first history prove the rows are sorted.
			site.Query(@"INSERT INTO CREDITRATINGSETUP (SETUPKEY, ISSETUP) VALUES (1, 'Y');
				INSERT INTO CREDITHISTORY (IDKEY, HISTDATE, RATING, SCORE) VALUES (1000, '2024-03-01 00:00:00', 'Fair', 610),
					(1000, '2026-01-15 00:00:00', 'Good', 720), (1000, '2025-06-30 00:00:00', 'Poor', 540)");
			return site;
		}

		[Fact]
		public void TheFinancialTabShowsTheNewestRatingAndTheHistoryNewestFirst()
		{
			// An empty string denies no rights.
			using (TestSite site = Site(""))
			{
				Browser browser = new Browser(site).OpenIdentity("1000", "tabPageFinancial");
				// The label joins the name, the newest rating and its score, here "Good" with 720.
				Assert.Equal("Smith, John Q - Good - Credit Rating, Score 720", browser.Text("tabPageFinancial_view_uccCreditHistorySwap_view_lblCreditInformation"));
				browser.Submit("tabPageFinancial_view$uccCreditHistorySwap_view$btViewCreditHistory");
				Assert.Contains("/CreditHistoryInfoviewer.aspx", browser.Url);
				Assert.Matches("2026-01-15.*Good.*2025-06-30.*Poor.*2024-03-01.*Fair", browser.Html.Replace("\n", " "));
				browser.Submit("btClose");
				Assert.Contains("/BrowserUpdateIdentity.aspx", browser.Url);

				// Identity 1002 has no rating, so the label is empty.
				browser = new Browser(site).OpenIdentity("1002", "tabPageFinancial");
				Assert.Equal("", browser.Text("tabPageFinancial_view_uccCreditHistorySwap_view_lblCreditInformation"));
			}
		}

		[Fact]
		public void WithoutTheUtilityBillingLicenceNoPostOfTheHiddenLinksOpensTheEntitlementEditor()
		{
			using (TestSite site = Site(""))
			{
				Browser browser = new Browser(site).OpenIdentity("1000", "tabPageFinancial");
				foreach (string link in new[] { "lblShowEntitlement", "lblSetupEntitlement" })
				{
					Assert.DoesNotContain(link, browser.Html);
					// Forge posts an event for a control that was not rendered. The page stays on
					// the identity editor, and the table count proves no entitlement row was made.
					browser.Forge("tabPageFinancial_view$" + link);
					Assert.Contains("/BrowserUpdateIdentity.aspx", browser.Url);
				}
				Assert.Equal(0L, site.Query("SELECT COUNT(*) FROM ENTITLEMENTCONTACT"));
			}
		}

		[Fact]
		public void TheEntitlementEditorStoresAKnownTypeAndVerifiesAndExpires()
		{
			using (TestSite site = Site(""))
			{
				var browser = new Browser(site);
				browser.Get("/Entitlement.aspx");
				browser.Submit("Entitlement");
				Assert.Contains("/EntitlementContactInformation.aspx", browser.Url);
				// An unknown type code blocks the save with a message; picking row 1001 in the
				// popup fills in its code.
				browser.Submit("btSave", "ebEntitlementType", "NOPE", "ebEntitlementNumber", "E-1");
				Assert.Contains("no entitlement type with this code", browser.Messages);

				browser.Submit("ebEntitlementType$popup");
				Assert.Contains("/GenericSearch.aspx", browser.Url);
				browser.Submit("btSelect", "gdSearch$selected", "1001");
				Assert.Equal("LOWINC", browser.Value("ebEntitlementType"));

				// Verify and Expire each open a date dialog. Clear Expire then empties both the
				// expire date and the reason, so the save stores a NULL expire date and an empty
				// reason.
				browser.Submit("lblVerifyEntitlementNumber");
				browser.Submit("btOk", "ebDate", "2026-11-30");
				Assert.Contains("Verified on", browser.Html);
				browser.Submit("lblExpire");
				browser.Submit("btOk", "ebDate", "2027-01-31", "ebReason", "MOVED");
				Assert.Contains("reason MOVED", browser.Html);
				browser.Submit("lblClearExpire");
				browser.Submit("btSave");
				Assert.Contains("/Default.aspx", browser.Url);
				Assert.Equal("E-1", site.Query("SELECT ENTITLEMENTNO FROM ENTITLEMENTCONTACT WHERE IDKEY = 1000 AND ENTTYPEKEY = 1001"));
				Assert.Equal("2026-11-30 00:00:00", site.Query("SELECT VERIFIEDDATE FROM ENTITLEMENTCONTACT WHERE IDKEY = 1000"));
				// The boolean expression in SQLite yields 1 as a long when both conditions hold.
				Assert.Equal(1L, site.Query("SELECT EXPIREDATE IS NULL AND EXPIREREASON = '' FROM ENTITLEMENTCONTACT WHERE IDKEY = 1000"));
			}
		}

		[Fact]
		public void DeniedRightsHideTheCreditRatingAndLockTheEntitlementInputs()
		{
			// Rights are passed as a comma-separated list.
			using (TestSite site = Site("35596,34597"))
			{
				Browser browser = new Browser(site).OpenIdentity("1000", "tabPageFinancial");
				Assert.DoesNotContain("Credit Rating", browser.Html);

				browser = new Browser(site);
				browser.Get("/Entitlement.aspx");
				browser.Submit("Entitlement");
				Assert.Contains("disabled", browser.Attribute("ebEntitlementNumber", "disabled"));
				Assert.DoesNotContain("lblVerifyEntitlementNumber", browser.Html);
				// The trailing quote matches the id's closing quote, so only an element whose id
				// is exactly lblExpire counts.
				Assert.DoesNotContain("lblExpire\"", browser.Html);
			}
		}
	}
}
