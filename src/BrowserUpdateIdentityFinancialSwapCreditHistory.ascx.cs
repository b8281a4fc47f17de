using System;
using Welririx.Core.Language;
using Welririx.UI.Web.Controls;
using System.Web;

namespace Welririx.Resources
{
	/// <summary>
	///		Summary description for BrowserUpdateIdentityFinancialSwapCreditHistory.
	/// </summary>
	public class BrowserUpdateIdentityFinancialSwapCreditHistory : System.Web.UI.UserControl
	{
        /// <summary>
        /// These fields are filled by ID from the .ascx markup, so the names must match the control
        /// ids.
        /// </summary>
        protected GroupArea GroupAreaCR;
        protected TextTemplate ttReviewCreditHistoryLink;
        protected TextTemplate ttReviewCreditHistory;

        private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Designer wiring runs first so Page_Load is attached before base initialisation and the
		/// Load event.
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
