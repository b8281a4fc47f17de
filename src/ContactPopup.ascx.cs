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
using Welririx.Search;
using Welririx.UI.Web;

namespace Welririx.Resources
{
    /// <summary>
    /// Abstract so that the class ASP.NET builds from the markup can derive from it.
    /// </summary>
    public abstract class ContactPopup : System.Web.UI.UserControl
    {
        /// <summary>
        /// Each protected field is filled from the markup control with the same ID. Renaming a
        /// field or an ID without the other leaves the field null.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox lastName;
        protected Welririx.UI.Web.Controls.EditBox firstName;
        protected Welririx.UI.Web.Controls.EditBox mi;
        protected Welririx.UI.Web.Controls.Grid Grid1;
        protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
        protected Welririx.UI.Web.Controls.GroupBox contactPopGroup;

        private void Page_Load(object sender, System.EventArgs e)
        {

        }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent runs first, so Page_Load is wired before the base Init processing.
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
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }

    
}
