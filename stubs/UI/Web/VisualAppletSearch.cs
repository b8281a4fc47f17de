// Stand-in for the portal framework (Welririx.UI.Web, Welririx.Core): the applet members the search applets (the
// contact lookup, the licence picker, the contact picker of an identity) use: typed state and control values, enabling
// and hiding controls, the applet that opened this one, the session, and an error box.
using System;
using System.Web;
using System.Web.SessionState;
using Welririx.Core;

namespace Welririx.Core
{
	public partial class Context
	{
		/// <summary>The id of the applet instance (the same on every request of it).</summary>
		public string InstanceId { get { return applet.Record.Id; } }

		/// <summary>The ASP.NET session of the request; null where no request runs.</summary>
		public HttpSessionState Session { get { return HttpContext.Current == null ? null : HttpContext.Current.Session; } }
	}
}

namespace Welririx.UI.Web
{
	/// <summary>The applet that opened (or hosts) an applet.</summary>
	public class ParentInfo
	{
		internal ParentInfo(string appletId, string moniker)
		{
			AppletID = appletId;
			Moniker = moniker;
		}

		/// <summary>The applet's class name and instance id.</summary>
		public string AppletID { get; private set; }

		/// <summary>The applet's moniker (full class name).</summary>
		public string Moniker { get; private set; }
	}

	public abstract partial class VisualApplet
	{
		/// <summary>The applet that opened this one (this one itself when none did).</summary>
		protected ParentInfo ParentDelegate
		{
			get { AppletRecord parent = Host.ParentOf(this); return new ParentInfo(parent.Type.Name + "_" + parent.Id, parent.Type.FullName); }
		}

		protected T GetStateValue<T>(string key)
		{
			object value = GetStateValue(key);
			return value is T ? (T)value : default(T);
		}

		protected T FindControl<T>(string id) where T : System.Web.UI.Control
		{
			return FindControl(id) as T;
		}

		protected T GetControlValueContaining<T>(string partialId)
		{
			object value = GetControlValueContaining(partialId);
			return value is T ? (T)value : default(T);
		}

		/// <summary>Enables or disables the control for as long as this applet's view lives.</summary>
		protected Result EnableControl(string id, bool enabled)
		{
			Record.AttributesOf(id)["enabled"] = enabled;
			return Result.Success;
		}

		/// <summary>Sets an attribute of a control by the name the server uses (Visible, enabled, ...); the client's name of
		/// it is not needed here.</summary>
		protected Result SetControlAttribute(string id, string attribute, string clientAttribute, object value)
		{
			return SetControlAttribute(id, clientAttribute, value);
		}

		/// <summary>Shows the exception's message with the view.</summary>
		protected void OpenErrorBox(Exception ex)
		{
			Record.Messages.Add(ex.Message);
		}
	}
}
