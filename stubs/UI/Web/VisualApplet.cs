// Stand-in for the portal framework (Welririx.UI.Web, Welririx.Core): the applet bases. An applet is created by
// moniker and re-created on every request; what it keeps lives in its AppletRecord (state, CompList, control values).
using System;
using System.Collections;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Collections;
using Welririx.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;

namespace Welririx.Core
{
	/// <summary>The view context of an applet: its control values and the control that raised the running rule.</summary>
	public class Context
	{
		private readonly VisualApplet applet;

		internal Context(VisualApplet applet)
		{
			this.applet = applet;
		}

		/// <summary>The control values by control id (what was posted or set).</summary>
		public IDictionary ControlValues { get { return applet.Record.ControlValues; } }

		/// <summary>The id of the control that raised the running rule.</summary>
		public string SourceID { get { return applet.Record.SourceId; } }
	}
}

namespace Welririx.UI.Web
{
	public abstract class VisualApplet
	{
		private Controls.Page detachedPage;

		internal AppletRecord Record { get; set; }

		internal AppletSession Host { get; set; }

		/// <summary>The view of this applet.</summary>
		protected virtual string PageUrl { get { return null; } }

		internal string ViewUrl { get { return PageUrl; } }

		protected string PagePath { get { return AppletSession.PagePath; } }

		protected ComponentList CompList { get { return Record.CompList; } }

		protected PortalUser CurrentUser { get { return PortalUser.Current; } }

		/// <summary>The page of this request (a page of its own where none renders).</summary>
		protected Controls.Page Page
		{
			get { return Host.LivePage ?? (detachedPage = detachedPage ?? new Controls.Page { Host = Host }); }
		}

		protected Context VContext { get { return new Context(this); } }

		#region Lifecycle
		protected virtual Result SetDefaultValues() { return Result.Success; }

		protected virtual Result RetrieveStateSettings() { return Result.Success; }

		protected virtual void SaveStateSettings(bool final) { }

		protected virtual void CleanUpStateSettings() { }

		protected virtual Result InitialLoad() { return Result.Success; }

		internal Result CallSetDefaultValues() { return SetDefaultValues(); }

		internal Result CallRetrieveStateSettings() { return RetrieveStateSettings(); }

		internal void CallSaveStateSettings(bool final) { SaveStateSettings(final); }

		internal void CallCleanUpStateSettings() { CleanUpStateSettings(); }

		internal Result CallInitialLoad() { return InitialLoad(); }
		#endregion

		#region State
		protected object GetStateValue(string key)
		{
			return Record.State[key];
		}

		protected void SaveStateValue(string key, object value)
		{
			Record.State[key] = value;
		}

		protected void ClearStateValue(string key)
		{
			Record.State.Remove(key);
		}
		#endregion

		#region Controls
		/// <summary>A control's value: a string for an edit box, a bool for a check box, a GridState for a grid.</summary>
		protected object GetControlValue(string id)
		{
			object value = id == null ? null : Record.ControlValues[id];
			var grid = value as Controls.GridState;
			if (grid != null)
				grid.Owner = Record;
			return value;
		}

		protected Result SetControlValue(string id, object value)
		{
			Record.ControlValues[id] = value;
			return Result.Success;
		}

		/// <summary>The full id of the control whose id is, ends with or contains the text; null when none does.</summary>
		protected string GetDecoratedName(string partialId)
		{
			var ids = Record.ControlIds.Concat(Record.ControlValues.Keys.Cast<string>()).ToList();
			return ids.FirstOrDefault(id => id == partialId) ?? ids.FirstOrDefault(id => id.EndsWith(partialId))
				?? ids.FirstOrDefault(id => id.Contains(partialId));
		}
		#endregion

		protected object NewComponent(string moniker)
		{
			return Activator.CreateInstance(TypeResolver.Resolve(moniker, GetType().Namespace));
		}

		/// <summary>Shows the text above this applet's view when it next renders.</summary>
		protected Result OpenMessageBox(string message)
		{
			Record.Messages.Add(message);
			return Result.Success;
		}

		protected string LoadLocalString(string key)
		{
			return ServerApplication.Strings.LoadLocalString(key, this);
		}

		/// <summary>Opens a child applet; the InitView overload that fits the arguments runs, and callback gets what the
		/// child returns when it closes.</summary>
		protected Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
		{
			Result result;
			Host.Open(moniker, this, callback, args, out result);
			return result;
		}
	}

	/// <summary>An applet shown as a modal window over its parent (here: the next page in the same browser window).</summary>
	public abstract class ChildVisualApplet : VisualApplet
	{
		protected Result OpenModalWindow(string url, int width, int height, string title)
		{
			Record.ViewUrl = url;
			Record.Title = title;
			Host.Show(this);
			return Result.Success;
		}

		/// <summary>Closes without values.</summary>
		protected Result CloseModalView()
		{
			return Host.Close(this, new object[0]);
		}

		protected Result CloseModalView(params object[] values)
		{
			return Host.Close(this, values);
		}

		protected Result CloseModalView(bool withData, params object[] values)
		{
			return Host.Close(this, values);
		}
	}

	public abstract class InfoViewerApplet : ChildVisualApplet
	{
	}
}
