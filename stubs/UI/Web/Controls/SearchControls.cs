// Stand-in for the portal framework (Welririx.UI.Web.Controls): the controls of search views: the layout that names
// what a view searches, a tree of the found records whose chosen node is its TreeSelectionState, and a menu command
// that fires its rule for the chosen node (or grid row) of another control.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
	/// <summary>The layout of a search view: ResultsID is the grid or tree that shows the results, CollectionClassName
	/// the collection component searched. It shows nothing itself.</summary>
	public class SearchGridLayout : Control
	{
		public string ResultsID { get; set; }

		public string CollectionClassName { get; set; }
	}

	/// <summary>The node of a tree that was last chosen.</summary>
	public class TreeSelectionState
	{
		/// <summary>The key of the chosen node; null when none is.</summary>
		public string ActionNodeId { get; internal set; }
	}

	/// <summary>A list of the records of the collection kept in the applet's CompList under CollectionID, one node
	/// each, labelled by TextFormat ("{LastName}, {FirstName}"). Choosing a node makes it the ActionNodeId and fires
	/// RuleId.</summary>
	public class Tree : WebControl, IPortalControl
	{
		public Tree() : base(HtmlTextWriterTag.Ul) { }

		public string CollectionID { get; set; }

		public string TextFormat { get; set; }

		public string RuleId { get; set; }

		private TreeSelectionState State
		{
			get
			{
				AppletRecord record = Portal.Record(this);
				if (record == null) return null;
				var state = record.ControlValues[ClientID] as TreeSelectionState;
				if (state == null)
					record.ControlValues[ClientID] = state = new TreeSelectionState();
				return state;
			}
		}

		PostedRule IPortalControl.LoadPosted(NameValueCollection form, AppletRecord record)
		{
			string source = form["__source"] ?? "";
			if (!source.StartsWith(UniqueID + "$"))
				return null;
			State.ActionNodeId = source.Substring(UniqueID.Length + 1);
			return string.IsNullOrEmpty(RuleId) ? null : new PostedRule(RuleId, ClientID, true);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			AppletRecord record = Portal.Record(this);
			var items = record == null || CollectionID == null ? null : record.CompList.GetByID(CollectionID) as IEnumerable;
			if (!Portal.Shown(this) || State == null)
				return;
			writer.Write("<ul class=\"tree\" id=\"" + ClientID + "\">");
			foreach (object item in items ?? new object[0])
			{
				string key = Converter.CastToString(item is IComponent ? ((IComponent)item).PrimaryKey : null);
				string text = Regex.Replace(TextFormat ?? "{PrimaryKey}", @"\{(\w+(?:\.\w+)*)\}", m => Converter.CastToString(GridState.ValueAt(item, m.Groups[1].Value)));
				writer.Write("<li" + (key == State.ActionNodeId ? " class=\"chosen\"" : "") + "><button type=\"submit\" name=\"__source\" value=\""
					+ HttpUtility.HtmlAttributeEncode(UniqueID + "$" + key) + "\">" + HttpUtility.HtmlEncode(text) + "</button></li>");
			}
			writer.Write("</ul>");
		}
	}

	/// <summary>A command of the menu of another control (TargetID: a tree or a grid): it fires RuleId with the key
	/// of the target's chosen node or selected row; with none chosen it asks for one.</summary>
	public class MenuCommand : WebControl, IPortalControl
	{
		public MenuCommand() : base(HtmlTextWriterTag.Button) { }

		public string Text { get; set; }

		public string RuleId { get; set; }

		public string TargetID { get; set; }

		PostedRule IPortalControl.LoadPosted(NameValueCollection form, AppletRecord record)
		{
			if (form["__source"] != UniqueID || string.IsNullOrEmpty(RuleId))
				return null;
			Control target = NamingContainer.FindControl(TargetID ?? "");
			object state = target == null ? null : record.ControlValues[target.ClientID];
			string key = state is TreeSelectionState ? ((TreeSelectionState)state).ActionNodeId
				: state is GridState ? Converter.CastToString(((GridState)state).SelectedKey) : null;
			if (string.IsNullOrEmpty(key))
			{
				record.Messages.Add("Choose an item for " + (Text ?? ID) + " first.");
				return null;
			}
			return new PostedRule(RuleId, ClientID, true, key);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (!Portal.Shown(this))
				return;
			writer.Write("<button type=\"submit\" id=\"" + ClientID + "\" name=\"__source\" value=\"" + UniqueID + "\""
				+ (Portal.Enabled(this) ? "" : " disabled=\"disabled\"") + ">" + HttpUtility.HtmlEncode(Text ?? ID) + "</button>");
		}
	}
}
