/*
 * Code-behind for the page that updates an identity. It binds edit boxes for names, ID, ID type,
 * birth date, tax IDs, customer number and expiry. On load, it replaces the page title with the
 * "title" query-string value when a non-empty one is supplied.
 */
using System;
using Welririx.Core.Language;
using Welririx.Core.UserPreference;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Resources
{
    /// <summary>
    /// Summary description for BrowserUpdateIdentity.
    /// </summary>
    public class BrowserUpdateIdentity : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.EditBox	EditTitle;
        protected Welririx.UI.Web.Controls.EditBox	EditLastName;
        protected Welririx.UI.Web.Controls.EditBox	EditFirstName;
        protected Welririx.UI.Web.Controls.EditBox	EditMI;
        protected Welririx.UI.Web.Controls.EditBox	EditId;
        protected Welririx.UI.Web.Controls.EditBox	EditIdType;
        protected Welririx.UI.Web.Controls.EditBox	EditBirthdate;
        protected Welririx.UI.Web.Controls.EditBox	EditFedTaxID;
        protected Welririx.UI.Web.Controls.EditBox	EditStateTaxID;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
        protected Welririx.UI.Web.Controls.EditBox EditCustomerNo;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Request.QueryString returns null when "title" is absent. IsNullOrEmpty also ignores
            // "?title=", so the existing title is kept in both cases.
            string title = Request.QueryString["title"];
            if (!string.IsNullOrEmpty(title))
            {
                this.Title = title;
            }
        }

        /// <summary>
        /// The Load handler is attached here, before base.OnInit, so Page_Load is in place when the
        /// page loads.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);

        }

        /// <summary>
        /// Text-change handler for the state tax ID box; it takes no action.
        /// </summary>
        protected void EditStateTaxID_TextChanged(object sender, EventArgs e)
        {

        }
    }
}
