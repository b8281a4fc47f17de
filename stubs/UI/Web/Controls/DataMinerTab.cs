// Stand-in for the portal's data miner (a reporting host, not rebuilt): its one tab, put on a pane of a detail view,
// shows the stored values of the record the applet keeps under the component's id ("Contact", "Identity").
using System.Data;
using System.Text;
using System.Web;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.UI.Web.Controls
{
	public class DataMinerTab
	{
		/// <summary>The data-miner tabs there are for the component: the stand-in's one.</summary>
		public Result CountDataMinerTab(string component, string parentMoniker, VisualApplet owner, ref int count)
		{
			count = 1;
			return Result.Success;
		}

		/// <summary>Puts the tab, with the record's stored values, on the pane tabPaneId of the owner's view.</summary>
		public Result CreateDataMinerTab(string tabPaneId, string component, string parentMoniker, Page page, VisualApplet owner)
		{
			var record = owner.Record.CompList.GetByID(component) as Component;
			if (record == null)
				return new Result(owner, 0, ResultSeverity.Error, "No " + component + " to show.");
			DataTable rows = Component.Select(record.GetTheSchemaTable(), KeyOf(record), CDBProvider.Default);
			var html = new StringBuilder("<table class=\"dataminer\"><caption>Stored values</caption>");
			foreach (DataColumn column in rows.Columns)
				html.Append("<tr><th>" + HttpUtility.HtmlEncode(column.ColumnName) + "</th><td>"
					+ HttpUtility.HtmlEncode(rows.Rows.Count == 0 ? "" : Converter.CastToString(rows.Rows[0][column])) + "</td></tr>");
			owner.Record.ControlValues[tabPaneId] = html.Append("</table>").ToString();
			return Result.Success;
		}

		private static DBOperativeCollection KeyOf(Component record)
		{
			SchemaTable schema = record.GetTheSchemaTable();
			var where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID(schema.Name, schema.Name + "." + schema.Key.CommonId, record.PrimaryKey));
			return where;
		}
	}
}
