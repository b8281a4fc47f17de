/*
 * Edits the identity editor's in-place grids through posted names. grid$n$ plus a column holds the
 * new row's fields, grid$r plus the row index, a dollar and a column holds an existing row's
 * fields, and grid$selected holds the key a command applies to. $add, $update and $delete are the
 * commands. On an existing identity, trade names, licences and insurance are written as soon as
 * the command is posted, and notifications are stored by the identity's update. A new identity's
 * rows are all stored on its first save.
 */
using Xunit;

namespace Welririx.Resources.Tests
{
	/// <summary>The identity editor's grids edited in place: trade names, licences, insurance and notifications.</summary>
	public class IdentityTabTests : IClassFixture<TestSite>
	{
		private readonly TestSite site;

		public IdentityTabTests(TestSite site)
		{
			this.site = site;
		}

		[Fact]
		public void TradeNamesAreAddedEditedAndDeletedWithOnePrimary()
		{
			const string grid = "tabPageDuplicates_view$gdDba";
			Browser browser = new Browser(site).OpenIdentity("1001", "tabPageDuplicates");
			// The rows are adding under identity 1001, with column 5 marking a row primary.
			browser.Submit(grid + "$add", grid + "$n$1", "Acme Roofing", grid + "$n$2", "2020-01-01", grid + "$n$5", "on");
			browser.Submit(grid + "$add", grid + "$n$1", "Acme Gutters", grid + "$n$4", "second", grid + "$n$5", "on");
			// Adding a second primary row takes primary from the first, so only one trade name is
			// primary. The effective date is stored with a time part.
			Assert.Equal("N", site.Query("SELECT ISPRIMARY FROM DBANAME WHERE NAME = 'Acme Roofing'"));
			Assert.Equal("Y", site.Query("SELECT ISPRIMARY FROM DBANAME WHERE NAME = 'Acme Gutters' AND IDKEY = 1001"));
			Assert.Equal("2020-01-01 00:00:00", site.Query("SELECT EFFECTIVEDATE FROM DBANAME WHERE NAME = 'Acme Roofing'"));

			string key = site.Query("SELECT DBANAMEKEY FROM DBANAME WHERE NAME = 'Acme Roofing'").ToString();
			string[] rows = browser.RowKeys(grid);
			int index = System.Array.IndexOf(rows, key);
			// The row index is the key's position among the grid's row keys, so the comment for
			// that key is posted under $r, the index and $4.
			browser.Submit(grid + "$update", grid + "$selected", key, grid + "$r" + index + "$4", "renamed");
			Assert.Equal("renamed", site.Query("SELECT COMMENTS FROM DBANAME WHERE DBANAMEKEY = " + key));

			browser.Submit(grid + "$delete", grid + "$selected", key);
			Assert.Equal(0L, site.Query("SELECT COUNT(*) FROM DBANAME WHERE DBANAMEKEY = " + key));
			Assert.DoesNotContain("Acme Roofing", browser.Html);
		}

		[Fact]
		public void LicencesAndInsuranceRowsAreAddedEditedAndDeleted()
		{
			const string licences = "tabPageLicenses_view$gdLicenses";
			Browser browser = new Browser(site).OpenIdentity("1002", "tabPageLicenses");
			browser.Submit(licences + "$add", licences + "$n$1", "GEN", licences + "$n$2", "L-77", licences + "$n$4", "2030-06-30");
			object key = site.Query("SELECT LICENSEKEY FROM CONTRACTORSLICENSE WHERE LICENSENO = 'L-77' AND LICENSEE_IDKEY = 1002 AND LICENSETYPE = 'GEN'");
			Assert.NotNull(key);
			// Row 0 is the only row, the one just added, since deleting it leaves none for 1002.
			browser.Submit(licences + "$update", licences + "$selected", key.ToString(), licences + "$r0$2", "L-78");
			Assert.Equal("L-78", site.Query("SELECT LICENSENO FROM CONTRACTORSLICENSE WHERE LICENSEKEY = " + key));
			// An unparsable Expires date is refused, and the message names the column.
			browser.Submit(licences + "$add", licences + "$n$4", "not a date");
			Assert.Contains("Not a valid Expires", browser.Messages);
			browser.Submit(licences + "$delete", licences + "$selected", key.ToString());
			Assert.Equal(0L, site.Query("SELECT COUNT(*) FROM CONTRACTORSLICENSE WHERE LICENSEE_IDKEY = 1002"));

			const string insurance = "tabPageInsurance_view$gdInsurance";
			// Switching tabs is a plain post of the tab's button.
			browser.Submit("tabPageInsurance");
			browser.Submit(insurance + "$add", insurance + "$n$1", "Mutual", insurance + "$n$2", "P-1");
			key = site.Query("SELECT INSURANCEKEY FROM CONTRACTORINSURANCE WHERE POLICYNO = 'P-1' AND INSURED_IDKEY = 1002");
			browser.Submit(insurance + "$update", insurance + "$selected", key.ToString(), insurance + "$r0$3", "1000000");
			Assert.Equal("1000000", site.Query("SELECT COVERAGE FROM CONTRACTORINSURANCE WHERE INSURANCEKEY = " + key));
			browser.Submit(insurance + "$delete", insurance + "$selected", key.ToString());
			Assert.Equal(0L, site.Query("SELECT COUNT(*) FROM CONTRACTORINSURANCE WHERE INSURED_IDKEY = 1002"));
		}

