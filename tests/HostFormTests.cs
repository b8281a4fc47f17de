using System.IO;
using Mono.Data.Sqlite;
using Xunit;

namespace Welririx.Resources.Tests
{
	/// <summary>The contact control and the identity control on the stand-in portal's host form, opened from the start
	/// page: what the host's Save settles on, the lookups they open, and the rules they rest on.</summary>
	public class HostFormTests : IClassFixture<TestSite>
	{
		private const string C = "ContactControl1_view$", Cid = "ContactControl1_view_", I = "IdentityControl1_view$";
		private readonly TestSite site;

		public HostFormTests(TestSite site)
		{
			this.site = site;
		}

		private object Query(string sql)
		{
			using (var connection = new SqliteConnection("Data Source=" + Path.Combine(site.Root, "App_Data", "welririx.db")))
			using (var command = new SqliteCommand(sql, connection))
			{
				connection.Open();
				return command.ExecuteScalar();
			}
		}

		/// <summary>The host form with a contact control: the applet, its layout, the contact key, Required, Enabled.</summary>
		private Browser Contact(string applet, string layout, string key, bool required = false, bool enabled = true)
		{
			return Open("ContactOnHostForm", applet, layout, key, required.ToString(), enabled.ToString());
		}

		private Browser Open(string entry, params string[] values)
		{
			var browser = new Browser(site);
			browser.Get("/Default.aspx");
			var fields = new string[values.Length * 2];
			for (int i = 0; i < values.Length; i++)
			{
				fields[2 * i] = entry + "$" + i;
				fields[2 * i + 1] = values[i];
			}
			browser.Submit(entry, fields);
			Assert.True(browser.Url.Contains("/HostForm.aspx"), browser.Url + " " + browser.Messages);
			return browser;
		}

		[Fact]
		public void OneMatchIsLoadedAndTheHostGetsItsKey()
		{
			Browser browser = Contact("ContactControlApplet", "Normal", "1");
			browser.Submit("btSave", C + "ebLastName", "Smith", C + "ebFirstName", "Jane");
			Assert.StartsWith("Succeeded", browser.Text("lblResult"));
			Assert.Equal("1002", browser.Text("lblKey"));
			Assert.Equal("2175550122", browser.Value(Cid + "ebDayPhone"));
		}

		[Fact]
		public void SeveralMatchesOpenTheLookupAndThePickedOneContinuesTheHost()
		{
			Browser browser = Contact("ContactControlApplet", "Normal", "1");
			browser.Submit("btSave", C + "ebLastName", "Smith", C + "ebFirstName", "John");
			Assert.True(browser.Url.Contains("/ContactSearch.aspx"), browser.Url + " " + browser.Messages);
			browser.Submit("btnSearch");
			Assert.Equal(new[] { "1000" }, browser.RowKeys("ContactList"));
			browser.Submit("btnSelect", "ContactList$selected", "1000");
			Assert.Contains("/HostForm.aspx", browser.Url);
			Assert.Equal("Continued", browser.Text("lblResult"));
			Assert.Equal("1000", browser.Text("lblKey"));
			Assert.Equal("John", browser.Value(Cid + "ebFirstName"));

			browser = Contact("ContactControlApplet", "Normal", "1");
			browser.Submit("btSave", C + "ebLastName", "Smith", C + "ebFirstName", "John");
			browser.Submit("skipContact");
			Assert.Equal("Continued", browser.Text("lblResult"));
			Assert.Equal("-99", browser.Text("lblKey"));
		}

		[Fact]
		public void AStoredContactIsUpdatedInPlace()
		{
			Query("INSERT OR IGNORE INTO CONTACTIDENTITY (IDKEY, NAMELAST, NAMEFIRST) VALUES (1500, 'Keeper', 'Kim')");
			Query("INSERT OR IGNORE INTO CONTACT (CNTCTKEY, IDKEY, CITY, DAYPHONE) VALUES (1500, 1500, 'Salem', '5035550100')");
			Browser browser = Contact("ContactControlApplet", "Normal", "1500");
			Assert.Equal("5035550100", browser.Value(Cid + "ebDayPhone"));
			browser.Submit("btSave", C + "ebDayPhone", "5035550199");
			Assert.StartsWith("Succeeded", browser.Text("lblResult"));
			Assert.Equal("1500", browser.Text("lblKey"));
			Assert.Equal("5035550199", Query("SELECT DAYPHONE FROM CONTACT WHERE CNTCTKEY = 1500"));
		}

