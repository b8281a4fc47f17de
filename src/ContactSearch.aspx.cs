using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Search;
using Welririx.Diagnostics.Log;

namespace Welririx.Resources
{
    /// <summary>
    /// Search page whose fields are filled from the page markup by matching control ID.
    /// </summary>
    public class ContactSearch : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// A field stays null if no control in the markup has the same ID.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebLastName;
        protected Welririx.UI.Web.Controls.EditBox ebFirstName;
		protected Welririx.UI.Web.Controls.EditBox ebCity;
		protected Welririx.UI.Web.Controls.EditBox ebState;
		protected Welririx.UI.Web.Controls.EditBox ebZip;
		protected Welririx.UI.Web.Controls.EditBox ebDayPhone;

        protected Welririx.UI.Web.Controls.Grid ContactList;
		protected Welririx.UI.Web.Controls.EditBox ebEveningPhone;
		protected Welririx.UI.Web.Controls.EditBox ebEmail;

		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        
        private void Page_Load(object sender, System.EventArgs e)
        {
        }
        #region Web Form Designer generated code
        /// <summary>
        /// Page_Load must be wired during Init so that it runs when Load fires.
        /// </summary>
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
			this.Load += new EventHandler(Page_Load);
		}
		#endregion

	}
}
