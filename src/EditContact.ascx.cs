namespace Welririx.Resources
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Resources;

	/// <summary>
	///		Summary description for EditContact.
	/// </summary>
	public class EditContact : System.Web.UI.UserControl
	{
		/// <summary>
		/// Fields bound by name to controls with the same IDs in the markup; renaming one on either
		/// side breaks the binding.
		/// </summary>
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Grid ContactList;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.GridColumn NAMELAST;
		protected Welririx.UI.Web.Controls.GridColumn IDKEY;
		protected Welririx.UI.Web.Controls.GridColumn ADDR2;
		protected Welririx.UI.Web.Controls.GridColumn CONTACTTYPE;
		protected Welririx.UI.Web.Controls.Button closeButton;
		protected Welririx.UI.Web.Controls.NavigationBar ContactNavigation;
		protected Welririx.UI.Web.Controls.Button btnSave;
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;

		/// <summary>
		/// Lets other classes in the assembly reach the navigation bar without making the field
		/// public.
		/// </summary>
		internal Welririx.UI.Web.Controls.NavigationBar TheNavBar
		{
			get{
				return this.ContactNavigation;
			}
		}

		#region Methods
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
			// InitializeComponent runs before base.OnInit so that the Load handler is attached
			// before the load phase starts.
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
