// Stand-in for the portal framework (Welririx.UI.Web, Welririx.Core): the applet bases. An applet is created by
// moniker and re-created on every request; what it keeps lives in its AppletRecord (state, CompList, control values).
using System;
using System.Collections;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Collections;
using Welririx.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;

namespace Welririx.Core
{
	/// <summary>The view context of an applet: its control values and the control that raised the running rule.</summary>
	public partial class Context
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

		/// <summary>The page of this request.</summary>
		public UI.Web.Controls.Page Page { get { return applet.Host.LivePage; } }
	}
}

namespace Welririx.UI.Web
{
	public abstract partial class VisualApplet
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
			object value = id == null ? null : Record.ControlValues[id] ?? Record.ControlValues[Record.ControlIds.FirstOrDefault(c => c.EndsWith("_" + id)) ?? id];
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

		/// <summary>A control of this applet's view on this request's page (by id or client id); null when the view
		/// is not on the page.</summary>
		protected System.Web.UI.Control FindControl(string id)
		{
			Controls.Page page = Host.LivePage;
			return id == null || page == null || page.Shown(Record.Id) == null ? null : Controls.Page.Find(page, id);
		}

		/// <summary>Sets an attribute of a control (Required, Visible, enabled, DisabledCanEdit, ...); "Checked" sets a
		/// check box's value.</summary>
		protected Result SetControlAttribute(string id, string attribute, object value)
		{
			if (attribute == "Checked")
				return SetControlValue(id, Convert.ToBoolean(value));
			Record.AttributesOf(id)[attribute] = value;
			return Result.Success;
		}

		protected object GetControlValueContaining(string partialId)
		{
			return GetControlValue(GetDecoratedName(partialId));
		}

		protected object GetControlValContaining(string partialId)
		{
			return GetControlValueContaining(partialId);
		}

		protected Result SetControlValueContaining(string partialId, object value)
		{
			string id = GetDecoratedName(partialId);
			return id == null ? Result.Success : SetControlValue(id, value);
		}

		/// <summary>Checks the required edit boxes of the view on this page: each shown and enabled one must hold a
		/// value. The boxes left empty are named in a message; false when there are any.</summary>
		protected bool ValidatePageControls()
		{
			Controls.Page page = Host.LivePage;
			if (page == null || page.Shown(Record.Id) == null)
				return true;
			string[] missing = page.MissingRequiredValues(Record);
			if (missing.Length > 0)
				Record.Messages.Add("A value is required: " + string.Join(", ", missing) + ".");
			return missing.Length == 0;
		}
		#endregion

		protected object NewComponent(string moniker)
		{
			return Activator.CreateInstance(TypeResolver.Resolve(moniker, GetType().Namespace));
		}

		protected object NewComponent(string moniker, object user)
		{
			return NewComponent(moniker);
		}

		protected T NewComponent<T>()
		{
			return ServerApplication.NewComponent<T>();
		}

		/// <summary>Shows the text above this applet's view when it next renders.</summary>
		protected Result OpenMessageBox(string message)
		{
			Record.Messages.Add(message);
			return Result.Success;
		}

