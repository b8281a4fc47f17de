/*
 * Drives the host form through a Browser on the shared TestSite. Open posts the start page's entry
 * button with numbered fields, and Contact supplies the six fields of the contact variant. Each
 * test then posts Save, the control's own buttons or the lookup pages, and reads labels, inputs
 * and the database. The constants hold the name and id prefixes of the two controls' fields. One
 * fixture serves the whole class, so tests that need their own rows insert them under keys no
 * other test uses.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.Resources.Tests
{
	/// <summary>The contact control and the identity control on the stand-in portal's host form, opened from the start
	/// page: what the host's Save settles on, the lookups they open, and the rules they rest on.</summary>
	public class HostFormTests : IClassFixture<TestSite>
	{
		private const string C = "ContactControl1_view$", Cid = "ContactControl1_view_", I = "IdentityControl1_view$";
		/// <summary>
		/// Database rows that one test writes are visible to the class's other tests.
		/// </summary>
		private readonly TestSite site;

		public HostFormTests(TestSite site)
		{
			this.site = site;
		}


		/// <summary>The host form with a contact control: the applet, its layout, the contact key, Required, Enabled and
		/// the host applet.</summary>
		private Browser Contact(string applet, string layout, string key, bool required = false, bool enabled = true, string host = "")
		{
			// The values go out in position order: applet 0, layout 1, key 2, Required 3, Enabled
			// 4, host 5. The booleans are posted as their ToString text, so required: true posts
			// "True" under ContactOnHostForm$3.
			return Open("ContactOnHostForm", applet, layout, key, required.ToString(), enabled.ToString(), host);
		}

		private Browser Open(string entry, params string[] values)
		{
			var browser = new Browser(site);
			browser.Get("/Default.aspx");
			// Each value is posted under entry, a dollar and its position. The pairs are flattened
			// to name, value, name, value, which is the form Submit takes. For example,
			// Open("IdentityOnHostForm", "1") posts IdentityOnHostForm$0 = 1 along with the entry
			// button.
			browser.Submit(entry, values.SelectMany((value, i) => new[] { entry + "$" + i, value }).ToArray());
			// A failed open leaves the browser on another page, so the URL and the messages go
			// into the assert text.
			Assert.True(browser.Url.Contains("/HostForm.aspx"), browser.Url + " " + browser.Messages);
			return browser;
		}

		[Fact]
		public void OneMatchIsLoadedAndTheHostGetsItsKey()
		{
			Browser browser = Contact("ContactControlApplet", "Normal", "1");
			// The last and first name match exactly one seeded contact, so Save returns its key
			// 1002 to the host without a lookup and loads its stored day phone.
			browser.Submit("btSave", C + "ebLastName", "Smith", C + "ebFirstName", "Jane");
			Assert.Equal("1002", browser.Text("lblKey"));
			Assert.Equal("2175550122", browser.Value(Cid + "ebDayPhone"));
		}

		[Fact]
		public void SeveralMatchesOpenTheLookupAndThePickedOneContinuesTheHost()
		{
			Browser browser = Contact("ContactControlApplet", "Normal", "1");
			// This name pair matches more than one contact, so Save leaves for the contact search
			// instead of continuing the host.
			browser.Submit("btSave", C + "ebLastName", "Smith", C + "ebFirstName", "John");
			Assert.True(browser.Url.Contains("/ContactSearch.aspx"), browser.Url + " " + browser.Messages);
			// Without a host applet the search page offers no way to skip the contact.
			Assert.DoesNotContain("skipContact", browser.Html);
			browser.Submit("btnSearch");
			Assert.Equal(new[] { "1000" }, browser.RowKeys("ContactList"));
			browser.Submit("btnSelect", "ContactList$selected", "1000");
			Assert.Equal("Continued", browser.Text("lblResult"));
			Assert.Equal("1000", browser.Text("lblKey"));

			// With CallCentreApplet as the host, the skip button is offered, and it continues the
			// host with -99 as its key.
			browser = Contact("ContactControlApplet", "Normal", "1", host: "CallCentreApplet");
			browser.Submit("btSave", C + "ebLastName", "Smith", C + "ebFirstName", "John");
			browser.Submit("skipContact");
			Assert.Equal("Continued", browser.Text("lblResult"));
			Assert.Equal("-99", browser.Text("lblKey"));
		}

		[Fact]
		public void AStoredContactIsUpdatedInPlace()
		{
			// Row 1500 belongs to this test, and INSERT OR IGNORE keeps a rerun against the same
			// database from failing on the key.
			site.Query("INSERT OR IGNORE INTO CONTACTIDENTITY (IDKEY, NAMELAST, NAMEFIRST) VALUES (1500, 'Keeper', 'Kim'); "
				+ "INSERT OR IGNORE INTO CONTACT (CNTCTKEY, IDKEY, CITY, DAYPHONE) VALUES (1500, 1500, 'Salem', '5035550100')");
			Browser browser = Contact("ContactControlApplet", "Normal", "1500");
			Assert.Equal("5035550100", browser.Value(Cid + "ebDayPhone"));
			// Only the phone is posted, and the name is unchanged, so the loaded contact is
			// updated under its own key rather than searched.
			browser.Submit("btSave", C + "ebDayPhone", "5035550199");
			Assert.Equal("1500", browser.Text("lblKey"));
			Assert.Equal("5035550199", site.Query("SELECT DAYPHONE FROM CONTACT WHERE CNTCTKEY = 1500"));
		}

		[Fact]
		public void TheInfoButtonOpensTheIdentityEditorAndBackTheContactReloads()
		{
			Browser browser = Contact("ContactControlApplet", "Normal", "1000");
			browser.Submit(C + "infoButton");
			Assert.Contains("/BrowserUpdateIdentity.aspx", browser.Url);
			Assert.Equal("Smith", browser.Value("EditLastName"));
			// Cancelling in the identity editor returns to the host form, which shows contact 1000
			// reloaded from storage.
			browser.Submit("btCancel");
			Assert.Equal("Springfield", browser.Value(Cid + "ebCity"));
		}

		[Fact]
		public void ForeignSwitchesThePhoneMasks()
		{
			Browser browser = Contact("ContactControlApplet", "Normal", "1000");
			// A null button posts only the checkbox change. Posting null for cbForgn clears it
			// again, and the mask then leaves the twenty-place form.
			browser.Submit(null, C + "cbForgn", "on");
			Assert.Equal("####################", browser.Attribute(Cid + "ebDayPhone", "data-maskformat"));
			browser.Submit(null, C + "cbForgn", null);
			Assert.NotEqual("####################", browser.Attribute(Cid + "ebDayPhone", "data-maskformat"));
		}

		[Fact]
		public void TheDetailButtonShowsTheDataMinerPanelAndBack()
		{
			Browser browser = Contact("ContactControlApplet", "Normal", "1000");
			browser.Submit(C + "btDetail");
			// The panel's legend is the identity's name as last, comma, first. Its DetailButton
			// returns to the editing view.
			Assert.Matches("<legend>\\s*Smith, John\\s*</legend>", browser.Html);
			Assert.Contains("Stored values", browser.Html);
			browser.Submit(C + "DetailButton");
			Assert.Equal("Springfield", browser.Value(Cid + "ebCity"));

			browser = Contact("ContactControlApplet", "Normal", "1");
			// The contact is unsaved and no name is typed, so there is nothing to look up and only
			// a message appears.
			browser.Submit(C + "btDetail");
			Assert.Contains("Type a last or first name", browser.Messages);
		}

		[Fact]
		public void TheReadOnlyVariantIsLockedAndTheDisabledCanEditOneUnlocksOnRequest()
		{
			Browser browser = Contact("ContactReadOnlyApplet", "Normal", "1000");
			Assert.Contains("disabled=", Input(browser, "ebDayPhone"));
			// The read-only applet ignores a forged unlock post. The field stays disabled, and
			// Save still returns the loaded key.
			browser.Forge(C + "ebDayPhone$unlock");
			Assert.Contains("disabled=", Input(browser, "ebDayPhone"));
			browser.Submit("btSave");
			Assert.Equal("1000", browser.Text("lblKey"));
			site.Query("INSERT OR IGNORE INTO CONTACTIDENTITY (IDKEY, NAMELAST, NAMEFIRST) VALUES (1510, 'Locked', 'Lee'); "
				+ "INSERT OR IGNORE INTO CONTACT (CNTCTKEY, IDKEY, CITY, DAYPHONE) VALUES (1510, 1510, 'Salem', '5035550110')");
			// This applet also starts locked, but it honours its unlock button, after which a
			// typed phone is stored.
			browser = Contact("ContactDisableCanEditApplet", "Normal", "1510");
			Assert.Contains("disabled=", Input(browser, "ebDayPhone"));
			browser.Submit(C + "ebDayPhone$unlock");
			Assert.DoesNotContain("disabled=", Input(browser, "ebDayPhone"));
			browser.Submit("btSave", C + "ebDayPhone", "5035550111");
			Assert.Equal("1510", browser.Text("lblKey"));
			Assert.Equal("5035550111", site.Query("SELECT DAYPHONE FROM CONTACT WHERE CNTCTKEY = 1510"));
		}

		/// <summary>The contact control's input of that id ("" when the layout has none).</summary>
		private static string Input(Browser browser, string id)
		{
			// Takes the first input tag whose id is the contact prefix plus the given id.
			// Match.Value is the empty string when nothing matches, which the layout test reads as
			// the field being absent.
			return Regex.Match(browser.Html, "<input[^>]*id=\"" + Cid + id + "\"[^>]*>").Value;
		}

		[Fact]
		public void SeveralIdentitiesOpenThePickListAndTheSelectedOneContinuesTheHost()
		{
			// Opens with identity key 1. A last name alone that matches several identities goes to
			// the identity pick list.
			Browser browser = Open("IdentityOnHostForm", "1");
			browser.Submit("btSave", I + "ebLastName", "Smith");
			Assert.True(browser.Url.Contains("/ContactIdentitySearch.aspx"), browser.Url + " " + browser.Messages);
			// Those whose last name starts with the one typed.
			Assert.Equal(new[] { "1000", "1001", "1002", "1003" }, browser.RowKeys("ContactList"));
			browser.Submit("btSelect", "ContactList$selected", "1002");
			Assert.Equal("Continued", browser.Text("lblResult"));
			Assert.Equal("1002", browser.Text("lblKey"));
		}

		[Fact]
		public void AddInThePickListCreatesTheIdentityAndTheHostContinuesWithIt()
		{
			Browser browser = Open("IdentityOnHostForm", "1");
			browser.Submit("btSave", I + "ebLastName", "Newcombe", I + "ebFirstName", "Nora");
			Assert.Contains("/ContactIdentitySearch.aspx", browser.Url);
			// A name with no match still opens the pick list, and Add there opens the identity
			// editor filled with the typed names.
			browser.Submit("btAdd");
			Assert.Equal("Newcombe Nora", browser.Value("EditLastName") + " " + browser.Value("EditFirstName"));
			browser.Submit("_btSave");
			Assert.True(browser.Url.Contains("/HostForm.aspx"), browser.Url + " " + browser.Messages);
			Assert.Equal("Continued", browser.Text("lblResult"));
			// The new key is read back from the database because it is generated when the identity
			// is saved.
			Assert.Equal(site.Query("SELECT IDKEY FROM CONTACTIDENTITY WHERE NAMELAST = 'Newcombe'").ToString(), browser.Text("lblKey"));
		}

		[Fact]
		public void TheLayoutFollowsTypeAndEnabledAndEachSavesTheSameWay()
		{
			foreach (string layout in new[] { "Normal", "Compact", "CallCentre_AU" })
			{
				Browser browser = Contact("ContactControlApplet", layout, "1");
				// Compact drops the address and phones section, and CallCentre_AU has no fax
				// input. Every layout still resolves the same name pair to 1002.
				Assert.Equal(layout != "Compact", browser.Html.Contains("Address and phones"));
				Assert.Equal(layout != "CallCentre_AU", Input(browser, "ebFax").Length > 0);
				browser.Submit("btSave", C + "ebLastName", "Smith", C + "ebFirstName", "Jane");
				Assert.Equal("1002", browser.Text("lblKey"));
				Assert.Equal("Springfield", browser.Value(Cid + "ebCity"));
			}
			// With Enabled false, the inputs render disabled, the search button is not rendered at
			// all, and Save passes the loaded key 1000 through.
			Browser locked = Contact("ContactControlApplet", "Normal", "1000", enabled: false);
			Assert.Contains("disabled=", Input(locked, "ebCity"));
			Assert.DoesNotContain(Cid + "btSearch", locked.Html);
			locked.Submit("btSave");
			Assert.Equal("1000", locked.Text("lblKey"));
		}

		[Fact]
		public void OnValidateSearchesOrUpdatesOnlyForWhatWasTyped()
		{
			// Required: an empty last name is refused.
			Browser browser = Contact("ContactControlApplet", "Normal", "1", required: true);
			browser.Submit("btSave", C + "ebFirstName", "Jane", C + "ebCity", "Springfield");
			// The refusal comes back as a warning with code 1 instead of a search or a saved key.
			Assert.StartsWith("Warning (code 1)", browser.Text("lblResult"));
			Assert.Contains("Some of the contact's details are missing", browser.Messages);

			// A new record may carry one typed field (per record) without a search.
			browser = Contact("ContactControlApplet", "Normal", "1");
			browser.Submit("btSave", C + "ebLastName", "Smith");
			// The key stays 1, the one posted at open.
			Assert.Equal("1", browser.Text("lblKey"));

			// A stored contact saved unchanged stays as it is; a typed contact type is an edit of it.
			site.Query("INSERT OR IGNORE INTO CONTACTIDENTITY (IDKEY, NAMELAST, NAMEFIRST) VALUES (1520, 'Typed', 'Tess'); "
				+ "INSERT OR IGNORE INTO CONTACT (CNTCTKEY, IDKEY, CITY, DAYPHONE) VALUES (1520, 1520, 'Salem', '5035550120')");
			browser = Contact("ContactControlApplet", "Normal", "1520");
			browser.Submit("btSave");
			Assert.Equal("1520", browser.Text("lblKey"));
			// Saving unchanged writes nothing, so the column stays NULL, which is read back as
			// DBNull.Value.
			Assert.Equal(System.DBNull.Value, site.Query("SELECT CONTACTTYPE FROM CONTACT WHERE CNTCTKEY = 1520"));
			browser.Submit("btSave", C + "ebcontactType", "Work");
			Assert.Equal("Work", site.Query("SELECT CONTACTTYPE FROM CONTACT WHERE CNTCTKEY = 1520"));

			// A changed name is not stored over the contact: it is searched, and with no match the lookup opens.
			browser.Submit("btSave", C + "ebFirstName", "Tom");
			Assert.Contains("/ContactSearch.aspx", browser.Url);
			// The lookup opens while the stored first name is untouched, so a name edit in this
			// control never overwrites the identity.
			Assert.Equal("Tess", site.Query("SELECT NAMEFIRST FROM CONTACTIDENTITY WHERE IDKEY = 1520"));
		}

		[Fact]
		public void SearchAndLookupLoadTheChosenContactWithoutContinuingTheHost()
		{
			Browser browser = Contact("ContactControlApplet", "Normal", "1");
			// The control's own Search and Lookup buttons fill its fields without saving, so
			// lblResult stays empty afterwards.
			browser.Submit(C + "btSearch", C + "ebLastName", "Smith", C + "ebFirstName", "Jane");
			Assert.Equal("Springfield", browser.Value(Cid + "ebCity"));
			browser.Submit(C + "btLookup");
			browser.Submit("btnSearch", "ebFirstName", "John");
			browser.Submit("btnSelect", "ContactList$selected", "1000");
			Assert.Equal("John", browser.Value(Cid + "ebFirstName"));
			Assert.Equal("", browser.Text("lblResult"));

			// Details of an unsaved contact: the lookup first, then the panel of the one picked.
			browser = Contact("ContactControlApplet", "Normal", "1");
			// Detail with only a last name goes through the lookup first, and the panel then shows
			// the contact picked there.
			browser.Submit(C + "btDetail", C + "ebLastName", "Smith");
			browser.Submit("btnSearch", "ebFirstName", "Jane");
			browser.Submit("btnSelect", "ContactList$selected", "1002");
			Assert.Matches("<legend>\\s*Smith, Jane\\s*</legend>", browser.Html);
			Assert.Contains("Stored values", browser.Html);
		}

		[Fact]
		public void AnIdentityTypedResolvesOnlyWhenExactlyOneMatches()
		{
			Browser browser = Open("IdentityOnHostForm", "1");
			// Nothing is typed, so the key stays 1. A last name with no match opens the pick list,
			// and closing it returns with the key unchanged.
			browser.Submit("btSave");
			Assert.Equal("1", browser.Text("lblKey"));
			browser.Submit("btSave", I + "ebLastName", "Nobody");
			Assert.Contains("/ContactIdentitySearch.aspx", browser.Url);
			browser.Submit("btClose");
			Assert.Equal("1", browser.Text("lblKey"));

			// Exactly one: its key; saved again unchanged, nothing is searched.
			browser.Submit("btSave", I + "ebLastName", "Smithers");
			Assert.Equal("1001", browser.Text("lblKey"));
			// The second Save posts no changes, so it succeeds without a search and keeps 1001.
			browser.Submit("btSave");
			Assert.StartsWith("Succeeded", browser.Text("lblResult"));
			Assert.Equal("1001", browser.Text("lblKey"));
		}
	}
}
