// Stand-in for the portal framework (Welririx.Core, Welririx.Core.Business, Welririx.UI.Web): what the contact
// control calls beyond the other applets: texts read into an out parameter (beside the ref form the other applets
// use), the signed-in user from the view context's class, and the family a moniker belongs to.
using System;
using Welririx.Core;
using Welririx.Security;
using Welririx.UI.Web;

namespace Welririx.Core
{
	public partial class Context
	{
		/// <summary>The signed-in user of the request.</summary>
		public static PortalUser CurrentUser { get { return PortalUser.Current; } }
	}
}

namespace Welririx.Core.Business
{
	public static class Moniker
	{
		/// <summary>The family (module) of a moniker: the part between its first and last dot ("Welririx.CRM.X" gives
		/// "CRM"); "" when it has no such part.</summary>
		public static string GetFamilyName(string moniker)
		{
			int first = (moniker ?? "").IndexOf('.'), last = (moniker ?? "").LastIndexOf('.');
			return last > first ? moniker.Substring(first + 1, last - first - 1) : "";
		}
	}
}

namespace Welririx.UI.Web
{
	/// <summary>The applets' texts into an out parameter. The owner is typed as an applet here, and as any object in the
	/// ref form, so that the two forms are distinct overloads.</summary>
	public static class LocalizerOutForm
	{
		public static Result LoadLocalString(this Localizer strings, out string value, VisualApplet owner, string key)
		{
			return LoadLocalString(strings, out value, owner, key, null);
		}

		public static Result LoadLocalString(this Localizer strings, out string value, VisualApplet owner, string key, string[] args)
		{
			value = strings.LoadLocalString(key, owner, args);
			return Result.Success;
		}
	}

	public abstract partial class VisualApplet
	{
		/// <summary>The applet's text into value.</summary>
		protected Result LoadLocalString(out string value, string key)
		{
			return ServerApplication.Strings.LoadLocalString(out value, this, key);
		}
	}
}
