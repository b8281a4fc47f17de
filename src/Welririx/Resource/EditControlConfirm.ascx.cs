namespace Welririx.Resource
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.Resources;

	/// <summary>
	///		Summary description for EditControlConfirm.
	/// </summary>
	public class EditControlConfirm : System.Web.UI.UserControl
	{
        /// <summary>
        /// Fields bound by ID to the markup controls. This class is in namespace Welririx.Resource,
        /// not Resources, so a markup Inherits attribute must use that exact name.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebcontactType;
        protected Welririx.UI.Web.Controls.EditBox ebemail;
        protected Welririx.UI.Web.Controls.EditBox ebMobile;
        protected Welririx.UI.Web.Controls.EditBox ebPagerPin;
        protected Welririx.UI.Web.Controls.EditBox ebPager;
        protected Welririx.UI.Web.Controls.EditBox ebFax;
        protected Welririx.UI.Web.Controls.EditBox ebEvePhone;
        protected Welririx.UI.Web.Controls.EditBox ebDayPhone;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
        protected Welririx.UI.Web.Controls.EditBox EditBox7;
        protected Welririx.UI.Web.Controls.EditBox ebCountry;
        protected Welririx.UI.Web.Controls.EditBox ebZip;
        protected Welririx.UI.Web.Controls.EditBox ebState;
        protected Welririx.UI.Web.Controls.EditBox ebCity;
        protected Welririx.UI.Web.Controls.EditBox ebAddressLine2;
        protected Welririx.UI.Web.Controls.EditBox ebAddressLine1;
        protected Welririx.UI.Web.Controls.CheckBox cbForgn;
        protected Welririx.UI.Web.Controls.EditBox ebTitle;
        protected Welririx.UI.Web.Controls.EditBox ebMI;
        protected Welririx.UI.Web.Controls.EditBox ebFirstName;
        protected Welririx.UI.Web.Controls.EditBox ebLastName;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox3;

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
			// No handler is wired here, so Page_Load is never called for this control.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion
	}
}
