namespace Welririx.Resources {
	using System;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Core.AccessControl;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	/// <summary>
	///		Summary description for ContractorLookup.
	/// </summary>
	public class ContractorLookup : Welririx.UI.Web.Controls.Page {
		/// <summary>
		/// Each field name must match its control ID in the markup, and the applet addresses these
		/// controls by the same strings.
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

		private void Page_Load(object sender, System.EventArgs e){
		}

		override protected void OnInit(EventArgs e){
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so that the Load handler is attached
			// before Load fires.
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
		
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
