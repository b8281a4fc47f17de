// Stand-in for the portal framework (Welririx.UI.Web): the generic search a popup button opens. It lists the stored
// rows of a component class (the key and one field) and hands back the search grid's state with the row picked.
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public class GenericSearchApplet : ChildVisualApplet
	{
		private const string RowsState = "Rows";

		public Result InitView(string componentType, string field)
		{
			var component = (Component)Activator.CreateInstance(TypeResolver.Resolve(componentType, null));
			SchemaTable schema = component.GetTheSchemaTable();
			var rows = new DataTable();
			rows.Columns.Add("gcKey");
			rows.Columns.Add("gcValue");
			foreach (DataRow row in Component.Select(schema, new DBOperativeCollection(), CDBProvider.Default).Rows)
				rows.Rows.Add(row[schema.Key.Name], row[schema.Columns.GetByCommonId(field).Name]);
			SaveStateValue(RowsState, rows);
			return OpenModalWindow(PagePath + "/GenericSearch.aspx", 500, 400, "Search " + schema.Name);
		}

		protected override Result InitialLoad()
		{
			var grid = GetControlValue("gdSearch") as GridState;
			return grid == null ? Result.Success : grid.AddData((DataTable)GetStateValue(RowsState));
		}

		public Result Select()
		{
			var grid = GetControlValue("gdSearch") as GridState;
			return grid == null || grid.SelectedKey == null ? OpenMessageBox("Select a row first.") : CloseModalView(true, grid);
		}
	}
}
