namespace Welririx.Resources {

	using System;

	/// <summary>
	/// Code-behind class for the identity browser detail panel.
	/// </summary>
	public abstract class IdentityBrowserDetailPanel : System.Web.UI.UserControl
	{
		#region Controls

		#region Page Accessible Controls

		// ** Information Fileds **
		protected Welririx.UI.Web.Controls.EditBox lastname;
		/// <summary>
		/// These field names must match the control IDs in the markup for ASP.NET to bind them.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox firstname;
		protected Welririx.UI.Web.Controls.EditBox mi;		
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;

		// ** Identification Information **
		protected Welririx.UI.Web.Controls.EditBox EditStateTaxID;
		protected Welririx.UI.Web.Controls.EditBox EditFedTaxID;
		protected Welririx.UI.Web.Controls.EditBox EditBirthdate;
		protected Welririx.UI.Web.Controls.EditBox EditId;
		protected Welririx.UI.Web.Controls.EditBox EditIdType;
		protected Welririx.UI.Web.Controls.EditBox EditCustomerNo;

		protected Welririx.UI.Web.Controls.GroupBox IdentityGroup2;

		#endregion Page Accessible Controls

		#endregion Controls
		
		/// <summary>
		/// Hooked to Load in InitializeComponent; it has no body here.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{	
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();

			// InitializeComponent runs before base.OnInit, so the Load handler is attached before
			// initialization continues.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}	

}
