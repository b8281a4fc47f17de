// Stand-in for the portal framework (Welririx.UI.Web.Controls): the rows a search grid offers below its results: a
// "new item" row (NewItemValue, firing NewItemRuleId) and a "merge" row (MergeSetValue, firing MergeSetRuleId with the
// selected row's cells as text). Their texts are kept in the GridState.
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	public partial class GridState
	{
		/// <summary>The text of the "new item" row; none when empty.</summary>
		public string AddItemValue { get; set; }

		/// <summary>The text of the "merge" row; none when empty.</summary>
		public string MergeSetValue { get; set; }

		public void SelectRowByKey(int key, bool select)
		{
			SelectedKey = select ? key.ToString() : null;
		}
	}

	public partial class Grid
	{
		/// <summary>New rows are typed into the grid (an editable grid does so anyway).</summary>
		public bool CanAdd { get; set; }

		private string newItemText;

		/// <summary>The text of the "new item" row (given in markup, or set in code for this view).</summary>
		public string NewItemValue
		{
			get { return State == null || State.AddItemValue == null ? newItemText : State.AddItemValue; }
			set { if (State != null) State.AddItemValue = value; else newItemText = value; }
		}

		public string MergeSetValue
		{
			get { return State == null ? null : State.MergeSetValue; }
			set { if (State != null) State.MergeSetValue = value; }
		}

		/// <summary>The rule the merge row fires, with the selected row's cells as text.</summary>
		public string MergeSetRuleId { get; set; }

		public Result AddData(DataTable table)
		{
			return State == null ? Result.Success : State.AddData(table);
		}

		/// <summary>The rule a pressed "new item" or "merge" row asks for; null when neither was pressed (or the merge row
		/// has no selected row to merge into).</summary>
		private PostedRule SearchRowRule(NameValueCollection form, GridState state)
		{
			if (!Editable && !string.IsNullOrEmpty(NewItemRuleId) && form["__source"] == UniqueID + "$newitem")
				return new PostedRule(NewItemRuleId, ClientID, true);
			GridState.GridRow row = state.SelectedRows.FirstOrDefault();
			if (!string.IsNullOrEmpty(MergeSetRuleId) && form["__source"] == UniqueID + "$merge" && row != null)
				return new PostedRule(MergeSetRuleId, ClientID, true, row.Values.Select(v => (object)Converter.CastToString(v)).ToArray());
			return null;
		}

		private void RenderSearchRows(HtmlTextWriter writer, GridState state)
		{
			if (!Editable && !string.IsNullOrEmpty(NewItemRuleId) && !string.IsNullOrEmpty(NewItemValue))
				writer.Write("<button type=\"submit\" name=\"__source\" value=\"" + UniqueID + "$newitem\">" + HttpUtility.HtmlEncode(NewItemValue) + "</button> ");
			if (!string.IsNullOrEmpty(MergeSetRuleId) && !string.IsNullOrEmpty(state.MergeSetValue))
				writer.Write("<button type=\"submit\" name=\"__source\" value=\"" + UniqueID + "$merge\">" + HttpUtility.HtmlEncode(state.MergeSetValue) + "</button> ");
		}
	}
}
