// Stand-in for the portal framework (Welririx.UI.Web.Controls): the page that shows an applet's view. The url
// carries the applet instance (?aid=); the page restores the applet, runs InitialLoad on the view's first render,
// takes the posted values, fires the rules the controls name, and shows the next view when one opened or closed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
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
			if (target != null && attribute != null)
				target.Record.AttributesOf(attribute.ControlId)[attribute.Attribute] = attribute.Value;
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
			List<Control> controls = PortalControls(this).ToList();
			record.ControlIds = controls.Select(c => c.ClientID).ToList();
			foreach (Grid grid in controls.OfType<Grid>())
				grid.EnsureState(record);

			Result result = Result.Success;
			if (record.LoadedView != AppRelativeVirtualPath)
			{
				record.LoadedView = AppRelativeVirtualPath;
				result += Host.Run(Applet, Applet.CallInitialLoad);
			}
			if (Request.HttpMethod == "POST")
			{
				var rules = controls.OfType<IPortalControl>().Select(c => c.LoadPosted(Request.Form, record)).Where(r => r != null).ToList();
				foreach (PostedRule rule in rules.Where(r => !r.Last).Concat(rules.Where(r => r.Last)))
					if (!record.Closed)
						result += Host.Fire(Applet, rule.Rule, rule.SourceId, rule.Args);
			}
			if (result.HasFailed)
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

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (Applet == null || redirecting)
				return;
			Host.Save(Applet);
			AppletRecord record = Applet.Record;
			if (Header != null)
				Title = HeaderTitle ?? record.Title ?? Title;
			if (record.Messages.Count > 0)
			{
				Control holder = (Control)Form ?? this;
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
}
