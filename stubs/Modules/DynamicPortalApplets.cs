// Stand-in for the sign-in module (Welririx.DynamicPortal): its applets that the contact editor opens. Web users
// are not signed in here; CreateWebUserApplet makes the web user for a contact's e-mail and hands back its key, and
// WebUserViewerApplet shows one.
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.DynamicPortal
{
	public class CreateWebUserApplet : ChildVisualApplet
	{
		/// <summary>Makes a web user named after the e-mail and closes with its key at once.</summary>
		public Result InitView(int contactKey, string email, string firstName, string lastName)
		{
			var user = new WebUser { UserName = email, Email = email };
			Result result = user.Add();
			return result.IsSuccess ? CloseModalView(true, user.WebUserKey) : result;
		}
	}

	public class WebUserViewerApplet : ChildVisualApplet
	{
		protected override Result SetDefaultValues()
		{
			CompList.Add("Welririx.DynamicPortal.WebUser", "WebUser");
			return Result.Success;
		}

		public Result InitView(int webUserKey)
		{
			var user = (IWebUser)CompList.GetByID("WebUser");
			user.WebUserKey = webUserKey;
			Result result = user.LoadByKey();
			return result + OpenModalWindow(PagePath + "/WebUserViewer.aspx", 400, 200, "Web user");
		}

		public Result Close()
		{
			return CloseModalView();
		}
	}
}
