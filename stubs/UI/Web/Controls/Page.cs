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
					loaded |= ((IViewHost)host).LoadView(record);
			}
			while (loaded);
			Track(record);

			Result result = Result.Success;
			if (record.LoadedView != AppRelativeVirtualPath)
			{
				record.LoadedView = AppRelativeVirtualPath;
				result += Host.Run(Applet, Applet.CallInitialLoad);
				// The tab that opens with the view is filled as if it had been chosen.
				TabPane first = PortalControls(this).OfType<TabPane>().FirstOrDefault(t => t.Selected);
				if (first != null && record.ActiveTab == null && !record.Closed)
					result += Host.Fire(Applet, first.RuleId, first.ClientID, first.ID);
			}
			if (Request.HttpMethod == "POST")
			{
				List<Control> controls = PortalControls(this).ToList();
				var rules = controls.OfType<IPortalControl>().Select(c => c.LoadPosted(Request.Form, record)).Where(r => r != null).ToList();
				foreach (Control control in controls.Where(c => c is IBoundControl && ((WebControl)c).Enabled && ((WebControl)c).Visible))
					Binding.Push(record, ((IBoundControl)control).Bind, record.ControlValues[control.ClientID]);
				string answer = Request.Form["__answer"], callback = record.QuestionCallback;
				if (answer != null && callback != null)
				{
					record.Question = record.QuestionCallback = null;
					result += Host.Fire(Applet, callback, null, answer);
				}
				else
					foreach (PostedRule rule in rules.Where(r => !r.Last).Concat(rules.Where(r => r.Last)))
						if (!record.Closed)
							result += Host.Fire(Applet, rule.Rule, rule.SourceId, rule.Args);
			}
			// A failure shows its text, and so does a warning that carries one (other than "no data found").
			if (result.HasFailed || (result.Severity == ResultSeverity.Warning && !result.IsNoDataFound && result.Description.Length > 0))
				record.Messages.Add(result.Description);

			string next = Host.NextView != null && Host.NextView != record.Id ? Host.UrlOf(Host.NextView) : null;
			if (next == null && record.Closed)
				next = AppletSession.PagePath + "/Default.aspx";
			if (next != null)
			{
				Host.Save(Applet);
				redirecting = true;
				Response.Redirect(next, false);
				Context.ApplicationInstance.CompleteRequest();
			}
		}

		/// <summary>Notes the ids of the view's controls and readies the grids' states.</summary>
		private void Track(AppletRecord record)
		{
			List<Control> controls = PortalControls(this).ToList();
			record.ControlIds = controls.Select(c => c.ClientID).ToList();
			foreach (Grid grid in controls.OfType<Grid>())
				grid.EnsureState(record);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (Applet == null || redirecting)
				return;
			Host.Save(Applet);
			AppletRecord record = Applet.Record;
			// Grids show their collections as they now stand.
			foreach (Grid grid in PortalControls(this).OfType<Grid>().Where(g => g.CollectionID != null && g.State != null))
				grid.State.Refresh(true);
			foreach (Control control in PortalControls(this).Where(c => c is IBoundControl))
				if (Binding.Resolve(record, ((IBoundControl)control).Bind) != null)
					record.ControlValues[control.ClientID] = Binding.Pull(record, ((IBoundControl)control).Bind, control is CheckBox);
			if (Header != null)
				Title = HeaderTitle ?? record.Title ?? Title;
			Control holder = (Control)Form ?? this;
			if (record.Question != null)
				holder.Controls.AddAt(0, new LiteralControl("<div class=\"question\"><p>" + HttpUtility.HtmlEncode(record.Question) + "</p>" + string.Concat(record.Answers.Select(a =>
					"<button type=\"submit\" name=\"__answer\" value=\"" + a + "\">" + a + "</button> ")) + "</div>"));
			if (record.Messages.Count > 0)
			{
				holder.Controls.AddAt(0, new LiteralControl("<div class=\"messages\">" +
					string.Concat(record.Messages.Select(m => "<p>" + HttpUtility.HtmlEncode(m) + "</p>")) + "</div>"));
				record.Messages.Clear();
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
		internal string[] MissingRequiredValues()
		{
			return PortalControls(this).OfType<EditBox>().Where(b => Portal.Flag(b, "Required", b.Required) && Portal.Shown(b) && b.Enabled && b.Text.Trim().Length == 0)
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
			if (page != null && page.Applet != null && page.Applet.Record == record)
			{
				var host = Find(page, id) as IViewHost;
				if (host != null && host.LoadView(record))
					page.Track(record);
			}
			return Result.Success;
		}

		private static IEnumerable<Control> PortalControls(Control parent)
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
