/*
 * Page class for the contact identity search window. It declares, by the names the markup gives
 * them, the search layout, the ContactList grid with its six columns and the three name entry
 * boxes; Page_Load does nothing.
 */
using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Common.PortletCatalog;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Layouts;
using Welririx.UI.Web.Services;
using Welririx.UI.Web.Events;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.Resources
{
	/// <summary>
	/// Summary description for ContactIdentitySearch.
	/// </summary>
	public class ContactIdentitySearch : Welririx.UI.Web.Controls.Page
	{
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected SearchGridLayout SearchGridLayout1;
        /// <summary>
        /// Its id matches the grid name that ContactIdentitySearchAddApplet looks up both to load
        /// rows and to read the selection.
        /// </summary>
        protected Grid ContactList;
        protected GridColumn gContactIdentityKey;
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
