// Stand-in for the portal framework (Welririx.UI.Web.Controls): the grid, its columns and its state. A grid shows
// the collection kept in the applet's CompList under CollectionID; its GridState (rows, selected key) is kept with
// the applet's control values, so the applet reads and refreshes it whether or not the grid is on this page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A column: FieldName is the property path of a row's component that it shows.</summary>
	public class GridColumn : Control
	{
		public string FieldName { get; set; }

		public string Bind { get; set; }

		/// <summary>The column's heading.</summary>
		public string Caption { get; set; }
	}

	public class GridColumnCollection : CollectionBase
	{
		public int Add(GridColumn column)
		{
			return List.Add(column);
		}

		public GridColumn this[int index] { get { return (GridColumn)List[index]; } }
	}

	/// <summary>The rows, the selected row and the binding of one grid.</summary>
	public class GridState
	{
		internal GridState(string id, string collectionId, IEnumerable<GridColumn> columns)
		{
			ID = id;
			CollectionID = collectionId;
			Columns = columns.Select(c => new GridColumn { ID = c.ID, FieldName = c.FieldName, Bind = c.Bind, Caption = c.Caption }).ToList();
			Rows = new List<GridRow>();
		}

		public string ID { get; private set; }

		internal string CollectionID { get; private set; }

		internal List<GridColumn> Columns { get; private set; }

		internal List<GridRow> Rows { get; private set; }

		internal AppletRecord Owner { get; set; }

		/// <summary>The key of the selected row; null when none is selected.</summary>
		public object SelectedKey { get; set; }

		/// <summary>Reads the rows again from the collection the grid is bound to.</summary>
		public Result Refresh(bool reload)
		{
			Rows.Clear();
			var items = Owner == null || CollectionID == null ? null : Owner.CompList.GetByID(CollectionID) as IEnumerable;
			if (items != null)
				foreach (object item in items)
				{
					var component = item as IComponent;
					Rows.Add(new GridRow(Converter.CastToString(component == null ? null : component.PrimaryKey),
						Columns.Select(c => ValueAt(item, c.FieldName ?? c.Bind)).ToArray()));
				}
			if (SelectedKey != null && !Rows.Any(r => r.Key == SelectedKey.ToString()))
				SelectedKey = null;
			return Result.Success;
		}

		private static object ValueAt(object item, string path)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			foreach (string name in path.Split('.'))
			{
				PropertyInfo property = item == null ? null : item.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				item = property == null ? null : property.GetValue(item, null);
			}
			return item;
		}

		public class GridRow
		{
			internal GridRow(string key, object[] values)
			{
				Key = key;
				Values = values;
			}

			internal string Key { get; private set; }

			internal object[] Values { get; private set; }
		}
	}

	[ParseChildren(true), PersistChildren(false)]
	public class Grid : WebControl, IPortalControl
	{
		private readonly GridColumnCollection columns = new GridColumnCollection();

		public Grid() : base(HtmlTextWriterTag.Table) { }

		/// <summary>The CompList id of the collection the grid shows.</summary>
		public string CollectionID { get; set; }

		public string Title { get; set; }

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public GridColumnCollection Columns { get { return columns; } }

		public GridState State { get { return Portal.Value(this) as GridState; } }

		internal void EnsureState(AppletRecord record)
		{
			var state = record.ControlValues[ClientID] as GridState;
			if (state == null)
			{
				record.ControlValues[ClientID] = state = new GridState(ID, CollectionID, columns.Cast<GridColumn>()) { Owner = record };
				state.Refresh(true);
			}
			state.Owner = record;
		}

		PostedRule IPortalControl.LoadPosted(NameValueCollection form, AppletRecord record)
		{
			GridState state = State;
			string key = form[UniqueID + "$selected"];
			if (state != null && form[UniqueID + "$shown"] != null)
				state.SelectedKey = state.Rows.Any(r => r.Key == key) ? key : null;
			return null;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			GridState state = State;
			if (!Portal.Shown(this) || state == null)
				return;
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "grid");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			if (!string.IsNullOrEmpty(Title))
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Caption);
				writer.WriteEncodedText(Title);
				writer.RenderEndTag();
			}
			writer.Write("<tr><th></th>");
			foreach (GridColumn column in state.Columns)
				writer.Write("<th>" + Encode(column.Caption ?? column.ID) + "</th>");
			writer.Write("</tr>");
			foreach (GridState.GridRow row in state.Rows)
			{
				writer.Write("<tr><td><input type=\"radio\" name=\"" + UniqueID + "$selected\" value=\"" + Encode(row.Key) + "\""
					+ (row.Key == Converter.CastToString(state.SelectedKey) ? " checked=\"checked\"" : "") + " /></td>");
				foreach (object value in row.Values)
					writer.Write("<td>" + Encode(Format(value)) + "</td>");
				writer.Write("</tr>");
			}
			if (state.Rows.Count == 0)
				writer.Write("<tr><td colspan=\"" + (state.Columns.Count + 1) + "\">No rows.</td></tr>");
			writer.RenderEndTag();
			writer.Write("<input type=\"hidden\" name=\"" + UniqueID + "$shown\" value=\"1\" />");
		}

		private static string Format(object value)
		{
			if (value is DateTime)
				return (DateTime)value == NullDefault.DateTimeDefault ? "" : ((DateTime)value).ToString("yyyy-MM-dd");
			if (value is bool)
				return (bool)value ? "Yes" : "No";
			return Converter.CastToString(value);
		}

		private static string Encode(string text)
		{
			return System.Web.HttpUtility.HtmlEncode(text);
		}
	}
}
