namespace Welririx.Resources {

	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// One address and its phones, belonging to an identity.
	/// </summary>
	public interface IContact : IComponent, IReadOnlyComponent {

		int ContactKey { get; set; }

		/// <summary>The identity the contact belongs to; an empty identity when it has none.</summary>
		IContactIdentity Identity { get; }

		string City { get; set; }

		string State { get; set; }

		string PostalCode { get; set; }

		string DayPhone { get; set; }
	}

	[Serializable]
	public class Contact : Component, IContact {

		private static readonly SchemaTable schema = new SchemaTable("Contact", "CONTACT")
			.Column("ContactKey", "CNTCTKEY")
			.Reference("Identity", "IDKEY", "ContactIdentity")
			.Column("City", "CITY")
			.Column("State", "STATE")
			.Column("PostalCode", "POSTALCODE")
			.Column("DayPhone", "DAYPHONE")
			.Column("ExpireDate", "EXPIREDATE");

		private ContactIdentity identity;

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public int ContactKey { get { return GetInt("CNTCTKEY"); } set { SetValue("CNTCTKEY", value); } }

		/// <summary>Loaded on first use after the contact's identity key changed.</summary>
		public IContactIdentity Identity {
			get {
				int key = GetInt("IDKEY");
				if (identity == null)
					identity = new ContactIdentity();
				if (key > 1 && identity.IdentityKey != key) {
					identity.IdentityKey = key;
					identity.Load();
				}
				return identity;
			}
		}

		public string City { get { return GetString("CITY"); } set { SetValue("CITY", value); } }

		public string State { get { return GetString("STATE"); } set { SetValue("STATE", value); } }

		public string PostalCode { get { return GetString("POSTALCODE"); } set { SetValue("POSTALCODE", value); } }

		public string DayPhone { get { return GetString("DAYPHONE"); } set { SetValue("DAYPHONE", value); } }
	}
}
