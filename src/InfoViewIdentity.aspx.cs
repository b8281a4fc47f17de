namespace Welririx.Resources
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

	/// <summary>
	///		Summary description for InfoViewIdentity.
	/// </summary>
	public class InfoViewIdentity : InfoViewerPage
	{
        /// <summary>
        /// Fields bound by ID to the identity info viewer's markup.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox EditTitle;
        protected Welririx.UI.Web.Controls.EditBox EditLastName;
        protected Welririx.UI.Web.Controls.EditBox EditFirstName;
        protected Welririx.UI.Web.Controls.EditBox EditMI;
        protected Welririx.UI.Web.Controls.EditBox EditId;
        protected Welririx.UI.Web.Controls.EditBox EditIdType;
        protected Welririx.UI.Web.Controls.EditBox EditBirthdate;
        protected Welririx.UI.Web.Controls.EditBox EditFedTaxID;
        protected Welririx.UI.Web.Controls.EditBox EditStateTaxID;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
        protected Welririx.UI.Web.Controls.EditBox EditCustomerNo;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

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
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.HeaderTitle =  "Contact Identity InfoViewer";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		
		#endregion
	}
}