		protected Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type)
		{
			return OpenMessageBox(message);
		}

		/// <summary>Asks a question: the buttons show with the text, and callback gets the name of the one pressed.</summary>
		protected Result OpenMessageBox(string message, EventDelegate callback, CmdShowMessageBox.MessageBoxButton[] buttons)
		{
			Record.Question = message;
			Record.QuestionCallback = callback.Method.Name;
			Record.Answers = buttons.SelectMany(b => b == CmdShowMessageBox.MessageBoxButton.YesNo
				? new[] { CmdShowMessageBox.MessageBoxButton.Yes, CmdShowMessageBox.MessageBoxButton.No } : new[] { b }).Select(b => b.ToString()).ToArray();
			return Result.Success;
		}

		/// <summary>Shows a titled message with the view of the applet that runs now.</summary>
		public static Result OpenMessageBox(string title, string message, Controls.Page page)
		{
			VisualApplet applet = page == null ? null : page.Host.Running ?? page.Applet;
			if (applet != null)
				applet.Record.Messages.Add(title + ": " + message);
			return Result.Success;
		}

		/// <summary>Opens an applet of its own: it shows next, and returns to this one when it closes.</summary>
		protected Result OpenApplet(string moniker, params object[] args)
		{
			return CallChildApplet(moniker, null, args);
		}

		/// <summary>Shows the view url in the container hostId of this applet's view.</summary>
		protected Result SwapView(string hostId, string url)
		{
			return Controls.Page.ShowIn(this, hostId, url, false);
		}

		protected string LoadLocalString(string key)
		{
			return ServerApplication.Strings.LoadLocalString(key, this);
		}

		/// <summary>The applet's text, with {0}, {1} ... taken from args.</summary>
		protected Result LoadLocalString(ref string value, string key, params string[] args)
		{
			return ServerApplication.Strings.LoadLocalString(ref value, this, key, args);
		}

		/// <summary>A text of another applet's class.</summary>
		protected string LoadLocalString(string key, Type owner)
		{
			return ServerApplication.Strings.LoadLocalString(key, owner);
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

		/// <summary>The window's own close box: closes without values.</summary>
		public Result CloseWindow()
		{
			return CloseModalView();
		}

		/// <summary>Opens the portal's generic search for the component behind the control that raised the rule (its
		/// Bind): its stored rows, to pick one; callback gets the search grid's GridState (cell 0 the key).</summary>
		protected Result OpenGenericSearchWindow(EventDelegate callback, bool modal, bool initialSearch)
		{
			var bound = FindControl(Record.SourceId ?? "") as Controls.IBoundControl;
			Tuple<object, System.Reflection.PropertyInfo> field = bound == null ? null : Controls.Binding.Resolve(Record, bound.Bind);
			if (field == null)
				return new Result(this, 0, ResultSeverity.Error, "The control " + Record.SourceId + " names nothing to search for.");
			return CallChildApplet(typeof(GenericSearchApplet).FullName, callback, field.Item1.GetType().FullName, field.Item2.Name);
		}

		/// <summary>Puts a value into the state of the applet that opened this one.</summary>
		protected void SaveStateValueToParent(string key, object value)
		{
			Host.ParentOf(this).State[key] = value;
		}
	}

	public enum PageValidationMode
	{
		None,
		NoValidation
	}

	/// <summary>An applet that views and edits one record: a Save rule (DefaultUpdateRule), an edit button that unlocks
	/// a group of fields, tabs filled on demand, and grids whose added and changed rows are saved to their collections.</summary>
	public abstract class InfoViewerApplet : ChildVisualApplet
	{
		public PageValidationMode PageValidationMode { get; set; }

		/// <summary>Opens the view as a window of its own (here: the next page, as a modal one).</summary>
		protected Result OpenWindow(string url, int width, int height)
		{
			return OpenModalWindow(url, width, height, null);
		}

		/// <summary>Shows the view url in the tab tabId.</summary>
		protected Result FillTab(string sourceId, string tabId, string url)
		{
			return Controls.Page.ShowIn(this, tabId, url, true);
		}

		/// <summary>The Save rule of the record.</summary>
		public virtual Result DefaultUpdateRule()
		{
			return Result.Success;
		}

		/// <summary>Unlocks the fields of the group editID (of the whole view when there is no such group) and shows
		/// the buttons of the Save rule.</summary>
		public virtual Result InfoEditButtonClicked(string editID)
		{
			Record.EditMode = true;
			System.Web.UI.Control group = FindControl(editID ?? "");
			foreach (System.Web.UI.WebControls.WebControl control in Controls.Page.InputControls(group ?? Host.LivePage))
				control.Enabled = true;
			return Result.Success;
		}

		/// <summary>Saves the added, changed and deleted rows of the grids of the view to the collections they show
		/// (in memory: storing them is the record's business). Also the rule of an editable grid that names none.</summary>
		public Result SaveGridData()
		{
			Result result = Result.Success;
			foreach (Controls.GridState grid in Record.ControlValues.Values.OfType<Controls.GridState>().ToList())
			{
				bool go;
				grid.Owner = Record;
				if (grid.AddedRows.Count > 0)
				{
					result += BindAddedGridRows(grid, out go);
					if (go) result += AddGridRows(grid);
				}
				if (grid.UpdatedRows.Count > 0)
				{
					result += BindUpdatedGridRows(grid, out go);
					if (go) result += UpdateGridRows(grid);
				}
				var items = grid.Collection as IEditableCollection;
				foreach (object key in grid.DeletedKeys)
					if (items != null && items.Find(Convert.ToString(key)) != null)
						items.Remove(items.Find(Convert.ToString(key)));
				grid.AddedRows.Clear();
				grid.UpdatedRows.Clear();
				grid.DeletedKeys.Clear();
			}
			return result;
		}

		/// <summary>Adds an item to the grid's collection for each added row, its fields set from the row's cells.</summary>
		protected virtual Result AddGridRows(Controls.GridState grid)
		{
			var items = grid.Collection as IEditableCollection;
			if (items == null)
				return new Result(this, 0, ResultSeverity.Error, "The grid " + grid.ID + " shows no collection to add to.");
			foreach (Controls.GridState.GridRow row in grid.AddedRows)
				grid.CopyCells(row, items.AddNew());
			return Result.Success;
		}

		/// <summary>Sets the fields of the grid collection's item of each updated row from the row's cells.</summary>
		protected virtual Result UpdateGridRows(Controls.GridState grid)
		{
			var items = grid.Collection as IEditableCollection;
			foreach (Controls.GridState.GridRow row in grid.UpdatedRows)
				if (items != null && items.Find(row.Key) != null)
					grid.CopyCells(row, items.Find(row.Key));
			return Result.Success;
		}

		protected virtual Result BindAddedGridRows(Controls.GridState grid, out bool Continue)
		{
			Continue = true;
			return Result.Success;
		}

		protected virtual Result BindUpdatedGridRows(Controls.GridState grid, out bool Continue)
		{
			Continue = true;
			return Result.Success;
		}
	}
}
