/*
 * Code-behind for a contact create-and-update page. It declares protected control fields that
 * ASP.NET binds to same-ID controls in the page markup. During OnInit it calls
 * InitializeComponent, which sets the header title and subscribes the empty Page_Load to Load, and
 * then hands off to the base class. No control values are read or written here, so any behavior
 * comes from the markup or the base Page.
 */
using System;
using System.ComponentModel;
using System.Web;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Search;
using Welririx.Security;
using Welririx.ProcessFlow;
using Welririx.Diagnostics.Log;
using Welririx.UI.Common;

namespace Welririx.Resources
{
    public class UpdateDuplicate : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// Each protected control field stays null unless the markup has a control with exactly
        /// that ID, so renaming a field without renaming the markup control breaks the binding.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox EditBox3;
        protected Welririx.UI.Web.Controls.EditBox EditBox4;
        protected Welririx.UI.Web.Controls.EditBox EditBox5;
        protected Welririx.UI.Web.Controls.EditBox EditBox6;
        protected Welririx.UI.Web.Controls.EditBox EditBox7;
        protected Welririx.UI.Web.Controls.EditBox EditBox8;
        protected Welririx.UI.Web.Controls.EditBox EditBox9;
        protected Welririx.UI.Web.Controls.CheckBox CForeign;
        protected Welririx.UI.Web.Controls.GroupBox BaseCon;
        protected Welririx.UI.Web.Controls.EditBox EditBox11;
        protected Welririx.UI.Web.Controls.EditBox EditBox12;
        protected Welririx.UI.Web.Controls.EditBox EditBox13;
        protected Welririx.UI.Web.Controls.EditBox EditBox14;
        protected Welririx.UI.Web.Controls.EditBox EditBox15;
        protected Welririx.UI.Web.Controls.EditBox EMobile;
        protected Welririx.UI.Web.Controls.EditBox ELastName;
        protected Welririx.UI.Web.Controls.EditBox EFirstName;
        protected Welririx.UI.Web.Controls.EditBox EMiddleInitial;
        protected Welririx.UI.Web.Controls.EditBox ETitle;
        protected Welririx.UI.Web.Controls.EditBox EAddressLine1;
        protected Welririx.UI.Web.Controls.EditBox EAddressLine2;
        protected Welririx.UI.Web.Controls.EditBox ECity;
        protected Welririx.UI.Web.Controls.EditBox EState;
        protected Welririx.UI.Web.Controls.EditBox EPostalCode;
        protected Welririx.UI.Web.Controls.EditBox ECountry;
        protected Welririx.UI.Web.Controls.GroupBox GContact;
        protected Welririx.UI.Web.Controls.EditBox EDayPhone;
        protected Welririx.UI.Web.Controls.EditBox EEveningPhone;
        protected Welririx.UI.Web.Controls.EditBox EFax;
        protected Welririx.UI.Web.Controls.EditBox EPager;
        protected Welririx.UI.Web.Controls.EditBox EPagerPIN;
        protected Welririx.UI.Web.Controls.GroupBox Gphone;
        /// <summary>
        /// The navigation bar and the three drop-down items are declared but never referenced
        /// anywhere in this class.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem1;
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem2;
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem3;
        protected Welririx.UI.Web.Controls.EditBox DContactType;
        protected Welririx.UI.Web.Controls.EditBox Eemail;
        protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
        protected Welririx.UI.Web.Controls.EditBox EditBox10;

        /// <summary>
        /// Private and empty; it runs only because InitializeComponent attaches it to Load, and it
        /// does nothing on first requests or postbacks.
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
            // InitializeComponent runs before the base call, so the header title and the Load
            // subscription are in place before the base class raises Init; Load fires later in the
            // life cycle, so the handler is attached in time.
            base.OnInit(e);
        }
        
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.HeaderTitle = "Create and Update Contact";
            this.Load += new EventHandler(Page_Load);
        }
        #endregion
    }
}
