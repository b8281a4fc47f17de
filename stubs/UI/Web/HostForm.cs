// Stand-in for the portal framework: a host form, the part another module's form plays for a contained applet.
// The form holds a ContactControl (ContactControl1) or a plain container (IdentityControl1) showing the applet the
// start page chose; its Save calls the applet's OnValidate as a host does, and shows the result and the key the
// applet settled on. "Continue" is the rule the applet calls back when it resumes the host.
using System;
using System.Reflection;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public class HostFormApplet : ChildVisualApplet
	{
		protected override string PageUrl { get { return PagePath + "/HostForm.aspx"; } }

		/// <summary>A form with a contact control: the applet (ContactControlApplet, ContactReadOnlyApplet or
		/// ContactDisableCanEditApplet), the control's Type, the contact key (1 for none), Required and Enabled, and the
		/// host applet whose form this is (blank for a form that is none the control knows).</summary>
		public Result InitView(string applet, string layout, int contactKey, bool required, bool enabled, string hostApplet)
		{
			SaveStateValue("HostApplet", hostApplet.Trim());
			SaveStateValue("Layout", layout);
			SaveStateValue("Required", required);
			SaveStateValue("ContactControl1.Enabled", enabled);
			return Show("ContactControl1", applet, contactKey);
		}

		/// <summary>A form with an identity control, showing the identity of the key (1 for none).</summary>
		public Result InitView(int identityKey)
		{
			return Show("IdentityControl1", "ContactIdentityControlApplet", identityKey);
		}

		private Result Show(string container, string applet, int key)
		{
			SaveStateValue("Container", container);
			SaveStateValue("Moniker", applet.Contains(".") ? applet : "Welririx.Resources." + applet.Trim());
			SaveStateValue(container + ".Key", key);
			return OpenModalWindow(PageUrl, 800, 600, "Host form");
		}

		/// <summary>The host's Save: the contained applet's OnValidate (with the host applet's name, when it has one), its
		/// result and its key.</summary>
		public Result Save()
		{
			string id, hostApplet = Converter.CastToString(GetStateValue("HostApplet"));
			if (!Record.Hosted.TryGetValue("applet:" + GetStateValue("Container"), out id))
				return OpenMessageBox("The form shows no applet.");
			VisualApplet applet = Host.Instance(id);
			Result result = hostApplet.Length > 0 ? Host.Fire(applet, "OnValidate", null, hostApplet) : Host.Fire(applet, "OnValidate", null);
			SetControlValue("lblResult", (result.HasFailed ? "Failed" : result.Severity == ResultSeverity.Warning ? "Warning" : "Succeeded")
				+ " (code " + result.Code + ") " + result.Description);
			return ShowKey(applet);
		}

		/// <summary>The applet resumed the host (after a lookup it opened).</summary>
		public Result Continue()
		{
			string id;
			Record.Hosted.TryGetValue("applet:" + GetStateValue("Container"), out id);
			SetControlValue("lblResult", "Continued");
			return ShowKey(Host.Instance(id));
		}

		private Result ShowKey(VisualApplet applet)
		{
			object key = applet == null ? null : applet.Record.State["PrimaryKey"];
			var component = key as IComponent;
			SetControlValue("lblKey", Converter.CastToString(component != null ? component.PrimaryKey : key));
			return Result.Success;
		}
	}
}

namespace Welririx.UI.Web.Controls
{
	/// <summary>The host form's page: it sets up the chosen container from its applet's state before the container
	/// shows the contained applet.</summary>
	public class HostFormPage : Page
	{
		protected override void OnLoad(EventArgs e)
		{
			var container = Applet == null ? null : Find(this, (string)Applet.Record.State["Container"]) as UserControlContainer;
			if (container != null && container.Contained == null)
			{
				container.Moniker = (string)Applet.Record.State["Moniker"];
				container.Required = Applet.Record.State["Required"] is bool && (bool)Applet.Record.State["Required"];
				PropertyInfo type = container.GetType().GetProperty("Type");
				string layout = Converter.CastToString(Applet.Record.State["Layout"]).Trim();
				if (type != null && type.PropertyType.IsEnum && Enum.IsDefined(type.PropertyType, layout))
					type.SetValue(container, Enum.Parse(type.PropertyType, layout), null);
			}
			base.OnLoad(e);
		}
	}
}
