namespace Welririx.Resources
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for BrowserUpdateIdentityContacts.
	/// </summary>
	public class BrowserUpdateIdentityContacts : System.Web.UI.UserControl
	{
        /// <summary>
        /// Field name must match the grid's ID in the markup for ASP.NET to bind it.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gridParcelEasements;
 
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
			// The Load handler is attached before the base init runs.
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
		
	}
}
