// Stand-in for the portal framework (Welririx.UI.Web.Controls): the grid, its columns and its state. A grid shows
// the collection kept in the applet's CompList under CollectionID; its GridState (rows, selected key) is kept with
// the applet's control values, so the applet reads and refreshes it whether or not the grid is on this page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A column: FieldName is the property path of a row's component that it shows.</summary>
	public partial class GridColumn : Control
	{
		public string FieldName { get; set; }

		public string Bind { get; set; }

		/// <summary>The column's heading.</summary>
		public string Caption { get; set; }

		public bool Required { get; set; }

		/// <summary>The type of the column's values in an editable grid: String (the default), DateTime, Boolean,
		/// Int32 or Int64.</summary>
		public string DataType { get; set; }

		/// <summary>Not edited in an editable grid (a key column).</summary>
		public bool ReadOnly { get; set; }

		/// <summary>A cell's posted text as a value of the column's type; false when it does not convert.</summary>
		internal bool TryConvert(string text, out object value)
		{
			text = (text ?? "").Trim();
			DateTime date;
			int number;
			long longNumber;
			switch (DataType ?? "String")
			{
				case "Boolean":
					value = text.Length > 0;
					return true;
				case "DateTime":
					bool isDate = DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date);
					value = text.Length == 0 ? NullDefault.DateTimeDefault : date;
					return text.Length == 0 || isDate;
				case "Int32":
					value = number = text.Length == 0 ? 0 : Converter.CastToInt(text);
					return text.Length == 0 || int.TryParse(text, out number);
				case "Int64":
					value = text.Length == 0 ? 0L : Converter.CastToLong(text);
					return text.Length == 0 || long.TryParse(text, out longNumber);
				default:
					value = text;
					return true;
			}
		}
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
	public partial class GridState
	{
		internal GridState(string id, string collectionId, IEnumerable<GridColumn> columns)
		{
			ID = id;
			CollectionID = collectionId;
			Columns = columns.Select(c => new GridColumn { ID = c.ID, FieldName = c.FieldName, Bind = c.Bind, Caption = c.Caption, Required = c.Required,
				DataType = c.DataType, ReadOnly = c.ReadOnly }).ToList();
			Rows = new List<GridRow>();
			AddedRows = new List<GridRow>();
			UpdatedRows = new List<GridRow>();
			DeletedKeys = new ArrayList();
		}

		public string ID { get; private set; }

		internal string CollectionID { get; private set; }

		public List<GridColumn> Columns { get; private set; }

		/// <summary>The collection the grid shows (CollectionID: a CompList id, then properties); null when none.</summary>
		internal IEnumerable Collection
		{
			get
			{
				string[] path = (CollectionID ?? "").Split(new[] { '.' }, 2);
				object bound = Owner == null || CollectionID == null ? null : Owner.CompList.GetByID(path[0]);
				return (path.Length > 1 ? ValueAt(bound, path[1]) : bound) as IEnumerable;
			}
		}

		internal List<GridRow> Rows { get; private set; }

		internal AppletRecord Owner { get; set; }

		/// <summary>The key of the selected row; null when none is selected.</summary>
		public object SelectedKey { get; set; }

		/// <summary>The selected row (none or one).</summary>
		public IList<GridRow> SelectedRows
		{
			get { return Rows.Where(r => SelectedKey != null && r.Key == SelectedKey.ToString()).ToList(); }
		}

		public IList<GridRow> AddedRows { get; private set; }

		public IList<GridRow> UpdatedRows { get; private set; }

		/// <summary>The keys of the rows deleted since the grid was last filled; they are still counted in TotalRecordCount.</summary>
		public ArrayList DeletedKeys { get; private set; }

		public int? TotalRecordCount { get { return Rows.Count; } }

		public void ClearData()
		{
			Rows.Clear();
			AddedRows.Clear();
			UpdatedRows.Clear();
			DeletedKeys.Clear();
		}

		/// <summary>Fills the grid from a table: the first column is the row's key, the others go to the columns of the
		/// same id (in order where no id matches).</summary>
		public Result AddData(DataTable table)
		{
			ClearData();
			foreach (DataRow row in table.Rows)
				Rows.Add(new GridRow(this, Converter.CastToString(row[0]), Columns.Select((c, i) =>
					table.Columns.Contains(c.ID ?? "") ? row[c.ID] : i < table.Columns.Count ? row[i] : null).ToArray()));
			return Result.Success;
		}

		public Result AddData(DataTable table, bool append)
		{
			return AddData(table);
		}

		/// <summary>Reads the rows again from the collection the grid is bound to.</summary>
		public Result Refresh(bool reload)
		{
			if (CollectionID == null) // rows given by AddData stay
				return Result.Success;
			ClearData();
			IEnumerable items = Collection;
			if (items != null)
				foreach (object item in items)
				{
					var component = item as IComponent;
					Rows.Add(new GridRow(this, Converter.CastToString(component == null ? null : component.PrimaryKey),
						Columns.Select(c => ValueAt(item, c.FieldName ?? c.Bind)).ToArray()));
				}
			if (SelectedKey != null && !Rows.Any(r => r.Key == SelectedKey.ToString()))
				SelectedKey = null;
			return Result.Success;
		}

		/// <summary>Sets the item's field of each editable column (FieldName, else Bind) from the row's cell.</summary>
		internal void CopyCells(GridRow row, object item)
		{
			for (int i = 0; i < Columns.Count; i++)
				if (!Columns[i].ReadOnly && row.Values[i] != null)
					Binding.Set(item, Columns[i].FieldName ?? Columns[i].Bind, row.Values[i]);
		}

		internal static object ValueAt(object item, string path)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			if (path.StartsWith("$"))
				return Expression(item, path);
			foreach (string name in path.Split('.'))
			{
				PropertyInfo property = item == null ? null : item.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				item = property == null ? null : property.GetValue(item, null);
			}
			return item;
		}

		public class GridRow
		{
			private readonly GridState grid;

			internal GridRow(GridState grid, string key, object[] values)
			{
				this.grid = grid;
				Key = key;
				Values = values;
			}

			internal string Key { get; private set; }

			internal object[] Values { get; private set; }

			/// <summary>The row's cells, by column id or position.</summary>
			public CellList Cells { get { return new CellList(this); } }

			public class CellList
			{
				private readonly GridRow row;

				internal CellList(GridRow row)
				{
					this.row = row;
				}

				public Cell this[int index] { get { return new Cell(row.Values[index]); } }

				public Cell this[string columnId] { get { return this[row.grid.Columns.FindIndex(c => c.ID == columnId)]; } }
			}

			public class Cell
			{
				internal Cell(object value)
				{
					Value = value;
				}

				public object Value { get; private set; }
			}
		}
	}

	[ParseChildren(true), PersistChildren(false)]
	public partial class Grid : WebControl, IPortalControl
	{
		private readonly GridColumnCollection columns = new GridColumnCollection();

		public Grid() : base(HtmlTextWriterTag.Table) { }

		/// <summary>The CompList id of the collection the grid shows.</summary>
		public string CollectionID { get; set; }

		public string Title { get; set; }

		/// <summary>The rule a Delete button under the grid fires, after putting the selected row's key in DeletedKeys.</summary>
		public string DeleteRuleId { get; set; }

		/// <summary>The rule an Open button under the grid fires, with the selected row's key as its argument.</summary>
		public string OpenRuleId { get; set; }

		/// <summary>Rows are edited in place: the new row's Add fires NewItemRuleId with it in AddedRows, the selected
		/// row's Update fires UpdateRuleId with it in UpdatedRows (without a rule, the record's SaveGridData).</summary>
		public bool Editable { get; set; }

		public string NewItemRuleId { get; set; }

		public string UpdateRuleId { get; set; }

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
			if (state != null && (SearchRowRule(form, state) ?? ZoomRule(form, state)) != null)
				return SearchRowRule(form, state) ?? ZoomRule(form, state);
			if (state != null && form["__source"] == UniqueID + "$add")
				return Edited(form, record, state.AddedRows, new GridState.GridRow(state, "", new object[state.Columns.Count]), "$n$", NewItemRuleId);
			if (state == null || state.SelectedKey == null)
				return null;
			int index = state.Rows.FindIndex(r => r.Key == key);
			if (form["__source"] == UniqueID + "$update")
				return Edited(form, record, state.UpdatedRows, new GridState.GridRow(state, key, (object[])state.Rows[index].Values.Clone()), "$r" + index + "$", UpdateRuleId);
			if (form["__source"] == UniqueID + "$delete" && (!string.IsNullOrEmpty(DeleteRuleId) || Editable))
			{
				state.DeletedKeys.Add(key);
				return new PostedRule(DeleteRuleId ?? "SaveGridData", ClientID, true);
			}
			return form["__source"] == UniqueID + "$open" && !string.IsNullOrEmpty(OpenRuleId) ? new PostedRule(OpenRuleId, ClientID, true, key) : null;
		}

		/// <summary>Puts the row, with the cells posted under prefix, in rows and asks for rule; a cell that does not
		/// convert to its column's type is named in a message instead.</summary>
		private PostedRule Edited(NameValueCollection form, AppletRecord record, IList<GridState.GridRow> rows, GridState.GridRow row, string prefix, string rule)
		{
			for (int i = 0; i < row.Values.Length; i++)
			{
				object value;
				if (State.Columns[i].ReadOnly)
					continue;
				if (!State.Columns[i].TryConvert(form[UniqueID + prefix + i], out value))
				{
					record.Messages.Add("Not a valid " + (State.Columns[i].Caption ?? State.Columns[i].ID) + ": " + form[UniqueID + prefix + i]);
					return null;
				}
				row.Values[i] = value;
			}
			rows.Clear();
			rows.Add(row);
			return new PostedRule(rule ?? "SaveGridData", ClientID, true);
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
				for (int i = 0; i < row.Values.Length; i++)
					writer.Write("<td>" + (Editable ? Input(state.Columns[i], "$r" + state.Rows.IndexOf(row) + "$" + i, row.Values[i])
						: ZoomCell(state, row, i) ?? Encode(Format(row.Values[i]))) + "</td>");
				writer.Write("</tr>");
			}
			if (Editable)
				writer.Write("<tr><td>New</td>" + string.Concat(state.Columns.Select((c, i) => "<td>" + Input(c, "$n$" + i, null) + "</td>")) + "</tr>");
			if (state.Rows.Count == 0)
				writer.Write("<tr><td colspan=\"" + (state.Columns.Count + 1) + "\">No rows.</td></tr>");
			writer.RenderEndTag();
			writer.Write("<input type=\"hidden\" name=\"" + UniqueID + "$shown\" value=\"1\" />");
			if (!string.IsNullOrEmpty(OpenRuleId))
				writer.Write("<button type=\"submit\" name=\"__source\" value=\"" + UniqueID + "$open\">Open</button> ");
			if (Editable)
				writer.Write("<button type=\"submit\" name=\"__source\" value=\"" + UniqueID + "$add\">Add</button> "
					+ "<button type=\"submit\" name=\"__source\" value=\"" + UniqueID + "$update\">Update</button> ");
			if (!string.IsNullOrEmpty(DeleteRuleId) || Editable)
				writer.Write("<button type=\"submit\" name=\"__source\" value=\"" + UniqueID + "$delete\">Delete</button> ");
			RenderSearchRows(writer, state);
		}

		/// <summary>The input of a cell of an editable grid (none for a read-only column).</summary>
		private string Input(GridColumn column, string suffix, object value)
		{
			string name = Encode(UniqueID + suffix);
			if (column.ReadOnly)
				return Encode(Format(value));
			if (column.DataType == "Boolean")
				return "<input type=\"checkbox\" name=\"" + name + "\"" + (value is bool && (bool)value ? " checked=\"checked\"" : "") + " />";
			return "<input type=\"text\" name=\"" + name + "\" value=\"" + Encode(Format(value)) + "\" />";
		}

		private static string Format(object value)
		{
			// Rows a table supplied in text columns carry dates as text.
			DateTime date;
			string text = value as string;
			if (text != null && text.Length >= 8 && char.IsDigit(text[0]) && text.IndexOfAny(new[] { '/', '-' }) > 0
				&& DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
				value = date;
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
