namespace Welririx.Contact.Identity.Version2 {

	using System;
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Resources;

	/// <summary>
	/// The identity key that stands for "a new identity".
	/// </summary>
	public enum KnownIdentityKeys {
		New = 0
	}

	/// <summary>
	/// Access rights of the identity screens.
	/// </summary>
	public enum ContactIdentityAccessCodes {
		Search = 1570,
		Add = 1571,
		Update = 1572
	}

	/// <summary>
	/// Result codes of ContactIdentity.
	/// </summary>
	public enum ContactIdentityResultCodes : long {
		/// <summary>Another identity has the federal tax ID.</summary>
		DuplicateFederalTaxId = 44170001L
	}

	/// <summary>
	/// A notification noted against an identity: a reference number and details.
	/// </summary>
	public interface INotification : IComponent, IReadOnlyComponent {

		int NotificationKey { get; set; }

		IContactIdentity ContactIdentity { get; set; }

		long ReferenceNumber { get; set; }

		string Details { get; set; }

		Result Add();
	}

	[Serializable]
	public class Notification : Component, INotification {

		private static readonly SchemaTable schema = new SchemaTable("Notification", "NOTIFICATION")
			.Column("NotificationKey", "NOTIFICATIONKEY")
			.Reference("ContactIdentity", "IDKEY", "ContactIdentity")
			.Column("ReferenceNumber", "REFERENCENO")
			.Column("Details", "DETAILS");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public int NotificationKey { get { return GetInt("NOTIFICATIONKEY"); } set { SetValue("NOTIFICATIONKEY", value); } }

		public IContactIdentity ContactIdentity { get { return GetReference<Welririx.Resources.ContactIdentity>("IDKEY"); } set { SetReference("IDKEY", value); } }

		/// <summary>0 when none is given.</summary>
		public long ReferenceNumber {
			get { return GetDataValue("REFERENCENO") == null ? 0L : Converter.CastToLong(GetDataValue("REFERENCENO")); }
			set { SetValue("REFERENCENO", value); }
		}

		public string Details { get { return GetString("DETAILS"); } set { SetValue("DETAILS", value); } }
	}

	public interface INotificationCollection : IComponent, IReadOnlyComponent, IComponentCollection, IEnumerable {

		Result Add(INotification notification);
	}

	[Serializable]
	public class NotificationCollection : ComponentCollection<Notification>, INotificationCollection {

		public Result Add(INotification notification) { return base.Add((Notification)notification); }
	}
}
