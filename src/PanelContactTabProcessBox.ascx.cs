namespace Welririx.Resources
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.Core;

	/// <summary>
	///		Summary description for PanelContactTabProcessBox.
	/// </summary>
	public abstract class PanelContactTabProcessBox : System.Web.UI.UserControl
	{
        /// <summary>
        /// Only control on this panel; its ID must match the markup.
        /// </summary>
        protected Welririx.UI.Web.Controls.SubProcessBox spInfoBox;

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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		
		}
}
