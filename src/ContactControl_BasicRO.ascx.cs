/*
 * Declares the inputs of a contact detail form as protected fields so ASP.NET can bind them to the
 * matching IDs in the markup, and attaches Page_Load to the Load event during OnInit. Page_Load is
 * empty, so this control neither fills nor locks anything itself. The same IDs, such as
 * ebFirstName and cbForgn, appear as strings that ContactReadOnlyApplet disables by name, so
 * renaming a field here means changing the markup and that string as well.
 */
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
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Search;

namespace Welririx.Resources
{
    public abstract class ContactControl_BasicRO : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.EditBox ebFirstName;
        protected Welririx.UI.Web.Controls.EditBox ebLastName;
        protected Welririx.UI.Web.Controls.EditBox ebMI;
        protected Welririx.UI.Web.Controls.EditBox ebAddressLine1;
        protected Welririx.UI.Web.Controls.EditBox ebAddressLine2;
        protected Welririx.UI.Web.Controls.EditBox ebMobile;
        protected Welririx.UI.Web.Controls.EditBox ebPagerPin;
        protected Welririx.UI.Web.Controls.EditBox ebPager;
        protected Welririx.UI.Web.Controls.EditBox ebFax;
        protected Welririx.UI.Web.Controls.EditBox ebEvePhone;
        protected Welririx.UI.Web.Controls.EditBox ebCountry;
        protected Welririx.UI.Web.Controls.EditBox ebZip;
        protected Welririx.UI.Web.Controls.EditBox ebState;
        protected Welririx.UI.Web.Controls.EditBox ebCity;
        protected Welririx.UI.Web.Controls.EditBox ebDayPhone;
        /// <summary>
        /// cbForgn is the only check box among the inputs; every other input here is an edit box.
        /// </summary>
        protected Welririx.UI.Web.Controls.CheckBox cbForgn;
        protected Welririx.UI.Web.Controls.EditBox ebTitle;
        protected Welririx.UI.Web.Controls.EditBox ebemail;
        protected Welririx.UI.Web.Controls.EditBox ebcontactType;
        protected Welririx.UI.Web.Controls.Button infoButton;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox3;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox123;
        /// <summary>
        /// Left empty; it exists only because InitializeComponent subscribes it to Load.
        /// </summary>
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
            // InitializeComponent runs before the base call, so the Load handler is attached well
            // before Load fires.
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
