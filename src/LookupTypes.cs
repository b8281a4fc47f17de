namespace Welririx.Resources {

	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Business.Enhancements;
	using Welririx.Core.Data;

	/// <summary>
	/// A kind of contact (Home, Work, ...), keyed by its code. A code typed for a contact is an edit of the contact.
	/// </summary>
	public interface IContactType : IComponent, IReadOnlyComponent {

		string Code { get; set; }
	}

	[Serializable]
	public class ContactType : Component, IContactType, IEnhancedComponent {

		private static readonly SchemaTable schema = new SchemaTable("ContactType", "CONTACTTYPE")
			.Column("Code", "CODE")
			.Column("Description", "DESCRIPTION");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		protected override object NullKey { get { return null; } }

		public string Code { get { return GetString("CODE"); } set { SetValue("CODE", value); } }
	}

	/// <summary>
	/// The role of one party of a relationship (Parent, Spouse, ...), keyed by its code.
	/// </summary>
	public interface IRelationshipType : IComponent, IReadOnlyComponent {

		string Code { get; set; }

		/// <summary>True when no type is chosen.</summary>
		bool IsNullRec { get; }
	}

	[Serializable]
	public class RelationshipType : Component, IRelationshipType {

		private static readonly SchemaTable schema = new SchemaTable("RelationshipType", "RELATIONSHIPTYPE")
			.Column("Code", "CODE")
			.Column("Description", "DESCRIPTION");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		protected override object NullKey { get { return null; } }

		public string Code { get { return GetString("CODE"); } set { SetValue("CODE", value); } }

		public bool IsNullRec { get { return Code.Trim().Length == 0; } }
	}

	/// <summary>
	/// A kind of contractor's licence (GEN, ELEC, ...), keyed by its code.
	/// </summary>
	public interface ILicenseType : IComponent, IReadOnlyComponent {

		string Code { get; set; }
	}

	[Serializable]
	public class LicenseType : Component, ILicenseType {

		private static readonly SchemaTable schema = new SchemaTable("LicenseType", "LICENSETYPE")
			.Column("Code", "CODE")
			.Column("Description", "DESCRIPTION");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		protected override object NullKey { get { return null; } }

		public string Code { get { return GetString("CODE"); } set { SetValue("CODE", value); } }
	}
}
