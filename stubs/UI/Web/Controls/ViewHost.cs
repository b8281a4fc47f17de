// Stand-in for the portal framework (Welririx.UI.Web.Controls): the host page of an applet whose view is a user
// control (.ascx): src/Host.aspx?view=<the applet's view>&aid=<the applet>.
using System;
using System.Web.UI;

namespace Welririx.UI.Web.Controls
{
	public class ViewHostPage : Page
	{
		/// <summary>Loads the applet's view into the form, before the page takes the posted values.</summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			if (Applet == null || Applet.Record.ViewUrl == null || Applet.Record.ViewUrl != Request.QueryString["view"])
				return;
			Control view = LoadControl(Applet.Record.ViewUrl);
			view.ID = "view";
			Form.Controls.Add(view);
		}
	}
}
