namespace Welririx.Resources
{
	using System;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.Core;

	/// <summary>
	///		Summary description for PanelContactKeyedInfo.
	/// </summary>
	public abstract class PanelContactKeyedInfo : System.Web.UI.UserControl
	{
        /// <summary>
        /// The applet finds tpContactDM and gbInfoPanel554 using ControlDecorator plus these IDs,
        /// so these IDs must stay unchanged.
        /// </summary>
        protected Welririx.UI.Web.Controls.Button DetailButton;
        protected Welririx.UI.Web.Controls.TabPane tpContactDM;
        protected Welririx.UI.Web.Controls.GroupBox gbInfoPanel554;
 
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
			// Keeps the designer's order: the handler is wired first, then the base init runs.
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
