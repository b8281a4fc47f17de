// Stand-in for the portal framework (Welririx.UI.Web.Controls): the radio button. It is a check box whose
// group (GroupName, within its naming container) posts the id of the one button chosen.
using System.Collections.Specialized;
using System.Web.UI;

namespace Welririx.UI.Web.Controls
{
	/// <summary>One choice of a group: choosing it clears the others; like a check box it fires RuleId when chosen
	/// and UncheckRuleId when cleared.</summary>
	public class RadioButton : CheckBox, IPortalControl
	{
		public string GroupName { get; set; }

		/// <summary>The posted name of the group.</summary>
		private string GroupUniqueName
		{
			get { return string.IsNullOrEmpty(GroupName) ? UniqueID : UniqueID.Substring(0, UniqueID.Length - ID.Length) + GroupName; }
		}

		PostedRule IPortalControl.LoadPosted(NameValueCollection form, AppletRecord record)
		{
			if (form[UniqueID + "$shown"] == null)
				return null;
			bool before = Checked, now = form[GroupUniqueName] == ID;
			record.ControlValues[ClientID] = now;
			string rule = now ? RuleId : UncheckRuleId;
			return before != now && !string.IsNullOrEmpty(rule) ? new PostedRule(rule, ClientID, false) : null;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (!Portal.Shown(this))
				return;
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "radio");
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.AddAttribute(HtmlTextWriterAttribute.Name, GroupUniqueName);
			writer.AddAttribute(HtmlTextWriterAttribute.Value, ID);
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
}
