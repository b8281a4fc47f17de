namespace Welririx.Resources
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Resources;

	/// <summary>
	///		Summary description for IdentitySearch.
	/// </summary>
	public abstract class IdentitySearch : System.Web.UI.UserControl
	{
        /// <summary>
        /// Fields bound by ID to the search layout's controls; the markup must declare matching
        /// IDs.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid ContactList;
        protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
        protected Welririx.UI.Web.Controls.EditBox ebIDLast4;
        protected Welririx.UI.Web.Controls.EditBox ebMidName;
        protected Welririx.UI.Web.Controls.EditBox ebFirstName;
        protected Welririx.UI.Web.Controls.EditBox ebCustomerNo;
        protected Welririx.UI.Web.Controls.EditBox ebLastName;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
 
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
			// InitializeComponent wires Page_Load before the base class finishes its init work.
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
