// Stand-in for the portal framework (Welririx.Core): the identity browser, the portal's page that joins the contact
// module's panels (src/IdentityBrowser.aspx). Its criteria panel (the container SearchPanel) is a browser search applet;
// Search runs the query that panel's GetSearchParams builds and lists the identities found; Open on a listed identity
// shows its details in the panels IdentityDetail (the identity's key) and ContactDetail (the key of its first contact):
// each opens afresh in its container and gets InitViewEx(key, container id) with its view on the page, then its
// InitialLoad. Opened with an identity key, the browser lists and shows that identity.
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web;

namespace Welririx.Core
{
	public class IdentityBrowserApplet : ChildVisualApplet
	{
		private const string ShownKey = "ShownIdentity", WhereKey = "Where", Results = "Identities";

		protected override string PageUrl { get { return PagePath + "/IdentityBrowser.aspx"; } }

		public Result InitView()
		{
			SetControlAttribute("Details", "Visible", false);
			return OpenModalWindow(PageUrl, 900, 700, "Identity browser");
		}

		/// <summary>Opened on one identity (from the start page: its key typed in, or none when blank).</summary>
		public Result InitView(string identityKey)
		{
			int key;
			return int.TryParse((identityKey ?? "").Trim(), out key) ? InitView(key) : InitView();
		}

		public Result InitView(int identityKey)
		{
			SaveStateValue(ShownKey, identityKey);
			return InitView();
		}

		/// <summary>The identity the browser was opened on is listed and shown once the panels are on the page.</summary>
		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			if (GetStateValue(ShownKey) is int)
			{
				var where = new DBOperativeCollection();
				where.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.IdentityKey", (int)GetStateValue(ShownKey)));
				result += List(where);
				result += Show((int)GetStateValue(ShownKey), false);
			}
			return result;
		}

		/// <summary>The Search button: the identities that match the criteria panel's query.</summary>
		public Result Search()
		{
			var panel = Panel("SearchPanel") as BrowserSearchApplet;
			if (panel == null)
				return new Result(this, 0, ResultSeverity.Error, "The browser has no criteria panel.");
			DBOperativeCollection select = new DBOperativeCollection(), where = new DBOperativeCollection(), order = new DBOperativeCollection();
			Result result = Host.Run(panel, () => panel.GetSearchParams(select, where, order, false));
			if (result.HasFailed)
				return result;
			result = List(where);
			if (result.IsNoDataFound)
				OpenMessageBox("No identity matches.");
			return result.IsNoDataFound ? Result.Success : result;
		}

		/// <summary>Open on a listed identity: its details in the panels.</summary>
		public Result ShowIdentity(int identityKey)
		{
			return Show(identityKey, true);
		}

		/// <summary>A detail panel came back from an applet it opened (it reloaded): the list is read again.</summary>
		public Result OnReturnFromViewLink()
		{
			var where = GetStateValue(WhereKey) as DBOperativeCollection;
			return where == null ? Result.Success : List(where);
		}

		private Result List(DBOperativeCollection where)
		{
			SaveStateValue(WhereKey, where);
			var found = (IComponent)NewComponent("Welririx.Resources.ContactIdentityCollection");
			Result result = found.Load(where);
			CompList.Add(found, Results);
			return result;
		}

		/// <summary>Shows the identity in the detail panels: opened afresh, unless they are this request's first ones (whose
		/// InitialLoad is still to run).</summary>
		private Result Show(int identityKey, bool afresh)
		{
			var contacts = (IComponent)NewComponent("Welririx.Resources.ContactCollection");
			var where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("Resources", "Contact.Identity", identityKey));
			contacts.Load(where);
			object contactKey = ((IComponentCollection)contacts).Count > 0 ? ((IComponent)((IComponentCollection)contacts)[0]).PrimaryKey : NullDefault.IntDefault;

			SaveStateValue(ShownKey, identityKey);
			var grid = GetControlValue("gdIdentities") as UI.Web.Controls.GridState;
			if (grid != null)
				grid.SelectedKey = identityKey.ToString();
			SetControlAttribute("Details", "Visible", true);
			return Show("IdentityDetail", identityKey, afresh) + Show("ContactDetail", contactKey, afresh);
		}

		private Result Show(string containerId, object key, bool afresh)
		{
			var panel = Panel(containerId) as ContainedVisualApplet;
			if (panel != null && afresh)
			{
				// The page loads the container again: a new applet for it, with its view.
				Host.Close(panel, new object[0]);
				Record.Hosted.Remove("applet:" + containerId);
				SwapView(containerId, "");
				Record.Hosted.Remove(containerId);
				panel = Panel(containerId) as ContainedVisualApplet;
			}
			if (panel == null)
				return new Result(this, 0, ResultSeverity.Error, "The browser has no panel " + containerId + ".");
			return Host.Run(panel, () => panel.InitViewEx(key, containerId));
		}

		/// <summary>The applet shown in the container of the browser's page.</summary>
		private VisualApplet Panel(string containerId)
		{
			string id;
			return Record.Hosted.TryGetValue("applet:" + containerId, out id) ? Host.Instance(id) : null;
		}
	}
}
