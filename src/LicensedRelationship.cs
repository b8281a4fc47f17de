/*
 * Stores in LICENSEDRELATIONSHIP the fact that one identity works under another's licences, with
 * dates bounding the link, and offers a typed collection of such links. Both identities are
 * ContactIdentity references through their own key columns, PROVIDEDFOR_IDKEY and LICENSEE_IDKEY.
 * Beyond the stored columns, the class works out IsEffective from the two dates and the server's
 * current date.
 */
namespace Welririx.Resources {

	using System;
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A link by which one identity (LicenseProvidedFor) works under the licences of another (Licensee).
	/// </summary>
	public interface ILicensedRelationship : IComponent, IReadOnlyComponent {

		int LicensedRelationshipKey { get; set; }

		IContactIdentity LicenseProvidedFor { get; set; }

		IContactIdentity Licensee { get; set; }

		DateTime EffectiveDate { get; set; }

		DateTime ExpireDate { get; set; }

		/// <summary>In effect today: begun (or no start date) and not expired (or no end date).</summary>
		bool IsEffective { get; }

		Result Add();

		Result Update();

		Result Delete();
	}

	[Serializable]
	public class LicensedRelationship : Component, ILicensedRelationship {

		private static readonly SchemaTable schema = new SchemaTable("LicensedRelationship", "LICENSEDRELATIONSHIP")
			.Column("LicensedRelationshipKey", "LICRELKEY")
			.Reference("LicenseProvidedFor", "PROVIDEDFOR_IDKEY", "ContactIdentity")
			.Reference("Licensee", "LICENSEE_IDKEY", "ContactIdentity")
			.Column("EffectiveDate", "EFFECTIVEDATE")
			.Column("ExpireDate", "EXPIREDATE");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public int LicensedRelationshipKey { get { return GetInt("LICRELKEY"); } set { SetValue("LICRELKEY", value); } }

		/// <summary>
		/// The identity that borrows the licences; Licensee below is the one that holds them.
		/// </summary>
		public IContactIdentity LicenseProvidedFor { get { return GetReference<ContactIdentity>("PROVIDEDFOR_IDKEY"); } set { SetReference("PROVIDEDFOR_IDKEY", value); } }

		public IContactIdentity Licensee { get { return GetReference<ContactIdentity>("LICENSEE_IDKEY"); } set { SetReference("LICENSEE_IDKEY", value); } }

		public DateTime EffectiveDate { get { return GetDate("EFFECTIVEDATE"); } set { SetValue("EFFECTIVEDATE", value); } }

		public DateTime ExpireDate { get { return GetDate("EXPIREDATE"); } set { SetValue("EXPIREDATE", value); } }

		/// <summary>
		/// Compares against ServerApplication.GetDateToday, not the machine's clock. Both ends are
		/// inclusive: a link whose expire date is today still counts, while one that expired the
		/// day before does not. An expire date equal to NullDefault.DateTimeDefault means
		/// open-ended. The start date gets no such special case and is only checked to be on or
		/// before today.
		/// </summary>
		public bool IsEffective {
			get {
				DateTime today = ServerApplication.GetDateToday();
				return EffectiveDate <= today && (ExpireDate == NullDefault.DateTimeDefault || ExpireDate >= today);
			}
		}
	}

	public interface ILicensedRelationshipCollection : IComponent, IReadOnlyComponent, IComponentCollection, IEnumerable {

		Result Add(ILicensedRelationship relationship);

		Result Remove(ILicensedRelationship relationship);
	}

	[Serializable]
	public class LicensedRelationshipCollection : ComponentCollection<LicensedRelationship>, ILicensedRelationshipCollection {

		/// <summary>
		/// A direct cast, so an ILicensedRelationship of another class throws InvalidCastException;
		/// Remove casts the same way.
		/// </summary>
		public Result Add(ILicensedRelationship relationship) { return base.Add((LicensedRelationship)relationship); }

		public Result Remove(ILicensedRelationship relationship) { return base.Remove((LicensedRelationship)relationship); }
	}
}