		[Fact]
		public void ANotificationNeedsAReferenceOrDetailsAndIsStoredWithTheIdentity()
		{
			const string grid = "tabPageNotification_view$gdNotifications";
			Browser browser = new Browser(site).OpenIdentity("1000", "tabPageNotification");
			// A row whose reference and details are both empty or blank is refused.
			browser.Submit(grid + "$add", grid + "$n$0", "", grid + "$n$1", " ");
			Assert.Contains("reference number or details", browser.Messages);
			browser.Submit(grid + "$add", grid + "$n$0", "4711");
			browser.Submit(grid + "$add", grid + "$n$0", "4712");
			browser.Submit(grid + "$delete", grid + "$selected", browser.RowKeys(grid)[1]);
			browser.Submit("_btEdit");
			// After the identity's update, only the row that was not deleted is stored.
			browser.Submit("btUpdate");
			object key = site.Query("SELECT NOTIFICATIONKEY FROM NOTIFICATION WHERE REFERENCENO = 4711 AND IDKEY = 1000");
			Assert.NotNull(key);
			Assert.Equal(1L, site.Query("SELECT COUNT(*) FROM NOTIFICATION WHERE IDKEY = 1000"));

			// Deleting the stored row also takes effect only with the next update.
			browser.Submit(grid + "$delete", grid + "$selected", key.ToString());
			browser.Submit("btUpdate");
			Assert.Equal(0L, site.Query("SELECT COUNT(*) FROM NOTIFICATION WHERE IDKEY = 1000"));
		}

		[Fact]
		public void ANewIdentitysTwoRowsOfEachGridAreStoredWithItOnItsFirstSave()
		{
			Browser browser = new Browser(site).OpenIdentity(null, "tabPageDuplicates");
			// Each entry names the tab, its grid and the column to fill, so two rows go into each
			// grid before the identity exists.
			foreach (string[] tab in new[] { new[] { "tabPageDuplicates", "gdDba", "1" }, new[] { "tabPageLicenses", "gdLicenses", "2" },
				new[] { "tabPageInsurance", "gdInsurance", "2" }, new[] { "tabPageNotification", "gdNotifications", "1" } })
			{
				string grid = tab[0] + "_view$" + tab[1];
				browser.Submit(tab[0]);
				browser.Submit(grid + "$add", grid + "$n$" + tab[2], "first " + tab[1]);
				browser.Submit(grid + "$add", grid + "$n$" + tab[2], "second " + tab[1]);
			}
			// The first save stores the identity and then the held rows of every grid under its
			// new key. The expected lists have each grid's rows in the order they were added.
			browser.Submit("_btSave", "EditLastName", "Newco");
			object key = site.Query("SELECT IDKEY FROM CONTACTIDENTITY WHERE NAMELAST = 'Newco'");
			Assert.NotNull(key);
			Assert.Equal("first gdDba,second gdDba", site.Query("SELECT GROUP_CONCAT(NAME) FROM DBANAME WHERE IDKEY = " + key));
			Assert.Equal("first gdLicenses,second gdLicenses", site.Query("SELECT GROUP_CONCAT(LICENSENO) FROM CONTRACTORSLICENSE WHERE LICENSEE_IDKEY = " + key));
			Assert.Equal("first gdInsurance,second gdInsurance", site.Query("SELECT GROUP_CONCAT(POLICYNO) FROM CONTRACTORINSURANCE WHERE INSURED_IDKEY = " + key));
			Assert.Equal("first gdNotifications,second gdNotifications", site.Query("SELECT GROUP_CONCAT(DETAILS) FROM NOTIFICATION WHERE IDKEY = " + key));
		}
	}
}
