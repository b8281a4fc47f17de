// Stand-in for the portal framework (Welririx.Search): the search applets. A SearchApplet shows a search view (its
// SearchGridLayout names the result grid or tree and the collection class searched); PerformSearch loads that
// collection by the view's bound criteria into the CompList id the results show, and SelectRecord hands the result
// grid's GridState back. A BrowserSearchApplet collects the bound controls of a page by component.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Extensions;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
	public abstract class SearchApplet : ChildVisualApplet
	{
		private const string LayoutState = "Welririx.Search.Layout", InitSearchState = "Welririx.Search.InitSearch", ValuesState = "Welririx.Search.Values";

		/// <summary>Opens the view (PageUrl) as a modal window; nothing is searched until asked.</summary>
		public virtual Result InitView()
		{
			return InitView(true, false, PageUrl);
		}

		/// <summary>Opens the search view ctrlPath; nothing is searched until asked.</summary>
		public Result InitView(bool modal, string ctrlPath)
		{
			return InitView(modal, false, ctrlPath);
		}

		/// <summary>Opens the search view ctrlPath (as a modal window; the stand-in shows every window so); with initSearch
		/// the search runs when the view first shows.</summary>
		public Result InitView(bool modal, bool initSearch, string ctrlPath)
		{
			SaveStateValue(InitSearchState, initSearch);
			return OpenModalWindow(ctrlPath, 640, 480, null);
		}

		/// <summary>The same, with the criteria of the first search given (values) instead of read from the view.</summary>
		public Result InitView(bool modal, bool initSearch, string ctrlPath, DBOperativeCollection values)
		{
			SaveStateValue(ValuesState, values);
			return InitView(modal, initSearch, ctrlPath);
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			var values = (DBOperativeCollection)GetStateValue(ValuesState);
			if (true.Equals(GetStateValue(InitSearchState)))
				result += values == null ? PerformSearch() : PerformSearch(Copy(values), false);
			return result;
		}

		/// <summary>True while this applet's own view is the page of this request (its controls can be found).</summary>
		protected bool InViewPage
		{
			get { return Host.LivePage != null && Host.LivePage.Applet != null && Host.LivePage.Applet.Record == Record; }
		}

		private static DBOperativeCollection Copy(DBOperativeCollection values)
		{
			var copy = new DBOperativeCollection();
			foreach (DBOperative value in values)
				copy.Add(value);
			return copy;
		}

		/// <summary>The Search rule: every bound edit box of the view whose bind names no component of the applet is a
		/// criterion (rows starting with its text); empty ones add none.</summary>
		public virtual Result PerformSearch()
		{
			var wheres = new DBOperativeCollection();
			string[] layout = Layout();
			if (layout == null)
				return new Result(this, 0, ResultSeverity.Error, "The view has no search layout.");
			string family = layout[2].Split('.').Reverse().Skip(1).FirstOrDefault() ?? "";
			foreach (EditBox box in Controls(Host.LivePage).OfType<EditBox>().Where(b => !string.IsNullOrEmpty(b.Bind) && b.Bind.Contains(".")))
				if (CompList.GetByID(box.Bind.Split('.')[0]) == null && box.Text.Trim().Length > 0)
					wheres.Add(new IDOperativeByCommonID(family, box.Bind, ComparisonOperator.StartsWith, box.Text.Trim()));
			return PerformSearch(wheres, false);
		}

		/// <summary>Loads the layout's collection class by wheres (all rows when null) into the CompList id its results
		/// show; substitute is not used by the stand-in.</summary>
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			string[] layout = Layout();
			if (layout == null)
				return new Result(this, 0, ResultSeverity.Error, "The view has no search layout.");
			var results = (IComponent)NewComponent(layout[2]);
			Result result = results.Load(wheres ?? new DBOperativeCollection());
			CompList.Add(results, layout[1]);
			var grid = GetControlValueContaining(layout[0]) as GridState;
			if (grid != null)
				result += grid.Refresh(true);
			return result.IsNoDataFound ? Result.Success : result;
		}

		/// <summary>Closes with the result grid's GridState (its selected row); with no row selected, says so.</summary>
		public Result SelectRecord()
		{
			string[] layout = Layout();
			var grid = layout == null ? null : GetControlValueContaining(layout[0]) as GridState;
			if (grid == null || grid.SelectedKey == null)
				return OpenMessageBox("Select a row first.");
			return CloseModalView(true, grid);
		}

		/// <summary>The results' control id, their CompList id and the collection class, from the view's
		/// SearchGridLayout (kept for requests where the view is not on the page).</summary>
		private string[] Layout()
		{
			SearchGridLayout layout = Controls(Host.LivePage).OfType<SearchGridLayout>().FirstOrDefault();
			Control results = layout == null ? null : layout.NamingContainer.FindControl(layout.ResultsID);
			if (results != null)
				SaveStateValue(LayoutState, new[] { layout.ResultsID, results is Grid ? ((Grid)results).CollectionID : ((Tree)results).CollectionID,
					layout.CollectionClassName });
			return (string[])GetStateValue(LayoutState);
		}

		/// <summary>The controls of this applet's view when it is on this request's page; none otherwise.</summary>
		private IEnumerable<Control> Controls(UI.Web.Controls.Page page)
		{
			return page == null || page.Applet == null || page.Applet.Record != Record ? Enumerable.Empty<Control>() : Descendants(page);
		}

		internal static IEnumerable<Control> Descendants(Control root)
		{
			foreach (Control child in root.Controls)
			{
				yield return child;
				foreach (Control grandChild in Descendants(child))
					yield return grandChild;
			}
		}
	}

	/// <summary>The criteria panel of a browser: it collects the page's bound controls by component and turns their
	/// components' values into criteria.</summary>
	public abstract class BrowserSearchApplet : VisualApplet
	{
		/// <summary>The browser shows the panel in ucc itself; the panel has nothing more to do here.</summary>
		public virtual Result InitViewEx(object key, UserControlContainer ucc)
		{
			return Result.Success;
		}

		/// <summary>The panel's criteria for the browser's search; the base panel has none.</summary>
		public virtual Result GetSearchParams(DBOperativeCollection oSelect, DBOperativeCollection oWhere, DBOperativeCollection order, bool bKeysOnly)
		{
			return Result.Success;
		}

		/// <summary>Records, for each component id, the binds of the page's bound controls that exclude lets through.</summary>
		public Result AddBoundComponentsToList(UI.Web.Controls.Page page, IDictionary<string, IList<string>> boundComponents, Func<Control, bool> exclude)
		{
			foreach (Control control in SearchApplet.Descendants(page).Where(c => c is IBoundControl && !exclude(c)))
			{
				string bind = ((IBoundControl)control).Bind;
				IList<string> binds;
				if (string.IsNullOrEmpty(bind) || !bind.Contains("."))
					continue;
				if (!boundComponents.TryGetValue(bind.Split('.')[0], out binds))
					boundComponents[bind.Split('.')[0]] = binds = new List<string>();
				if (!binds.Contains(bind))
					binds.Add(bind);
			}
			return Result.Success;
		}

		/// <summary>Leaves out every control but edit boxes and drop-downs.</summary>
		public bool ExcludeControl(Control control)
		{
			return !(control is EditBox || control is DropDownBox);
		}

		/// <summary>Adds a criterion for each recorded bind of the component, under the bind with its component id
		/// replaced by collectionBindPrefix.</summary>
		protected Result AddComponentParameters(string componentId, string collectionBindPrefix, IDictionary<string, IList<string>> boundComponents, DBOperativeCollection where)
		{
			var component = CompList.GetByID(componentId) as Component;
			IList<string> binds;
			if (component != null && boundComponents.TryGetValue(componentId, out binds))
				foreach (string bind in binds)
					component.GetParam(bind, System.Text.RegularExpressions.Regex.Replace(bind, @"^[^\.]+(?=\.)", collectionBindPrefix), where);
			return Result.Success;
		}
	}
}
