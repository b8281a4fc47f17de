namespace Welririx.Resources
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Summary description for ParcelContact.
	/// </summary>
	public abstract class ParcelContact : System.Web.UI.UserControl
	{
		/// <summary>
		/// Columns for the current-owner and previous-owner grids; the "p" prefix marks the
		/// previous-owner columns. IDs must match the markup.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn owner;
		protected Welririx.UI.Web.Controls.GridColumn primaryOwner;
		protected Welririx.UI.Web.Controls.GridColumn ownFromDate;
        protected Welririx.UI.Web.Controls.GridColumn lastname;
        protected Welririx.UI.Web.Controls.GridColumn firstname;
        protected Welririx.UI.Web.Controls.Grid currentOwner;
        protected Welririx.UI.Web.Controls.Grid previousOwner;
        protected Welririx.UI.Web.Controls.GridColumn plastName;
        protected Welririx.UI.Web.Controls.GridColumn pfirstName;
        protected Welririx.UI.Web.Controls.GridColumn pfromDate;
        protected Welririx.UI.Web.Controls.GridColumn ptoDate;
        protected Welririx.UI.Web.Controls.GridColumn pprimaryOwner;
        protected Welririx.UI.Web.Controls.GridColumn powner;
        protected Welririx.UI.Web.Controls.GridColumn ownToDate;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
 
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
			// The handler is wired before base.OnInit so that Page_Load runs during load.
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
