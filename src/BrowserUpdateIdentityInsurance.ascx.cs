using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Security.Business;
using Welririx.UI.Web.Events;

namespace Welririx.Resources
{
	/// <summary>
	///		BrowserUpdateIdentityInsurance.
	/// </summary>
	public class BrowserUpdateIdentityInsurance : System.Web.UI.UserControl
	{

		/// <summary>
		/// The grid field name must match the control ID in the markup for ASP.NET to bind it.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gridParcelEasements;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Page Methods (Web Designer Generated)

		/// <summary>
		/// Designer-generated. The Load handler is attached before the base init runs.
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
