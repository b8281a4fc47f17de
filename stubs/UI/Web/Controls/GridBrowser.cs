// Stand-in for the portal framework (Welririx.UI.Web.Controls): what the browsers' grids declare: the application and
// the class of a grid's rows, its page size and counter, a column's format, alignment and width (the stand-in lays
// grids out plainly and shows every row), field expressions ("$isOwner (bool)(['Yes','No'])$": a flag shown as one
// of two texts), and zoom columns, whose cells are links that fire ZoomRuleId with the cell's value.
using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Web;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	public partial class GridColumn
	{
		/// <summary>The portal's display format of the values ("DateBirthday": a date); dates show as yyyy-MM-dd here.</summary>
		public string FormatExpression { get; set; }

		public string TextAlign { get; set; }

		public string Width { get; set; }

		/// <summary>The rule a cell of this column fires, with the cell's value as its argument.</summary>
		public string ZoomRuleId { get; set; }
	}

	public partial class GridState
	{
		/// <summary>The value of a field expression "$property (bool)(['text if true','text if false'])$" for the item.</summary>
		private static object Expression(object item, string expression)
		{
			Match match = Regex.Match(expression, @"^\$\s*([\w\.]+)\s*\(bool\)\s*\(\[\s*'([^']*)'\s*,\s*'([^']*)'\s*\]\)\s*\$$");
			if (!match.Success)
				return null;
			object value = ValueAt(item, match.Groups[1].Value);
			return value is bool ? ((bool)value ? match.Groups[2].Value : match.Groups[3].Value) : null;
		}
	}

	public partial class Grid
	{
		/// <summary>The portal application the grid belongs to.</summary>
		public string Application { get; set; }

		/// <summary>The class of the components the grid's rows show.</summary>
		public string CollectionClassName { get; set; }

		/// <summary>The rows the portal shows per page.</summary>
		public int RowCount { get; set; }

		/// <summary>The portal shows the number of rows under the grid.</summary>
		public bool ShowCounter { get; set; }

		/// <summary>The rule of the zoom cell that was pressed, with its value; null when none was.</summary>
		private PostedRule ZoomRule(NameValueCollection form, GridState state)
		{
			Match zoom = Regex.Match(form["__source"] ?? "", "^" + Regex.Escape(UniqueID) + @"\$zoom\$(\d+)\$(\d+)$");
			int row = zoom.Success ? int.Parse(zoom.Groups[1].Value) : -1, column = zoom.Success ? int.Parse(zoom.Groups[2].Value) : -1;
			if (row < 0 || row >= state.Rows.Count || column >= columns.Count || string.IsNullOrEmpty(columns[column].ZoomRuleId))
				return null;
			return new PostedRule(columns[column].ZoomRuleId, ClientID, true, Converter.CastToString(state.Rows[row].Values[column]));
		}

		/// <summary>A zoom column's cell: a link with the value; null for other columns.</summary>
		private string ZoomCell(GridState state, GridState.GridRow row, int column)
		{
			if (column >= columns.Count || string.IsNullOrEmpty(columns[column].ZoomRuleId))
				return null;
			return "<button type=\"submit\" class=\"zoom\" name=\"__source\" value=\"" + HttpUtility.HtmlAttributeEncode(UniqueID + "$zoom$" + state.Rows.IndexOf(row) + "$" + column)
				+ "\">" + HttpUtility.HtmlEncode(Converter.CastToString(row.Values[column])) + "</button>";
		}
	}
}
