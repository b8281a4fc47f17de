namespace Welririx.Resources
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

	/// <summary>
	///		Summary description for InfoViewContact.
	/// </summary>
	public class InfoViewContact : InfoViewerPage
	{
        /// <summary>
        /// Fields bound by ID to the controls in the contact info viewer's markup.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ELastName;
        protected Welririx.UI.Web.Controls.EditBox EFirstName;
        protected Welririx.UI.Web.Controls.EditBox EMiddleInitial;
        protected Welririx.UI.Web.Controls.EditBox ETitle;
        protected Welririx.UI.Web.Controls.CheckBox CForeign;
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
        protected Welririx.UI.Web.Controls.EditBox EMobile;
        protected Welririx.UI.Web.Controls.GroupBox Gphone;
        protected Welririx.UI.Web.Controls.EditBox DContactType;
        protected Welririx.UI.Web.Controls.EditBox Eemail;
        protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		#region Methods
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent sets HeaderTitle before base.OnInit, so the base class already
			// has the title during its own init.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.HeaderTitle = "Contact Information";

			this.Load += new System.EventHandler(this.Page_Load);
		}
		
		#endregion
	}
}
