// Stand-in for the portal framework (Welririx.UI.Web.Controls): the page that shows an applet's view. The url
// carries the applet instance (?aid=); the page restores the applet, runs InitialLoad on the view's first render,
// takes the posted values, fires the rules the controls name, and shows the next view when one opened or closed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A rule that a posted control asks for.</summary>
	internal sealed class PostedRule
	{
		public PostedRule(string rule, string sourceId, bool last, params object[] args)
		{
			Rule = rule;
			SourceId = sourceId;
			Last = last;
			Args = args;
		}

		public readonly string Rule, SourceId;
		public readonly bool Last;
		public readonly object[] Args;
	}

	/// <summary>A control that takes its posted value into the applet's record, and may ask for a rule.</summary>
	internal interface IPortalControl
	{
		PostedRule LoadPosted(System.Collections.Specialized.NameValueCollection form, AppletRecord record);
	}

	public class Page : System.Web.UI.Page
	{
		private bool redirecting;
		private readonly Dictionary<string, VisualApplet> contained = new Dictionary<string, VisualApplet>();
		private readonly List<VisualApplet> fresh = new List<VisualApplet>();
		/// <summary>The controls of the views on this page, with their parent, applet record and client id.</summary>
		private readonly Dictionary<Control, Tuple<Control, AppletRecord, string>> tracked = new Dictionary<Control, Tuple<Control, AppletRecord, string>>();

		internal AppletSession Host { get; set; }

		internal VisualApplet Applet { get; private set; }

		public string HeaderTitle { get; set; }

		/// <summary>Applies a command to the controls of the applet that runs now.</summary>
		public Result AddCommand(object command)
		{
			VisualApplet target = Host == null ? Applet : Host.Running ?? Applet;
			var attribute = command as CmdSetControlAttribute;
			var validation = command as CmdSetValidationMsg;
			if (target != null && attribute != null)
				target.Record.AttributesOf(attribute.ControlId)[attribute.Attribute] = attribute.Value;
			if (target != null && validation != null)
				target.Record.Messages.Add(validation.Message);
			var value = command as CmdSetControlValue;
			if (target != null && value != null && value.ControlId != null)
				target.Record.ControlValues[value.ControlId] = value.Value;
			return Result.Success;
		}

		protected virtual VisualApplet ResolveApplet()
		{
			return Host.Restore(Request.QueryString["aid"]);
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			Host = AppletSession.Current;
			Host.LivePage = this;
			Host.NextView = null;
			Applet = ResolveApplet();
		}

		/// <summary>The applets whose views this page shows: its own and those contained in it.</summary>
		private IEnumerable<VisualApplet> Applets
		{
			get { return new[] { Applet }.Concat(contained.Values); }
		}

		/// <summary>The applet with this id if this page shows its view.</summary>
		internal VisualApplet Shown(string id)
		{
			VisualApplet applet;
			if (Applet != null && Applet.Record.Id == id)
				return Applet;
			return id != null && contained.TryGetValue(id, out applet) ? applet : null;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (Applet == null)
				return;
			AppletRecord record = Applet.Record;
			// Views hosted in containers, and the containers those views hold in turn.
			var hosts = new HashSet<Control>();
			bool loaded;
			do
			{
				loaded = false;
				foreach (Control host in PortalControls(this).Where(c => c is IViewHost && hosts.Add(c)).ToList())
					loaded |= ((IViewHost)host).LoadView(Portal.Record(host));
			}
			while (loaded);
			Track();

			Result result = Result.Success;
			// A form posted from a view that is no longer the applet's is not this view's: it is shown afresh.
			bool posted = Request.HttpMethod == "POST" && record.LoadedView == AppRelativeVirtualPath;
			if (record.LoadedView != AppRelativeVirtualPath)
			{
				record.LoadedView = AppRelativeVirtualPath;
				fresh.Insert(0, Applet);
			}
			result += RunInitialLoads();
			if (posted)
			{
				List<Control> controls = PortalControls(this).ToList();
				var rules = controls.OfType<IPortalControl>().Where(c => Portal.ShownOnPage((Control)c)).Select(c => Tuple.Create(Shown(Portal.Record((Control)c).Id), c.LoadPosted(Request.Form, Portal.Record((Control)c))))
					.Where(r => r.Item2 != null).ToList();
				foreach (Control control in controls.Where(c => c is IBoundControl && ((WebControl)c).Enabled && ((WebControl)c).Visible))
					Binding.Push(Portal.Record(control), ((IBoundControl)control).Bind, Portal.Record(control).ControlValues[control.ClientID]);
				string answer = Request.Form["__answer"];
				VisualApplet asked = Shown(Request.Form["__asked"] ?? record.Id);
				if (answer != null && asked != null && asked.Record.QuestionCallback != null)
				{
					string callback = asked.Record.QuestionCallback;
					asked.Record.Question = asked.Record.QuestionCallback = null;
					result += Host.Fire(asked, callback, null, answer);
				}
				else
					foreach (var rule in rules.Where(r => !r.Item2.Last).Concat(rules.Where(r => r.Item2.Last)))
						if (!rule.Item1.Record.Closed)
							result += Host.Fire(rule.Item1, rule.Item2.Rule, rule.Item2.SourceId, rule.Item2.Args);
				result += RunInitialLoads();
			}
			// A control that code removed from its view stays removed (hidden) while the view lives.
			foreach (var removed in tracked.Where(t => t.Key.Parent == null && t.Value.Item1.Page != null && t.Value.Item2 != null))
				removed.Value.Item2.AttributesOf(removed.Value.Item3)["Visible"] = false;
			// A failure shows its text, and so does a warning that carries one (other than "no data found").
			if (result.HasFailed || (result.Severity == ResultSeverity.Warning && !result.IsNoDataFound && result.Description.Length > 0))
				record.Messages.Add(result.Description);

			string next = Host.NextView != null && Shown(Host.NextView) == null ? Host.UrlOf(Host.NextView) : null;
			if (next == null && record.Closed)
				next = AppletSession.PagePath + "/Default.aspx";
			if (next != null)
			{
				foreach (VisualApplet applet in Applets)
					Host.Save(applet);
				redirecting = true;
				Response.Redirect(next, false);
				Context.ApplicationInstance.CompleteRequest();
			}
		}

		/// <summary>Runs InitialLoad for each applet whose view shows for the first time.</summary>
		private Result RunInitialLoads()
		{
			Result result = Result.Success;
			while (fresh.Count > 0)
			{
				VisualApplet applet = fresh[0];
				fresh.RemoveAt(0);
				result += Host.Run(applet, applet.CallInitialLoad);
				// The tab that opens with the view is filled as if it had been chosen.
				TabPane first = applet != Applet ? null : PortalControls(this).OfType<TabPane>().FirstOrDefault(t => t.Selected);
				if (first != null && applet.Record.ActiveTab == null && !applet.Record.Closed)
					result += Host.Fire(applet, first.RuleId, first.ClientID, first.ID);
			}
			return result;
		}

		/// <summary>Shows the applet, contained in the container ucc of the host's view: opened on its first showing
		/// (InitViewEx with the key the host keeps under the container's id + ".Key"; with ".Enabled" false, with the
		/// container's id and its Required and DisabledCanEdit, disabled), restored after; its view (or the one it
		/// swapped in) is loaded into the container.</summary>
		internal bool Contain(UserControlContainer ucc, AppletRecord host)
		{
			string slot = "applet:" + ucc.ClientID, id, url;
			VisualApplet child = host.Hosted.TryGetValue(slot, out id) ? Shown(id) ?? Host.Restore(id) : null;
			if (child == null)
			{
				Result result;
				object key = host.State[ucc.ID + ".Key"], enabled = host.State[ucc.ID + ".Enabled"];
				object[] args = enabled is bool && !(bool)enabled ? new object[] { key, ucc.ClientID, ucc.Required, ucc.DisabledCanEdit, false } : new object[] { key, ucc };
				child = Host.Open(ucc.Moniker, Shown(host.Id), null, args, "InitViewEx", out result);
				child.Record.Contained = true;
				if (result.HasFailed)
					host.Messages.Add(result.Description);
				host.Hosted[slot] = child.Record.Id;
			}
			contained[child.Record.Id] = child;
			ucc.Contained = child;
			if (!child.Record.Hosted.TryGetValue(ucc.ClientID, out url))
				url = child.ViewUrl;
			Control view = LoadControl(url);
			view.ID = ucc.ID + "_view";
			Portal.ClearView(ucc);
			ucc.Controls.Add(view);
			if (child.Record.LoadedView != url)
			{
				child.Record.LoadedView = url;
				fresh.Add(child);
			}
			return true;
		}

		/// <summary>Notes the ids of each applet's controls and readies the grids' states.</summary>
		private void Track()
		{
			foreach (var group in PortalControls(this).GroupBy(c => Portal.Record(c)))
				group.Key.ControlIds = group.Select(c => c.ClientID).ToList();
			foreach (Control control in PortalControls(this))
				tracked[control] = Tuple.Create(control.Parent, Portal.Record(control), control.ClientID);
			foreach (Grid grid in PortalControls(this).OfType<Grid>())
				grid.EnsureState(Portal.Record(grid));
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (Applet == null || redirecting)
				return;
			foreach (VisualApplet applet in Applets)
				Host.Save(applet);
			AppletRecord record = Applet.Record;
			// Grids show their collections as they now stand.
			foreach (Grid grid in PortalControls(this).OfType<Grid>().Where(g => g.CollectionID != null && g.State != null))
				grid.State.Refresh(true);
			foreach (Control control in PortalControls(this).Where(c => c is IBoundControl))
				if (Binding.Resolve(Portal.Record(control), ((IBoundControl)control).Bind) != null)
					Portal.Record(control).ControlValues[control.ClientID] = Binding.Pull(Portal.Record(control), ((IBoundControl)control).Bind, control is CheckBox);
			if (Header != null)
				Title = HeaderTitle ?? record.Title ?? Title;
			Control holder = (Control)Form ?? this;
			foreach (AppletRecord asking in Applets.Select(a => a.Record).Where(r => r.Question != null))
				holder.Controls.AddAt(0, new LiteralControl("<div class=\"question\"><p>" + HttpUtility.HtmlEncode(asking.Question) + "</p>"
					+ "<input type=\"hidden\" name=\"__asked\" value=\"" + asking.Id + "\" />" + string.Concat(asking.Answers.Select(a =>
					"<button type=\"submit\" name=\"__answer\" value=\"" + a + "\">" + a + "</button> ")) + "</div>"));
			List<string> messages = Applets.SelectMany(a => a.Record.Messages).ToList();
			if (messages.Count > 0)
			{
				holder.Controls.AddAt(0, new LiteralControl("<div class=\"messages\">" +
					string.Concat(messages.Select(m => "<p>" + HttpUtility.HtmlEncode(m) + "</p>")) + "</div>"));
				foreach (VisualApplet applet in Applets)
					applet.Record.Messages.Clear();
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (redirecting)
				return;
			if (Applet == null)
			{
				writer.Write("<html><body><p>This window is closed.</p><p><a href=\"" + AppletSession.PagePath + "/Default.aspx\">Start page</a></p></body></html>");
				return;
			}
			base.Render(writer);
		}

		/// <summary>The control under root whose id or client id is id.</summary>
		internal static Control Find(Control root, string id)
		{
			return PortalControls(root).FirstOrDefault(c => c.ClientID == id) ?? PortalControls(root).FirstOrDefault(c => c.ID == id);
		}

		/// <summary>The edit boxes, check boxes and drop-downs under root.</summary>
		internal static IEnumerable<WebControl> InputControls(Control root)
		{
			return root == null ? Enumerable.Empty<WebControl>() : PortalControls(root).OfType<WebControl>().Where(c => c is EditBox || c is CheckBox || c is DropDownBox);
		}

		/// <summary>The ids of the required edit boxes that are shown, enabled and empty.</summary>
		internal string[] MissingRequiredValues(AppletRecord record)
		{
			return PortalControls(this).OfType<EditBox>().Where(b => Portal.Record(b) == record && Portal.Flag(b, "Required", b.Required) && Portal.Shown(b) && b.Enabled && b.Text.Trim().Length == 0)
				.Select(b => b.ID).ToArray();
		}

		/// <summary>Shows the view url in the container id (a tab when tab) of the applet's view, now if its page is
		/// this request's, and on each later request.</summary>
		internal static Result ShowIn(VisualApplet applet, string id, string url, bool tab)
		{
			if (id == null)
				return new Result(applet, 0, ResultSeverity.Error, "No container to show " + url + " in.");
			AppletRecord record = applet.Record;
			record.Hosted[id] = url;
			if (tab)
				record.ActiveTab = id;
			Page page = applet.Host.LivePage;
			if (page != null && page.Shown(record.Id) != null)
			{
				var host = Find(page, id) as IViewHost;
				if (host != null && host.LoadView(Portal.Record((Control)host)))
					page.Track();
			}
			return Result.Success;
		}

		internal static IEnumerable<Control> PortalControls(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				for (Type type = child.GetType(); type != null; type = type.BaseType)
					if (type.Assembly == typeof(Page).Assembly)
					{
						yield return child;
						break;
					}
				foreach (Control grandChild in PortalControls(child))
					yield return grandChild;
			}
		}
	}

	/// <summary>The page of an applet that views one record.</summary>
	public class InfoViewerPage : Page
	{
	}
}
