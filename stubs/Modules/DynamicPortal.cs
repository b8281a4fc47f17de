// Stand-in for the sibling module Welririx.DynamicPortal: the portal account (web user) a contact may have, on its
// own table WEBUSER. Only what the contact module calls, and what creating an account needs.
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.DynamicPortal
{
	public interface IWebUser : IComponent, IReadOnlyComponent
	{
		/// <summary>1 when the contact has no account.</summary>
		int WebUserKey { get; set; }

		string UserName { get; set; }

		string Email { get; set; }

		/// <summary>The contact the account was made for.</summary>
		int ContactKey { get; set; }

		Result Add();

		Result Delete();
	}

	[Serializable]
	public class WebUser : Component, IWebUser
	{
		private static readonly SchemaTable schema = new SchemaTable("WebUser", "WEBUSER")
			.Column("WebUserKey", "WEBUSERKEY")
			.Column("UserName", "USERNAME")
			.Column("Email", "EMAIL")
			.Column("ContactKey", "CONTACTKEY");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public int WebUserKey { get { return GetInt("WEBUSERKEY"); } set { SetValue("WEBUSERKEY", value); } }

		private int loadedKey = NullDefault.IntDefault;

		public string UserName { get { LoadOnKeyChange(); return GetString("USERNAME"); } set { SetValue("USERNAME", value); } }

		public string Email { get { LoadOnKeyChange(); return GetString("EMAIL"); } set { SetValue("EMAIL", value); } }

		/// <summary>A key set from outside (a contact's link) is read when the account's fields are first asked for.</summary>
		private void LoadOnKeyChange()
		{
			if (WebUserKey > 1 && WebUserKey != loadedKey)
			{
				loadedKey = WebUserKey;
				LoadByKey();
			}
		}

		public int ContactKey { get { return GetInt("CONTACTKEY"); } set { SetValue("CONTACTKEY", value); } }
	}
}