		[Fact]
		public void ARequiredLastNameLeftEmptyIsRefused()
		{
			Browser browser = Contact("ContactControlApplet", "Normal", "1", required: true);
			browser.Submit("btSave", C + "ebFirstName", "Jane", C + "ebCity", "Springfield");
			Assert.Contains("Warning, code 1", browser.Text("lblResult"));
			Assert.Equal("1", browser.Text("lblKey"));
			Assert.Contains("Some of the contact's details are missing", browser.Messages);
		}

		[Fact]
		public void TheInfoButtonOpensTheIdentityEditorAndBackTheContactReloads()
		{
			Browser browser = Contact("ContactControlApplet", "Normal", "1000");
			browser.Submit(C + "infoButton");
			Assert.Contains("/BrowserUpdateIdentity.aspx", browser.Url);
			Assert.Equal("Smith", browser.Value("EditLastName"));
			browser.Submit("btCancel");
			Assert.Contains("/HostForm.aspx", browser.Url);
			Assert.Equal("Springfield", browser.Value(Cid + "ebCity"));
		}

		[Fact]
		public void ForeignSwitchesThePhoneMasks()
		{
			Browser browser = Contact("ContactControlApplet", "Normal", "1000");
			browser.Submit(null, C + "cbForgn", "on");
			Assert.Equal("####################", browser.Attribute(Cid + "ebDayPhone", "data-maskformat"));
			Assert.Equal("##################", browser.Attribute(Cid + "ebFax", "data-maskformat"));
			browser.Submit(null, C + "cbForgn", null);
			Assert.NotEqual("####################", browser.Attribute(Cid + "ebDayPhone", "data-maskformat"));
		}

		[Fact]
		public void TheDetailButtonShowsTheDataMinerPanelAndBack()
		{
			Browser browser = Contact("ContactControlApplet", "Normal", "1000");
			browser.Submit(C + "btDetail");
			Assert.Contains("Smith, John", browser.Html);
			Assert.Contains("Stored values", browser.Html);
			browser.Submit(C + "DetailButton");
			Assert.Equal("Springfield", browser.Value(Cid + "ebCity"));

			browser = Contact("ContactControlApplet", "Normal", "1");
			browser.Submit(C + "btDetail");
			Assert.Contains("Type a last or first name", browser.Messages);
		}

		[Fact]
		public void TheReadOnlyVariantIsLockedAndItsSaveAlwaysSucceeds()
		{
			Browser browser = Contact("ContactReadOnlyApplet", "Normal", "1000");
			Assert.Contains("id=\"" + Cid + "ebDayPhone\" name=\"" + C + "ebDayPhone\" value=\"2175550100\" disabled=", browser.Html);
			browser.Submit("btSave");
			Assert.StartsWith("Succeeded", browser.Text("lblResult"));
			Assert.Equal("1000", browser.Text("lblKey"));
		}

		[Fact]
		public void TheDisabledCanEditVariantUnlocksAFieldOnRequest()
		{
			Query("INSERT OR IGNORE INTO CONTACTIDENTITY (IDKEY, NAMELAST, NAMEFIRST) VALUES (1510, 'Locked', 'Lee')");
			Query("INSERT OR IGNORE INTO CONTACT (CNTCTKEY, IDKEY, CITY, DAYPHONE) VALUES (1510, 1510, 'Salem', '5035550110')");
			Browser browser = Contact("ContactDisableCanEditApplet", "Normal", "1510");
			Assert.Contains("disabled=", browser.Attribute(Cid + "ebDayPhone", "id") == "" ? "" : Regex(browser, "ebDayPhone"));
			browser.Submit(C + "ebDayPhone$unlock");
			Assert.DoesNotContain("disabled=", Regex(browser, "ebDayPhone"));
			browser.Submit("btSave", C + "ebDayPhone", "5035550111");
			Assert.Equal("1510", browser.Text("lblKey"));
			Assert.Equal("5035550111", Query("SELECT DAYPHONE FROM CONTACT WHERE CNTCTKEY = 1510"));
		}

