// Stand-in for the portal framework (Welririx.UI.Web): applets contained in another applet's page. A host page
// holds a UserControlContainer naming the applet (Moniker); the portal creates the applet as a child of the page's
// applet, calls its InitViewEx with the container, and shows the applet's view inside the container. The view's
// controls keep their values in the contained applet's record, and the rules they fire run on it.
using System;
using System.Reflection;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public abstract class ContainedVisualApplet : VisualApplet
	{
		private const string DecoratorState = "ControlDecorator", PrimaryKeyState = "PrimaryKey";

		/// <summary>The prefix of the client ids of the view's controls in the host page.</summary>
		protected string ControlDecorator { get { return (string)GetStateValue(DecoratorState) ?? ""; } }

		/// <summary>The record the applet shows, as the host sees it: a key or a component.</summary>
		protected object PrimaryKey
		{
			get { return GetStateValue(PrimaryKeyState); }
			set { SaveStateValue(PrimaryKeyState, value); }
		}

		/// <summary>Shown in the container ucc of the host page.</summary>
		public virtual Result InitViewEx(object key, UserControlContainer ucc)
		{
			return InitViewEx(key, ucc.ClientID);
		}

		/// <summary>Shown in the container whose client id is id.</summary>
		public virtual Result InitViewEx(object key, string id)
		{
			SaveStateValue(DecoratorState, id + "_view_");
			if (PrimaryKey == null)
				PrimaryKey = key;
			return Result.Success;
		}

		/// <summary>What the host calls before it goes on (its Save): succeeds unless the applet says otherwise.</summary>
		public virtual Result OnValidate()
		{
			return Result.Success;
		}

		/// <summary>Runs the host's rule of that name (with no arguments).</summary>
		protected Result CallParentDelegate(string ruleName)
		{
			VisualApplet parent = Host.Instance(Record.ParentId);
			return parent == null ? Result.Success : Host.Fire(parent, ruleName, null);
		}

		/// <summary>Shows a message at a control of the view (here: with the page's messages).</summary>
		protected void SetValidationMessage(string controlId, string message)
		{
			Record.Messages.Add(message);
		}

		/// <summary>Publishes a message about a subject to the portal's listeners (here: noted with the host's
		/// messages).</summary>
		protected void PublishMessages(object sender, string messageName, object subject, System.Collections.Generic.Dictionary<string, object> args)
		{
			Host.ParentOf(this).Messages.Add("Published " + messageName + ".");
		}

		public virtual bool AllowContManagementEdit { get { return false; } }
	}

	/// <summary>A contained applet that shows the details of a browser's selected row.</summary>
	public abstract class BrowserDetailApplet : ContainedVisualApplet
	{
		/// <summary>The applets' texts.</summary>
		protected Localizer Strings { get { return ServerApplication.Strings; } }
	}

	/// <summary>Reads properties by name.</summary>
	public static class MethodSet
	{
		public static object GetObjectProperty(object target, string propertyName)
		{
			PropertyInfo property = target.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
			return property == null ? null : property.GetValue(target, null);
		}
	}
}
