// Stand-in for the portal framework (Welririx.UI.Web.Controls): the radio button. It is a check box whose
// group (GroupName, within its naming container) posts the id of the one button chosen.

namespace Welririx.UI.Web.Controls
{
	/// <summary>One choice of a group: choosing it clears the others; like a check box it fires RuleId when chosen
	/// and UncheckRuleId when cleared.</summary>
	public class RadioButton : CheckBox
	{
		public string GroupName { get; set; }

		/// <summary>The posted name of the group.</summary>
		private string GroupUniqueName
		{
			get { return string.IsNullOrEmpty(GroupName) ? UniqueID : UniqueID.Substring(0, UniqueID.Length - ID.Length) + GroupName; }
		}

		protected override string InputType { get { return "radio"; } }

		protected override string PostedName { get { return GroupUniqueName; } }

		protected override string PostedValue { get { return ID; } }
	}
}
