using Welririx.UI.Web.Controls;
using System;
namespace Welririx.Resources
{
	/// <summary>
	///		Summary description for ContactInfo.
	/// </summary>
	public abstract class ContactInfo : System.Web.UI.UserControl
	{
		/// <summary>
		/// Fields map by name to controls in ContactInfo.ascx; renaming one breaks the binding.
		/// </summary>
		protected EditBox addr1;
		protected EditBox addr2;
		protected EditBox city;
		protected EditBox state;
		protected EditBox zip;
		protected EditBox country;
		protected EditBox dayphone;
		protected EditBox eveningphone;
		protected EditBox email;
		protected EditBox mobile;
		protected EditBox fax;
		protected EditBox pager;
		protected EditBox pin;
		protected EditBox Editbox3;
		protected EditBox name;
		protected EditBox firstname;
		protected GroupBox GroupBox1;
		protected EditBox contacttype;
		protected CheckBox Cforeign;
		protected EditBox Etitle;
		protected EditBox ebExpireDate;
		protected GroupBox contactGroup2;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Designer wiring must run before base.OnInit so the Load handler is attached in time.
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
