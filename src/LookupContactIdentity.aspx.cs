/*
 * Page class for the identity lookup popup: a search grid with key, name, customer number and
 * gIDLast4 columns, plus three name edit boxes. The applet reads gIdentityKey from the selected
 * row.
 */
using Welririx.UI.Web.Controls;

namespace Welririx.Resources
{
	/// <summary>
    /// Summary description for LookupContactIdentity.
	/// </summary>
	public class LookupContactIdentity : Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected SearchGridLayout SearchGridLayout1;
		protected Grid gdContacts;
		protected GridColumn gIdentityKey;
		protected GridColumn gLastName;
		protected GridColumn gFirstName;
		protected GridColumn gMiddleName;
		protected GridColumn gCustomerNumber;
        protected GridColumn gIDLast4;
        protected GroupBox GroupBox1;
		protected EditBox ebLastName;
		protected EditBox ebFirstName;
		protected EditBox ebMidName;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
