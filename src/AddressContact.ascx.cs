using System;
using Welririx.Core.Language;

namespace Welririx.Resources
{
	/// <summary>
	///		Code behind for the address contact user control.
	/// </summary>
	public abstract class AddressContact : System.Web.UI.UserControl
	{
		/// <summary>
		/// These fields are filled by ID from the controls in AddressContact.ascx, so each name
		/// must match a control id exactly or the field stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid		addressContactLink;
		protected Welririx.UI.Web.Controls.GridColumn	firstname;
		protected Welririx.UI.Web.Controls.GridColumn	lastName;
		protected Welririx.UI.Web.Controls.GridColumn	isOwner;
		protected Welririx.UI.Web.Controls.GridColumn	occupantFromDate;
		protected Welririx.UI.Web.Controls.GridColumn	occupantToDate;
		protected Welririx.UI.Web.Controls.GridColumn	ownerFromDate;
		/// <summary>
		/// Grid1 is bound to the "oldOwner" collection and lists contacts whose end dates have
		/// passed; addressContactLink shows the "Info" collection.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid		Grid1;
		protected Welririx.UI.Web.Controls.GridColumn	glastName;
		protected Welririx.UI.Web.Controls.GridColumn	gfirstName;
		protected Welririx.UI.Web.Controls.GridColumn	gowner;
		protected Welririx.UI.Web.Controls.GridColumn	goccupantFrom;
		protected Welririx.UI.Web.Controls.GridColumn	gOccupantTo;
		protected Welririx.UI.Web.Controls.GridColumn	gownerFrom;
		protected Welririx.UI.Web.Controls.GridColumn	gownerTo;
		protected Welririx.UI.Web.Controls.GridColumn	ownerToDate;
		protected Welririx.UI.Web.Controls.GridColumn	gridColumn1;
		protected Welririx.UI.Web.Controls.GridColumn	gridColumn2;

		/// 
		///		Page_Load :	This function is called when the page is loaded.
		///
		/// <param name="sender">object</param>
		/// <param name="e">System.EventArgs e</param>
		///
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so Page_Load is subscribed before the Load
		/// event fires.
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
