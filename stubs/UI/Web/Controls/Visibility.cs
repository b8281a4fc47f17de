// Stand-in for the portal framework (Welririx.UI.Web.Controls): a control shown or hidden in code stays so for as
// long as its applet's view lives, as the portal's view state keeps it: the choice is kept with the applet's record
// (the attribute "Visible", which SetControlAttribute sets too). The markup's Visible holds until code changes it.
using System.Web.UI;

namespace Welririx.UI.Web.Controls
{
	internal static class Visibility
	{
		/// <summary>Shown: as the record says when code chose, else as the markup says.</summary>
		public static bool Get(Control control, bool markup)
		{
			object chosen = Portal.Attribute(control, "Visible");
			if (chosen == null)
				return markup;
			return Portal.Flag(control, "Visible", true) && (control.Parent == null || control.Parent.Visible);
		}

		/// <summary>Keeps the choice in the record; false when the control is on no applet's page yet.</summary>
		public static bool Set(Control control, bool visible)
		{
			AppletRecord record = Portal.Record(control);
			if (record != null)
				record.AttributesOf(control.ClientID)["Visible"] = visible;
			return record != null;
		}
	}

	public partial class EditBox
	{
		public override bool Visible { get { return Visibility.Get(this, base.Visible); } set { if (!Visibility.Set(this, value)) base.Visible = value; } }
	}

	public partial class CheckBox
	{
		public override bool Visible { get { return Visibility.Get(this, base.Visible); } set { if (!Visibility.Set(this, value)) base.Visible = value; } }
	}

	public partial class Button
	{
		public override bool Visible { get { return Visibility.Get(this, base.Visible); } set { if (!Visibility.Set(this, value)) base.Visible = value; } }
	}

	public partial class Label
	{
		public override bool Visible { get { return Visibility.Get(this, base.Visible); } set { if (!Visibility.Set(this, value)) base.Visible = value; } }
	}

	public partial class GroupBox
	{
		public override bool Visible { get { return Visibility.Get(this, base.Visible); } set { if (!Visibility.Set(this, value)) base.Visible = value; } }
	}
}
