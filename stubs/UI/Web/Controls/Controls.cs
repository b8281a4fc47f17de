// Stand-in for the portal framework (Welririx.UI.Web.Controls): server controls that render plain HTML form
// fields. Their values live in the applet's record by control id, so the applet reads and sets them whether or not
// the control is on this request's page; attributes set by commands (MaskFormat, Visible, enabled, MaxLength) show.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	/// <summary>How a control finds its applet's values and attributes.</summary>
	internal static class Portal
	{
		public static AppletRecord Record(Control control)
		{
			var page = control.Page as Page;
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

		public static bool Enabled(WebControl control)
		{
			return control.Enabled && Flag(control, "enabled", true);
		}
	}

	public class EditBox : WebControl, IPortalControl
	{
		public EditBox() : base(HtmlTextWriterTag.Input) { }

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
			return null;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (!Portal.Shown(this))
				return;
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
		}
	}

	/// <summary>A check box; ticking it fires RuleId, clearing it fires UncheckRuleId.</summary>
	public class CheckBox : WebControl, IPortalControl
	{
		public CheckBox() : base(HtmlTextWriterTag.Input) { }

		public bool Checked
		{
			get { object value = Portal.Value(this); return value is bool ? (bool)value : ViewState["Checked"] is bool && (bool)ViewState["Checked"]; }
			set { if (!Portal.SetValue(this, value)) ViewState["Checked"] = value; }
		}

		public string RuleId { get; set; }

		public string UncheckRuleId { get; set; }

		PostedRule IPortalControl.LoadPosted(NameValueCollection form, AppletRecord record)
		{
			if (form[UniqueID + "$shown"] == null)
				return null;
			bool before = Checked, now = form[UniqueID] != null;
			record.ControlValues[ClientID] = now;
			string rule = now ? RuleId : UncheckRuleId;
			return before != now && !string.IsNullOrEmpty(rule) ? new PostedRule(rule, ClientID, false) : null;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (!Portal.Shown(this))
				return;
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox");
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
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
	public class Button : WebControl, IPortalControl
	{
		public Button() : base(HtmlTextWriterTag.Button) { }

		public string Text { get; set; }

		public string RuleId { get; set; }

		PostedRule IPortalControl.LoadPosted(NameValueCollection form, AppletRecord record)
		{
			return form["__source"] == UniqueID && !string.IsNullOrEmpty(RuleId) ? new PostedRule(RuleId, ClientID, true) : null;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (!Portal.Shown(this))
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

	public class Label : WebControl
	{
		public Label() : base(HtmlTextWriterTag.Span) { }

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
			writer.RenderBeginTag(HtmlTextWriterTag.Span);
			writer.WriteEncodedText(Text);
			writer.RenderEndTag();
		}
	}

	/// <summary>A titled frame around other controls.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class GroupBox : WebControl
	{
		public GroupBox() : base(HtmlTextWriterTag.Fieldset) { }

		public string Title { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			if (!Portal.Shown(this))
				return;
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.RenderBeginTag(HtmlTextWriterTag.Fieldset);
			if (!string.IsNullOrEmpty(Title))
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Legend);
				writer.WriteEncodedText(Title);
				writer.RenderEndTag();
			}
			RenderChildren(writer);
			writer.RenderEndTag();
		}
	}
}
