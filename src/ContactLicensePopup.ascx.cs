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
	///		ContactLicensePopup.
	/// </summary>
	public class ContactLicensePopup : System.Web.UI.UserControl
	{
		#region State members
		/// <summary>
		/// These fields are bound by ID to the popup markup. Search behaviour lives outside this
		/// class, because Page_Load is empty.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebLicenseType;
		/// <summary>
		/// The checkbox is declared here only so the code can reach it. Whatever filtering it
		/// controls is applied by whichever applet reads its value.
		/// </summary>
		protected Welririx.UI.Web.Controls.CheckBox cbEffectiveOnly;
		protected Welririx.UI.Web.Controls.EditBox ebLicenseNo;
		protected Welririx.UI.Web.Controls.Grid gdSearch;

		protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Page Methods (Web Designer Generated)

		/// <summary>
		/// Designer-generated. InitializeComponent must run before the base init so the Load
		/// handler is in place when Load fires.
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