		private static string Regex(Browser browser, string id)
		{
			return System.Text.RegularExpressions.Regex.Match(browser.Html, "<input[^>]*id=\"" + Cid + id + "\"[^>]*>").Value;
		}

		[Fact]
		public void AnIdentityMatchingExactlyOneResolvesToItsKey()
		{
			Browser browser = Open("IdentityOnHostForm", "1");
			browser.Submit("btSave", I + "ebLastName", "Smithers");
			Assert.Equal("1001", browser.Text("lblKey"));
			Assert.Equal("Smithers", browser.Value("IdentityControl1_view_ebLastName"));
		}

		[Fact]
		public void SeveralIdentitiesOpenThePickListAndTheSelectedOneContinuesTheHost()
		{
			Browser browser = Open("IdentityOnHostForm", "1");
			browser.Submit("btSave", I + "ebLastName", "Smith");
			Assert.True(browser.Url.Contains("/ContactIdentitySearch.aspx"), browser.Url + " " + browser.Messages);
			// Those whose last name starts with the one typed.
			Assert.Equal(new[] { "1000", "1001", "1002", "1003" }, browser.RowKeys("ContactList"));
			browser.Submit("btSelect", "ContactList$selected", "1002");
			Assert.Contains("/HostForm.aspx", browser.Url);
			Assert.Equal("Continued", browser.Text("lblResult"));
			Assert.Equal("1002", browser.Text("lblKey"));
		}

		[Fact]
		public void AddInThePickListCreatesTheIdentityAndTheHostContinuesWithIt()
		{
			Browser browser = Open("IdentityOnHostForm", "1");
			browser.Submit("btSave", I + "ebLastName", "Newcombe", I + "ebFirstName", "Nora");
			Assert.Contains("/ContactIdentitySearch.aspx", browser.Url);
			Assert.Empty(browser.RowKeys("ContactList"));
			browser.Submit("btAdd");
			Assert.Contains("/BrowserUpdateIdentity.aspx", browser.Url);
			Assert.Equal("Newcombe", browser.Value("EditLastName"));
			Assert.Equal("Nora", browser.Value("EditFirstName"));
			browser.Submit("_btSave");
			Assert.True(browser.Url.Contains("/HostForm.aspx"), browser.Url + " " + browser.Messages);
			Assert.Equal("Continued", browser.Text("lblResult"));
			Assert.Equal(Query("SELECT IDKEY FROM CONTACTIDENTITY WHERE NAMELAST = 'Newcombe'").ToString(), browser.Text("lblKey"));
		}

		[Fact]
		public void TheLayoutFollowsTypeAndEnabledAndEachSavesTheSameWay()
		{
			foreach (string layout in new[] { "Normal", "Compact", "CallCentre_AU" })
			{
				Browser browser = Contact("ContactControlApplet", layout, "1");
				Assert.Equal(layout != "Compact", browser.Html.Contains("Address and phones"));
				Assert.Equal(layout != "CallCentre_AU", Regex(browser, "ebFax").Length > 0);
				browser.Submit("btSave", C + "ebLastName", "Smith", C + "ebFirstName", "Jane");
				Assert.Equal("1002", browser.Text("lblKey"));
				Assert.Equal("Springfield", browser.Value(Cid + "ebCity"));
			}
			Browser locked = Contact("ContactControlApplet", "Normal", "1000", enabled: false);
			Assert.Contains("disabled=", Regex(locked, "ebCity"));
			Assert.DoesNotContain(Cid + "btSearch", locked.Html);
			locked.Submit("btSave");
			Assert.Equal("1000", locked.Text("lblKey"));
		}

