// Stand-in for the portal framework (Welririx.UI.Web.Controls): server controls that render plain HTML form
// fields. Their values live in the applet's record by control id, so the applet reads and sets them whether or not
// the control is on this request's page; attributes set by commands (MaskFormat, Visible, enabled, MaxLength) show.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	/// <summary>How a control finds its applet's values and attributes.</summary>
	internal static class Portal
	{
		/// <summary>The record of the applet whose view holds the control: the applet contained in the nearest
		/// container above it, or the page's; none while the control is not yet on the page (a view being built).</summary>
		public static AppletRecord Record(Control control)
		{
			Control parent;
			for (parent = control.Parent; parent != null && !(parent is System.Web.UI.Page); parent = parent.Parent)
			{
				var container = parent as UserControlContainer;
				if (container != null && container.Contained != null)
					return container.Contained.Record;
			}
			var page = parent as Page;
			return page == null || page.Applet == null ? null : page.Applet.Record;
		}

		public static object Value(Control control)
		{
			AppletRecord record = Record(control);
			return record == null ? null : record.ControlValues[control.ClientID];
		}

		/// <summary>Stores the value in the applet's record; false when the control is on no applet's page.</summary>
		public static bool SetValue(Control control, object value)
		{
			AppletRecord record = Record(control);
			if (record != null)
				record.ControlValues[control.ClientID] = value;
			return record != null;
		}

		public static object Attribute(Control control, string name)
		{
			AppletRecord record = Record(control);
			Hashtable table;
			if (record == null) return null;
			if (record.Attributes.TryGetValue(control.ClientID, out table) && table.ContainsKey(name)) return table[name];
			if (control.ID != null && record.Attributes.TryGetValue(control.ID, out table) && table.ContainsKey(name)) return table[name];
			return null;
		}

		/// <summary>A bool attribute, given as a bool or as "true"/"false".</summary>
		public static bool Flag(Control control, string name, bool otherwise)
		{
			object value = Attribute(control, name);
			bool flag;
			return value is bool ? (bool)value : value != null && bool.TryParse(value.ToString(), out flag) ? flag : otherwise;
		}

		public static bool Shown(WebControl control)
		{
			return control.Visible && Flag(control, "Visible", true);
		}

		/// <summary>Shown on this request's page, as the portal acts only on what it rendered: the control and every
		/// control above it are shown (not hidden in markup or code, no tab above it closed) and still on the page.</summary>
		public static bool ShownOnPage(Control control)
		{
			for (Control shown = control; shown != null; shown = shown.Parent)
			{
				if (shown is System.Web.UI.Page)
					return true;
				var tab = shown as TabPane;
				if (!shown.Visible || !Flag(shown, "Visible", true) || (tab != null && shown != control && !tab.Open))
					return false;
			}
			return false;
		}

		public static bool Enabled(WebControl control)
		{
			return control.Enabled && Flag(control, "enabled", true);
		}

		/// <summary>Replaces the container's content with the view the record names under key.</summary>
		public static bool LoadView(Control container, AppletRecord record, string key)
		{
			string url;
			if (key == null || !record.Hosted.TryGetValue(key, out url))
				return false;
			Control view = container.Page.LoadControl(url);
			view.ID = container.ID + "_view";
			ClearView(container);
			container.Controls.Add(view);
			return true;
		}

		/// <summary>Takes the view out of the container: what the data miner put on the view's panes goes with it.</summary>
		public static void ClearView(Control container)
		{
			foreach (TabPane tab in Page.PortalControls(container).OfType<TabPane>())
				if (Record(tab) != null)
					Record(tab).ControlValues.Remove(tab.ClientID);
			container.Controls.Clear();
		}

		/// <summary>Enables or disables a control for as long as its applet's view lives (not only this request).</summary>
		public static bool SetEnabled(Control control, bool enabled)
		{
			AppletRecord record = Record(control);
			if (record != null)
				record.AttributesOf(control.ClientID)["enabled"] = enabled;
			return record == null;
		}
	}

	/// <summary>A control whose value is a component's property: Bind is "CompListId.Property[.Property]".</summary>
	internal interface IBoundControl
	{
		string Bind { get; }
	}

	public partial class EditBox : WebControl, IPortalControl, IBoundControl
	{
		public EditBox() : base(HtmlTextWriterTag.Input) { }

		public string Bind { get; set; }

		/// <summary>The applet a link beside the box opens (not shown by the stand-in).</summary>
		public string InfoViewer { get; set; }

		public bool HasPopupButton { get; set; }

		/// <summary>The rule the popup button beside the box fires.</summary>
		public string PopupRuleId { get; set; }

		public override bool Enabled
		{
			get { return base.Enabled && Portal.Flag(this, "enabled", true); }
			set { if (Portal.SetEnabled(this, value)) base.Enabled = value; }
		}

		public string Text
		{
			get { object value = Portal.Value(this); return value != null ? Converter.CastToString(value) : (string)ViewState["Text"] ?? ""; }
			set { if (!Portal.SetValue(this, value)) ViewState["Text"] = value; }
		}

		/// <summary>The input mask, shown as the box's placeholder.</summary>
		public string MaskFormat { get; set; }

		public bool Required { get; set; }

		PostedRule IPortalControl.LoadPosted(NameValueCollection form, AppletRecord record)
		{
			if (form[UniqueID] != null)
				record.ControlValues[ClientID] = form[UniqueID];
			if (form["__source"] == UniqueID + "$unlock" && !Portal.Enabled(this) && Portal.Flag(this, "DisabledCanEdit", false))
				record.AttributesOf(ClientID)["enabled"] = true;
			return form["__source"] == UniqueID + "$popup" && HasPopupButton && PopupRuleId != null ? new PostedRule(PopupRuleId, ClientID, true) : null;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (!Portal.Shown(this))
				return;
			if (HasPopupButton && PopupRuleId != null && Enabled)
				writer.Write("<button type=\"submit\" name=\"__source\" value=\"" + UniqueID + "$popup\">...</button>");
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
			string mask = Converter.CastToString(Portal.Attribute(this, "MaskFormat") ?? MaskFormat);
			if (mask.Length > 0)
			{
				writer.AddAttribute("placeholder", mask);
				writer.AddAttribute("data-maskformat", mask);
			}
			object maxLength = Portal.Attribute(this, "MaxLength");
			if (maxLength != null)
				writer.AddAttribute(HtmlTextWriterAttribute.Maxlength, maxLength.ToString());
			if (!Portal.Enabled(this))
				writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
			// A disabled box marked DisabledCanEdit is unlocked on request.
			if (!Portal.Enabled(this) && Portal.Flag(this, "DisabledCanEdit", false))
				writer.Write("<button type=\"submit\" name=\"__source\" value=\"" + UniqueID + "$unlock\">Edit</button>");
		}
	}

	/// <summary>A check box; ticking it fires RuleId, clearing it fires UncheckRuleId.</summary>
	public partial class CheckBox : WebControl, IPortalControl, IBoundControl
	{
		public CheckBox() : base(HtmlTextWriterTag.Input) { }

		public string Bind { get; set; }

		public override bool Enabled
		{
			get { return base.Enabled && Portal.Flag(this, "enabled", true); }
			set { if (Portal.SetEnabled(this, value)) base.Enabled = value; }
		}

		public bool Checked
		{
			get { object value = Portal.Value(this); return value is bool ? (bool)value : ViewState["Checked"] is bool && (bool)ViewState["Checked"]; }
			set { if (!Portal.SetValue(this, value)) ViewState["Checked"] = value; }
		}

		public string RuleId { get; set; }

		public string UncheckRuleId { get; set; }

		/// <summary>The input's type, its posted name, and the value it posts when ticked (null: "on").</summary>
		protected virtual string InputType { get { return "checkbox"; } }

		protected virtual string PostedName { get { return UniqueID; } }

		protected virtual string PostedValue { get { return null; } }

		PostedRule IPortalControl.LoadPosted(NameValueCollection form, AppletRecord record)
		{
			if (form[UniqueID + "$shown"] == null)
				return null;
			bool before = Checked, now = form[PostedName] != null && (PostedValue == null || form[PostedName] == PostedValue);
			record.ControlValues[ClientID] = now;
			string rule = now ? RuleId : UncheckRuleId;
			return before != now && !string.IsNullOrEmpty(rule) ? new PostedRule(rule, ClientID, false) : null;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (!Portal.Shown(this))
				return;
			writer.AddAttribute(HtmlTextWriterAttribute.Type, InputType);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.AddAttribute(HtmlTextWriterAttribute.Name, PostedName);
			if (PostedValue != null)
				writer.AddAttribute(HtmlTextWriterAttribute.Value, PostedValue);
			if (Checked)
				writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
			if (!string.IsNullOrEmpty(RuleId) || !string.IsNullOrEmpty(UncheckRuleId))
				writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "this.form.submit()");
			bool enabled = Portal.Enabled(this);
			if (!enabled)
				writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
			if (enabled)
				writer.Write("<input type=\"hidden\" name=\"" + UniqueID + "$shown\" value=\"1\" />");
		}
	}

	/// <summary>A submit button that fires the applet rule RuleId.</summary>
	public partial class Button : WebControl, IPortalControl
	{
		public Button() : base(HtmlTextWriterTag.Button) { }

		public string Text { get; set; }

		public string RuleId { get; set; }

		/// <summary>Passed to the rule as its argument.</summary>
		public string Argument { get; set; }

		/// <summary>Shown only once the view's edit button has unlocked it.</summary>
		public bool EditModeOnly { get; set; }

		PostedRule IPortalControl.LoadPosted(NameValueCollection form, AppletRecord record)
		{
			if (form["__source"] != UniqueID || string.IsNullOrEmpty(RuleId) || (EditModeOnly && !record.EditMode))
				return null;
			return Argument == null ? new PostedRule(RuleId, ClientID, true) : new PostedRule(RuleId, ClientID, true, Argument);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			AppletRecord record = Portal.Record(this);
			if (!Portal.Shown(this) || (EditModeOnly && (record == null || !record.EditMode)))
				return;
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "submit");
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.AddAttribute(HtmlTextWriterAttribute.Name, "__source");
			writer.AddAttribute(HtmlTextWriterAttribute.Value, UniqueID);
			if (!Portal.Enabled(this))
				writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
			writer.RenderBeginTag(HtmlTextWriterTag.Button);
			writer.WriteEncodedText(Text ?? ID);
			writer.RenderEndTag();
		}
	}

	/// <summary>A text; with a RuleId it is a link that fires the rule.</summary>
	public partial class Label : WebControl, IPortalControl
	{
		public Label() : base(HtmlTextWriterTag.Span) { }

		public string RuleId { get; set; }

		PostedRule IPortalControl.LoadPosted(NameValueCollection form, AppletRecord record)
		{
			return form["__source"] == UniqueID && !string.IsNullOrEmpty(RuleId) ? new PostedRule(RuleId, ClientID, true) : null;
		}

		public string Text
		{
			get { object value = Portal.Value(this); return value != null ? Converter.CastToString(value) : (string)ViewState["Text"] ?? ""; }
			set { if (!Portal.SetValue(this, value)) ViewState["Text"] = value; }
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (!Portal.Shown(this))
				return;
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			if (!string.IsNullOrEmpty(RuleId))
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Type, "submit");
				writer.AddAttribute(HtmlTextWriterAttribute.Name, "__source");
				writer.AddAttribute(HtmlTextWriterAttribute.Value, UniqueID);
			}
			writer.RenderBeginTag(string.IsNullOrEmpty(RuleId) ? HtmlTextWriterTag.Span : HtmlTextWriterTag.Button);
			writer.WriteEncodedText(Text);
			writer.RenderEndTag();
		}
	}

	/// <summary>A titled frame around other controls.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public partial class GroupBox : WebControl
	{
		public GroupBox() : base(HtmlTextWriterTag.Fieldset) { HasHeader = true; }

		public string Title { get; set; }

		/// <summary>Layout flags of the frame; the stand-in draws plain frames. Without a header no title shows.</summary>
		public bool CanMinimize { get; set; }

		public bool FollowsBottomEdge { get; set; }

		public bool FollowsRightEdge { get; set; }

		public bool HasHeader { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			if (!Portal.Shown(this))
				return;
			string title = Converter.CastToString(Portal.Attribute(this, "Title") ?? Title);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.RenderBeginTag(HtmlTextWriterTag.Fieldset);
			if (title.Length > 0 && HasHeader)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Legend);
				writer.WriteEncodedText(title);
				writer.RenderEndTag();
			}
			RenderChildren(writer);
			writer.RenderEndTag();
		}
	}

	/// <summary>A drop-down list; its items are DropDownItem children or added to Items.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class DropDownBox : WebControl, IPortalControl, IBoundControl
	{
		private readonly List<DropDownItem> items = new List<DropDownItem>();

		public DropDownBox() : base(HtmlTextWriterTag.Select) { }

		public string Bind { get; set; }

		public IList<DropDownItem> Items { get { return items; } }

		public override bool Enabled
		{
			get { return base.Enabled && Portal.Flag(this, "enabled", true); }
			set { if (Portal.SetEnabled(this, value)) base.Enabled = value; }
		}

		/// <summary>Takes a posted value only when it is one of the choices shown.</summary>
		PostedRule IPortalControl.LoadPosted(NameValueCollection form, AppletRecord record)
		{
			if (form[UniqueID] != null && Options(record).Any(o => string.Equals(o.Value, form[UniqueID], StringComparison.OrdinalIgnoreCase)))
				record.ControlValues[ClientID] = form[UniqueID];
			return null;
		}

		/// <summary>The choices: the items of the markup and those added in code (kept with the view); a bound drop-down
		/// with neither offers a blank and the stored values of the bound field, from its component's table.</summary>
		private List<DropDownItem> Options(AppletRecord record)
		{
			var kept = items.Count > 0 ? items : Portal.Attribute(this, "Items") as List<DropDownItem> ?? items;
			List<DropDownItem> options = Controls.OfType<DropDownItem>().Concat(kept).ToList();
			Tuple<object, System.Reflection.PropertyInfo> field = options.Count > 0 || record == null ? null : Binding.Resolve(record, Bind);
			var lookup = field == null ? null : field.Item1 as Core.Business.Component;
			Core.Data.SchemaColumn column = lookup == null ? null : lookup.GetTheSchemaTable().Columns.GetByCommonId(field.Item2.Name);
			if (column != null)
			{
				options.Add(new DropDownItem("", ""));
				foreach (System.Data.DataRow row in Core.Business.Component.Select(lookup.GetTheSchemaTable(), new Core.Data.DBOperativeCollection(), Core.Data.CDBProvider.Default).Rows)
					options.Add(new DropDownItem(Converter.CastToString(row[column.Name]), Converter.CastToString(row[column.Name])));
			}
			return options;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (!Portal.Shown(this))
				return;
			string value = Converter.CastToString(Portal.Value(this));
			// Items added in code stay with the view, as the framework's view state keeps them.
			AppletRecord record = Portal.Record(this);
			if (record != null && items.Count > 0)
				record.AttributesOf(ClientID)["Items"] = items.ToList();
			writer.Write("<select id=\"" + ClientID + "\" name=\"" + UniqueID + "\"" + (Enabled ? "" : " disabled=\"disabled\"") + ">");
			foreach (DropDownItem item in Options(record))
				writer.Write("<option value=\"" + HttpUtility.HtmlAttributeEncode(item.Value) + "\"" + (string.Equals(item.Value, value, StringComparison.OrdinalIgnoreCase) ? " selected=\"selected\"" : "") + ">"
					+ HttpUtility.HtmlEncode(item.Text) + "</option>");
			writer.Write("</select>");
		}
	}

	public class DropDownItem : Control
	{
		public DropDownItem() { }

		public DropDownItem(string text, string value)
		{
			Text = text;
			Value = value;
		}

		public string Text { get; set; }

		public string Value { get; set; }
	}

	/// <summary>A frame that shows its children (shown: the Visible attribute).</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class Container : WebControl
	{
		public Container() : base(HtmlTextWriterTag.Div) { }

		protected override void Render(HtmlTextWriter writer)
		{
			if (!Portal.Shown(this))
				return;
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			RenderChildren(writer);
			writer.RenderEndTag();
		}
	}

	/// <summary>A bar of buttons (its internal buttons are Button children).</summary>
	public class NavigationBar : Container { }

	public class GroupArea : Container { }

	/// <summary>The frame of a sub-process's steps (a field of a view only; nothing fills it here).</summary>
	public class SubProcessBox : Container { }

	public class TextTemplate : Container { }

	/// <summary>A control that shows another view (an .ascx) named in its applet's record.</summary>
	internal interface IViewHost
	{
		/// <summary>Loads the view the record names for this container; true when it did.</summary>
		bool LoadView(AppletRecord record);
	}

	/// <summary>Shows the view that SwapView names for it.</summary>
	public class UserControlContainer : WebControl, IViewHost
	{
		public UserControlContainer() : base(HtmlTextWriterTag.Div) { }

		public bool Required { get; set; }

		public bool DisabledCanEdit { get; set; }

		public string Bind { get; set; }

		/// <summary>The applet the container shows, by moniker.</summary>
		public string Moniker { get; set; }

		/// <summary>The applet the container shows (Moniker), once the page has it.</summary>
		internal VisualApplet Contained { get; set; }

		bool IViewHost.LoadView(AppletRecord record)
		{
			var page = Page as Page;
			if (!string.IsNullOrEmpty(Moniker) && page != null && record != null)
				return page.Contain(this, record);
			return Portal.LoadView(this, record, ID) || Portal.LoadView(this, record, ClientID);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			RenderChildren(writer);
			writer.RenderEndTag();
		}
	}

	/// <summary>One tab: its heading is a button that fires RuleId (the tab's id as the argument); the tab shows the
	/// view FillTab names for it while it is the open tab.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class TabPane : WebControl, IPortalControl, IViewHost
	{
		public TabPane() : base(HtmlTextWriterTag.Div) { }

		public string Text { get; set; }

		public string RuleId { get; set; }

		/// <summary>The tab that opens with the view.</summary>
		public bool Selected { get; set; }

		/// <summary>A key the tab's content reads.</summary>
		public object ReferenceValue { get; set; }

		/// <summary>Shows its content: the open tab of its set, or a pane without a rule (no tab of a set).</summary>
		internal bool Open
		{
			get
			{
				AppletRecord record = Portal.Record(this);
				return string.IsNullOrEmpty(RuleId) || (record != null && record.ActiveTab == ID);
			}
		}

		bool IViewHost.LoadView(AppletRecord record)
		{
			return record.ActiveTab == ID && Portal.LoadView(this, record, ID);
		}

		PostedRule IPortalControl.LoadPosted(NameValueCollection form, AppletRecord record)
		{
			return form["__source"] == UniqueID && !string.IsNullOrEmpty(RuleId) ? new PostedRule(RuleId, ClientID, true, ID) : null;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// A pane without a rule shows its content, and the data-miner tabs put in it.
			bool open = Open;
			writer.Write("<div class=\"tab\" id=\"" + ClientID + "\">");
			if (!string.IsNullOrEmpty(RuleId))
				writer.Write("<button type=\"submit\" name=\"__source\" value=\"" + UniqueID + "\"" + (open ? " class=\"open\"" : "") + ">"
					+ HttpUtility.HtmlEncode(Text ?? ID) + "</button>");
			if (open)
			{
				RenderChildren(writer);
				writer.Write(Portal.Value(this) as string);
			}
			writer.Write("</div>");
		}
	}
}
