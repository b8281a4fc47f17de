// Stand-in for the portal framework (Welririx.UI.Web.Events): the callback delegate and the commands an applet
// queues for the page (the stand-in applies them to the controls it renders).
using System;
using Welririx.Core;

namespace Welririx.UI.Web.Events
{
	/// <summary>A callback: a closed child's values, or the name of the message-box button pressed.</summary>
	public delegate Result EventDelegate(params object[] args);

	/// <summary>Sets an attribute of a control: MaskFormat, MaxLength, Visible, enabled, Required.</summary>
	public class CmdSetControlAttribute
	{
		public CmdSetControlAttribute(string controlId, string attribute, object value)
		{
			ControlId = controlId;
			Attribute = attribute;
			Value = value;
		}

		internal string ControlId { get; private set; }

		internal string Attribute { get; private set; }

		internal object Value { get; private set; }
	}

	/// <summary>Sets the value a control shows (a label's text).</summary>
	public class CmdSetControlValue
	{
		public CmdSetControlValue(string controlId, string value)
		{
			ControlId = controlId;
			Value = value;
		}

		internal string ControlId { get; private set; }

		internal string Value { get; private set; }
	}

	/// <summary>Retitles a group box.</summary>
	public class CmdSetGroupTitle : CmdSetControlAttribute
	{
		public CmdSetGroupTitle(string groupBoxId, string title) : base(groupBoxId, "Title", title) { }
	}

	/// <summary>Shows a validation message at a control (here: with the view's messages).</summary>
	public class CmdSetValidationMsg
	{
		public CmdSetValidationMsg(string controlId, string message)
		{
			Message = message;
		}

		internal string Message { get; private set; }
	}

	/// <summary>Disables a button of a navigation bar (the bar's id may be left out).</summary>
	public class CmdSetInternalButtonDisabled : CmdSetControlAttribute
	{
		public CmdSetInternalButtonDisabled(string buttonId, bool disabled) : base(buttonId, "enabled", !disabled) { }

		public CmdSetInternalButtonDisabled(string navigationBarId, string buttonId, bool disabled) : this(buttonId, disabled) { }
	}

	/// <summary>Shows or hides a button of a navigation bar.</summary>
	public class CmdSetInternalButtonVisible : CmdSetControlAttribute
	{
		public CmdSetInternalButtonVisible(string navigationBarId, string buttonId, bool visible) : base(buttonId, "Visible", visible) { }
	}

	/// <summary>Tells the view that the record was saved (the stand-in shows nothing for it).</summary>
	public class CmdUpdateRecordSuccess
	{
	}

	public class CmdShowMessageBox
	{
		public enum MessageBoxType
		{
			OK,
			Error
		}

		public enum MessageBoxButton
		{
			YesNo,
			Yes,
			No
		}
	}
}
