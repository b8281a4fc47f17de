using System;
using System.ComponentModel;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.Resources
{
    /// <summary>
    /// Abstract base for the search-item markup. Each field is filled from the control with the
    /// same ID.
    /// </summary>
    public abstract class ContactSearchItems : System.Web.UI.UserControl
    {
        /// <summary>
        /// The search applet clears these by partial name (for example "slastname"), so the IDs
        /// must keep those substrings.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox slastname;
        protected Welririx.UI.Web.Controls.EditBox sfirstname;
        protected Welririx.UI.Web.Controls.EditBox sminame;
        protected Welririx.UI.Web.Controls.EditBox sdayphone;
        protected Welririx.UI.Web.Controls.EditBox ebCustomerNo;
        protected Welririx.UI.Web.Controls.EditBox ebIDLast4;
        protected Welririx.UI.Web.Controls.CheckBox cbExpired;
        protected Welririx.UI.Web.Controls.EditBox sidNum;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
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
		#endregion

	}
}
