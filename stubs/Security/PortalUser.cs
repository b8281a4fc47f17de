// Stand-in for the portal framework (Welririx.Security, Welririx.Core.AccessControl): sign-in is not rebuilt; one
// stand-in user has every access right except those the setting DeniedRights lists (comma-separated numbers),
// and holds no licence at all.
using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.Core.AccessControl
{
	public interface IAccessUser
	{
		CDBProvider GetProvider();
	}
}

namespace Welririx.Security
{
	public class PortalUser : Welririx.Core.AccessControl.IAccessUser
	{
		private static readonly PortalUser current = new PortalUser();

		public static PortalUser Current { get { return current; } }

		public bool HasAccess(int right)
		{
			string denied = ServerApplication.Settings["DeniedRights"] ?? "";
			return !denied.Split(',').Select(s => s.Trim()).Contains(right.ToString());
		}

		public bool HasAccess(Enum right)
		{
			return HasAccess(Convert.ToInt32(right));
		}

		/// <summary>No licence is held: the stand-in has no licence server, and no setting or key changes that.</summary>
		public bool HasLicense(string license)
		{
			return false;
		}

		public CDBProvider GetProvider()
		{
			return CDBProvider.Default;
		}

		/// <summary>What the portal knows of the signed-in user; components take it where they take the user.</summary>
		public PortalUser UserInfo { get { return this; } }
	}
}