		[Fact]
		public void OnValidateSearchesOrUpdatesOnlyForWhatWasTyped()
		{
			// A new record may carry one typed field (per record) without a search.
			Browser browser = Contact("ContactControlApplet", "Normal", "1");
			browser.Submit("btSave", C + "ebLastName", "Smith");
			Assert.Equal("1", browser.Text("lblKey"));

			// A stored contact saved unchanged stays as it is; a typed contact type is an edit of it.
			Query("INSERT OR IGNORE INTO CONTACTIDENTITY (IDKEY, NAMELAST, NAMEFIRST) VALUES (1520, 'Typed', 'Tess')");
			Query("INSERT OR IGNORE INTO CONTACT (CNTCTKEY, IDKEY, CITY, DAYPHONE) VALUES (1520, 1520, 'Salem', '5035550120')");
			browser = Contact("ContactControlApplet", "Normal", "1520");
			browser.Submit("btSave");
			Assert.Equal("1520", browser.Text("lblKey"));
			Assert.Equal(System.DBNull.Value, Query("SELECT CONTACTTYPE FROM CONTACT WHERE CNTCTKEY = 1520"));
			browser.Submit("btSave", C + "ebcontactType", "Work");
			Assert.Equal("Work", Query("SELECT CONTACTTYPE FROM CONTACT WHERE CNTCTKEY = 1520"));

			// A changed name is not stored over the contact: it is searched, and with no match the lookup opens.
			browser.Submit("btSave", C + "ebFirstName", "Tom");
			Assert.Contains("/ContactSearch.aspx", browser.Url);
			Assert.Equal("Tess", Query("SELECT NAMEFIRST FROM CONTACTIDENTITY WHERE IDKEY = 1520"));
		}

		[Fact]
		public void SearchAndLookupLoadTheChosenContactWithoutContinuingTheHost()
		{
			Browser browser = Contact("ContactControlApplet", "Normal", "1");
			browser.Submit(C + "btSearch", C + "ebLastName", "Smith", C + "ebFirstName", "Jane");
			Assert.Equal("Springfield", browser.Value(Cid + "ebCity"));
			browser.Submit(C + "btLookup");
			Assert.Contains("/ContactSearch.aspx", browser.Url);
			browser.Submit("btnSearch", "ebFirstName", "John");
			browser.Submit("btnSelect", "ContactList$selected", "1000");
			Assert.Equal("John", browser.Value(Cid + "ebFirstName"));
			Assert.Equal("", browser.Text("lblResult"));

			// Details of an unsaved contact: the lookup first, then the panel of the one picked.
			browser = Contact("ContactControlApplet", "Normal", "1");
			browser.Submit(C + "btDetail", C + "ebLastName", "Smith");
			Assert.Contains("/ContactSearch.aspx", browser.Url);
			browser.Submit("btnSearch", "ebFirstName", "Jane");
			browser.Submit("btnSelect", "ContactList$selected", "1002");
			Assert.Contains("Smith, Jane", browser.Html);
			Assert.Contains("Stored values", browser.Html);
		}

		[Fact]
		public void AnIdentityResolvesOnlyWhenExactlyOneMatches()
		{
			Browser browser = Open("IdentityOnHostForm", "1");
			browser.Submit("btSave");
			Assert.Equal("1", browser.Text("lblKey"));
			browser.Submit("btSave", I + "ebLastName", "Nobody");
			Assert.Contains("/ContactIdentitySearch.aspx", browser.Url);
			browser.Submit("btClose");
			Assert.Equal("1", browser.Text("lblKey"));

			browser = Open("IdentityOnHostForm", "1001");
			Assert.Equal("Smithers", browser.Value("IdentityControl1_view_ebLastName"));
			browser.Submit("btSave");
			Assert.StartsWith("Succeeded", browser.Text("lblResult"));
			Assert.Equal("1001", browser.Text("lblKey"));
		}
	}
}
