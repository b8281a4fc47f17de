using System;
using Welririx.Core.Language;

namespace Welririx.Resources
{
	/// <summary>
	///		Summary description for BrowserUpdateIdentityNotifications.
	/// </summary>
	public class BrowserUpdateIdentityNotifications : System.Web.UI.UserControl
	{
        /// <summary>
        /// This field is bound by ID to the grid in the control's markup, and a rename on one side
        /// leaves it null.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gridParcelEasements;
       
        private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Page_Load is subscribed before base.OnInit runs.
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
		#endregion
	}
}
