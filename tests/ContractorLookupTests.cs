/*
 * Drives the contractor lookup page through its two portal entries on the site's existing
 * contractor rows, checking the search results, the value handed back to the start page, and the
 * phone masks. The assembly attribute makes every test collection in this assembly run one at a
 * time. Each test here opens the lookup fresh from the start page.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Resources.Tests
{
	/// <summary>The contractor lookup, opened from the start page and used through its pages.</summary>
	public class ContractorLookupTests : IClassFixture<TestSite>
	{
		private readonly TestSite site;

		public ContractorLookupTests(TestSite site)
		{
			this.site = site;
		}

		/// <summary>
		/// Posts the portal entry with its "$0" field carrying the opening value, and asserts that
		/// the redirect reached the lookup page.
		/// </summary>
		private Browser OpenLookup(string entry, string value)
		{
			var browser = new Browser(site);
			browser.Get("/Default.aspx");
			browser.Submit(entry, entry + "$0", value);
			Assert.Contains("/ContractorLookup.aspx", browser.Url);
			return browser;
		}

		[Fact]
		public void SearchingAndSelectingReturnsTheContractorsIdentityKey()
		{
			Browser browser = OpenLookup("ContractorLookupById", "");
			Assert.Equal("", browser.Value("ebLastName"));

			browser.Submit("btnSearch", "ebLastName", "Sm");
			// Not listed: the non-contractor Jane Smith, the expired Smithson and John Smith's expired contact 1004.
			Assert.Equal(new[] { "1000", "1001", "1005" }, browser.RowKeys("ContactList"));

			// The row key is a contact key, but the value handed back is an identity key.
			// Selecting contact 1005 puts 1004 into the start page's label.
			browser.Submit("btnSelect", "ContactList$selected", "1005");
			Assert.Contains("/Default.aspx", browser.Url);
			Assert.Equal("1004", browser.Text("lblReturned"));
		}

		[Fact]
		public void SelectWithoutARowKeepsTheLookupOpenAndQuitReturnsMinusOne()
		{
			Browser browser = OpenLookup("ContractorLookupById", "");
			// With no selected row the page stays open with a message; Quit returns -1 to the
			// start page.
			browser.Submit("btnSelect");
			Assert.Contains("/ContractorLookup.aspx", browser.Url);
			Assert.Contains("No contractor is selected", browser.Messages);

			browser.Submit("btnQuit");
			Assert.Contains("/Default.aspx", browser.Url);
			Assert.Equal("-1", browser.Text("lblReturned"));
		}

		[Fact]
		public void OpeningByIdentityKeyFillsTheBoxesOnlyOnTheFirstRender()
		{
			// Opening with identity key 1000 fills the contractor id and last name boxes and lists
			// that identity's contacts 1000 and 1004. Contact 1004 is listed even though the plain
			// search leaves it out.
			Browser browser = OpenLookup("ContractorLookupByIdentity", "1000");
			Assert.Equal("C-100", browser.Value("ebContractorId"));
			Assert.Equal("Smith", browser.Value("ebLastName"));
			Assert.Equal(new[] { "1000", "1004" }, browser.RowKeys("ContactList"));

			// After Clear, requesting the same URL again leaves both boxes empty, so the opening
			// key fills them only on the first render.
			browser.Submit("btnClear");
			Assert.Equal("", browser.Value("ebContractorId"));
			browser.Get(browser.Url);
			Assert.Equal("", browser.Value("ebLastName"));
			Assert.Equal("", browser.Value("ebContractorId"));
		}

		[Fact]
		public void TheForeignBoxSwitchesThePhoneMasks()
		{
			Browser browser = OpenLookup("ContractorLookupById", "");
			// A post with no button, like an autopostback. Ticking cbForeign switches the day and
			// mobile masks to runs of digits, and a null value unticks it, restoring the domestic
			// mask.
			browser.Submit(null, "cbForeign", "on");
			Assert.Equal("####################", browser.Attribute("ebDayPhone", "placeholder"));
			Assert.Equal("###############", browser.Attribute("ebMobilePhone", "placeholder"));

			browser.Submit(null, "cbForeign", null);
			Assert.Equal("(###) ###-####", browser.Attribute("ebEveningPhone", "placeholder"));
		}
	}
}
