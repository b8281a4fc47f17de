/*
 * Records a directed link between two contact identities in IDENTITYRELATIONSHIP, with a typed
 * collection of such links. Four columns are references. SOURCE_IDKEY and DEST_IDKEY both point
 * into ContactIdentity, and SOURCE_RELTYPE and DEST_RELTYPE both point into RelationshipType. This
 * lets each side carry its own role, and the two roles may differ. Properties read and write
 * through the column names of the static schema, and the Component base stores the values and
 * provides Add, Update and Delete.
 */
namespace Welririx.Resources {

	using System;
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A relationship between two identities, with the role each one has in it.
	/// </summary>
	public interface IIdentityRelationship : IComponent, IReadOnlyComponent {

		int IdentityRelationshipKey { get; set; }

		IContactIdentity Source { get; set; }

		IContactIdentity Destination { get; set; }

		/// <summary>The role of the source.</summary>
		IRelationshipType SourceRelationship { get; set; }

		/// <summary>The role of the destination.</summary>
		IRelationshipType DestinationRelationship { get; set; }

		DateTime EffectiveDate { get; set; }

		DateTime ExpireDate { get; set; }

		string Comments { get; set; }

		Result Add();

		Result Update();

		Result Delete();
	}

	[Serializable]
	public class IdentityRelationship : Component, IIdentityRelationship {

		/// <summary>
		/// The same target table is referenced twice for identities and twice for types, and only
		/// the SOURCE_ and DEST_ prefixes tell the pairs apart. Swapping a prefix in a getter or
		/// setter would silently swap the two sides of the link.
		/// </summary>
		private static readonly SchemaTable schema = new SchemaTable("IdentityRelationship", "IDENTITYRELATIONSHIP")
			.Column("IdentityRelationshipKey", "IDRELKEY")
			.Reference("Source", "SOURCE_IDKEY", "ContactIdentity")
			.Reference("Destination", "DEST_IDKEY", "ContactIdentity")
			.Reference("SourceRelationship", "SOURCE_RELTYPE", "RelationshipType")
			.Reference("DestinationRelationship", "DEST_RELTYPE", "RelationshipType")
			.Column("EffectiveDate", "EFFECTIVEDATE")
			.Column("ExpireDate", "EXPIREDATE")
			.Column("Comments", "COMMENTS");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public int IdentityRelationshipKey { get { return GetInt("IDRELKEY"); } set { SetValue("IDRELKEY", value); } }

		public IContactIdentity Source { get { return GetReference<ContactIdentity>("SOURCE_IDKEY"); } set { SetReference("SOURCE_IDKEY", value); } }

		public IContactIdentity Destination { get { return GetReference<ContactIdentity>("DEST_IDKEY"); } set { SetReference("DEST_IDKEY", value); } }

		/// <summary>
		/// The role pairs with the identity of the same prefix: SOURCE_RELTYPE describes the
		/// identity in SOURCE_IDKEY, and DEST_RELTYPE the one in DEST_IDKEY.
		/// </summary>
		public IRelationshipType SourceRelationship { get { return GetReference<RelationshipType>("SOURCE_RELTYPE"); } set { SetReference("SOURCE_RELTYPE", value); } }

		public IRelationshipType DestinationRelationship { get { return GetReference<RelationshipType>("DEST_RELTYPE"); } set { SetReference("DEST_RELTYPE", value); } }

		public DateTime EffectiveDate { get { return GetDate("EFFECTIVEDATE"); } set { SetValue("EFFECTIVEDATE", value); } }

		public DateTime ExpireDate { get { return GetDate("EXPIREDATE"); } set { SetValue("EXPIREDATE", value); } }

		public string Comments { get { return GetString("COMMENTS"); } set { SetValue("COMMENTS", value); } }
	}

	public interface IIdentityRelationshipCollection : IComponent, IReadOnlyComponent, IComponentCollection, IEnumerable {

		Result Add(IIdentityRelationship relationship);

		Result Remove(IIdentityRelationship relationship);
	}

	[Serializable]
	public class IdentityRelationshipCollection : ComponentCollection<IdentityRelationship>, IIdentityRelationshipCollection {

		/// <summary>
		/// A direct cast, so an IIdentityRelationship that is not an IdentityRelationship throws
		/// InvalidCastException; Remove casts the same way.
		/// </summary>
		public Result Add(IIdentityRelationship relationship) { return base.Add((IdentityRelationship)relationship); }

		public Result Remove(IIdentityRelationship relationship) { return base.Remove((IdentityRelationship)relationship); }
	}
}
