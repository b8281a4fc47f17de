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
}
