// Stand-in for the sign-in module (Welririx.DynamicPortal): the web-user name popup a criteria panel opens. It lists
// the web users the criteria find (src/WebUserPopup.aspx); Select hands the list's GridState (the chosen row) back.
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.DynamicPortal
{
	/// <summary>Web users found by criteria on their common IDs (WebUser.UserName, ...).</summary>
	[Serializable]
	public class WebUserCollection : ComponentCollection<WebUser>
	{
	}

	public class WebUserPopupApplet : ChildVisualApplet
	{
		/// <summary>Lists the web users that match where (with initSearch; none until then).</summary>
		public Result InitView(bool modal, bool initSearch, DBOperativeCollection where)
		{
			var users = new WebUserCollection();
			Result result = initSearch ? users.Load(where) : Result.Success;
			CompList.Add(users, "WebUsers");
			return (result.IsNoDataFound ? Result.Success : result) + OpenModalWindow(PagePath + "/WebUserPopup.aspx", 400, 300, "Web users");
		}

		public Result Select()
		{
			var grid = GetControlValue("gdWebUsers") as GridState;
			if (grid == null || grid.SelectedKey == null)
				return OpenMessageBox("Select a web user first.");
			return CloseModalView(true, grid);
		}
	}
}
