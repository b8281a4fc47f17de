/*
 * Keeps the trade names an identity does business under, one DBANAME row per name, together with a
 * typed collection of them. The static schema pairs each property with its column. IDKEY is a
 * reference to the owning ContactIdentity; the other columns hold plain values. Each getter and
 * setter passes the same column string to the Component base, which holds the values and also
 * supplies Add, Update and Delete.
 */
namespace Welririx.Resources {

	using System;
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A trade name ("doing business as") of an identity.
	/// </summary>
	public interface IDbaName : IComponent, IReadOnlyComponent {

		int DbaNameKey { get; set; }

		/// <summary>The identity that trades under the name.</summary>
		IContactIdentity Identity { get; set; }

		string Name { get; set; }

		DateTime EffectiveDate { get; set; }

		DateTime ExpireDate { get; set; }

		string Comments { get; set; }

		/// <summary>The identity's main trade name (at most one is).</summary>
		bool IsPrimary { get; set; }

		Result Add();

		Result Update();

		Result Delete();
	}

	[Serializable]
	public class DbaName : Component, IDbaName {

		/// <summary>
		/// The owner column is plain IDKEY, the same column name CONTACTIDENTITY uses for its own
		/// key.
		/// </summary>
		private static readonly SchemaTable schema = new SchemaTable("DbaName", "DBANAME")
			.Column("DbaNameKey", "DBANAMEKEY")
			.Reference("Identity", "IDKEY", "ContactIdentity")
			.Column("Name", "NAME")
			.Column("EffectiveDate", "EFFECTIVEDATE")
			.Column("ExpireDate", "EXPIREDATE")
			.Column("Comments", "COMMENTS")
			.Column("IsPrimary", "ISPRIMARY");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public int DbaNameKey { get { return GetInt("DBANAMEKEY"); } set { SetValue("DBANAMEKEY", value); } }

		public IContactIdentity Identity { get { return GetReference<ContactIdentity>("IDKEY"); } set { SetReference("IDKEY", value); } }

		public string Name { get { return GetString("NAME"); } set { SetValue("NAME", value); } }

		public DateTime EffectiveDate { get { return GetDate("EFFECTIVEDATE"); } set { SetValue("EFFECTIVEDATE", value); } }

		public DateTime ExpireDate { get { return GetDate("EXPIREDATE"); } set { SetValue("EXPIREDATE", value); } }

		public string Comments { get { return GetString("COMMENTS"); } set { SetValue("COMMENTS", value); } }

		/// <summary>
		/// Stored as a flag column and read back as a bool through GetFlag.
		/// </summary>
		public bool IsPrimary { get { return GetFlag("ISPRIMARY"); } set { SetValue("ISPRIMARY", value); } }
	}

	public interface IDbaNameCollection : IComponent, IReadOnlyComponent, IComponentCollection, IEnumerable {

		Result Add(IDbaName dbaName);

		Result Remove(IDbaName dbaName);
	}

	[Serializable]
	public class DbaNameCollection : ComponentCollection<DbaName>, IDbaNameCollection {

		/// <summary>
		/// A direct cast, so an IDbaName of any other class throws InvalidCastException; Remove
		/// casts the same way.
		/// </summary>
		public Result Add(IDbaName dbaName) { return base.Add((DbaName)dbaName); }

		public Result Remove(IDbaName dbaName) { return base.Remove((DbaName)dbaName); }
	}
}
