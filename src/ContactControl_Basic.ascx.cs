/*
 * Abstract code-behind for the basic contact user control. It holds the bound fields for name,
 * title, address, phone, pager, e-mail and contact type, plus the cbForgn check box, an info
 * button and three group boxes. It has no logic of its own: InitializeComponent attaches a
 * Page_Load that does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

using Welririx.Core;
using Welririx.Core.Language;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Resources
{
	/// <summary>
	///		Summary description for ContactControl_Basic.
	/// </summary>
	public abstract class ContactControl_Basic : System.Web.UI.UserControl
	{
		#region webcontrols
		/// <summary>
		/// Each field is bound to the markup control whose ID matches its name. A field left
		/// without a matching control stays null, so field names and control IDs must change
		/// together.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebFirstName;
		protected Welririx.UI.Web.Controls.EditBox ebLastName;
		protected Welririx.UI.Web.Controls.EditBox ebMI;
		protected Welririx.UI.Web.Controls.EditBox ebAddressLine1;
		protected Welririx.UI.Web.Controls.EditBox ebAddressLine2;
		protected Welririx.UI.Web.Controls.EditBox ebMobile;
		protected Welririx.UI.Web.Controls.EditBox ebPagerPin;
		protected Welririx.UI.Web.Controls.EditBox ebPager;
		protected Welririx.UI.Web.Controls.EditBox ebFax;
		protected Welririx.UI.Web.Controls.EditBox ebEvePhone;
		protected Welririx.UI.Web.Controls.EditBox ebCountry;
		protected Welririx.UI.Web.Controls.EditBox ebZip;
		protected Welririx.UI.Web.Controls.EditBox ebState;
		protected Welririx.UI.Web.Controls.EditBox ebCity;
		protected Welririx.UI.Web.Controls.EditBox ebDayPhone;
		protected Welririx.UI.Web.Controls.CheckBox cbForgn;
		protected Welririx.UI.Web.Controls.EditBox ebTitle;
		protected Welririx.UI.Web.Controls.EditBox ebemail;
		protected Welririx.UI.Web.Controls.EditBox ebcontactType;
		/// <summary>
		/// The button is only declared here; no click handler is attached in this class.
		/// </summary>
		protected Welririx.UI.Web.Controls.Button infoButton;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox3;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox123;
		#endregion

		/// <summary>
		/// Attached to Load in InitializeComponent; it does nothing.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code

		/// <summary>
		/// InitializeComponent must run during Init, before the Load event fires; otherwise
		/// Page_Load would never be attached.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The base class's Init handling runs only after the Load handler is attached.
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
