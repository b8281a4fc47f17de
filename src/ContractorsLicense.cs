/*
 * Models a contractor's licence as a component on the CONTRACTORSLICENSE table and gathers
 * licences into a typed collection. Every property goes through the column name the static schema
 * gives it. Two columns are references: LICENSEE_IDKEY points to a ContactIdentity and LICENSETYPE
 * to a LicenseType. The rest are plain values read with GetInt, GetString, GetFlag or GetDate. The
 * class defines no Add, Update or Delete of its own, so persistence comes from the Component base.
 */
namespace Welririx.Resources {

	using System;
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A contractor's licence held by an identity.
	/// </summary>
	public interface IContractorsLicense : IComponent, IReadOnlyComponent {

		int ContractorsLicenseKey { get; set; }

		/// <summary>The holder.</summary>
		IContactIdentity Licensee { get; set; }

		ILicenseType LicenseType { get; set; }

		string LicenseNumber { get; set; }

		bool IsInactive { get; set; }

		DateTime EffectiveDate { get; set; }

		DateTime ExpireDate { get; set; }

		Result Add();

		Result Update();

		Result Delete();
	}

	[Serializable]
	public class ContractorsLicense : Component, IContractorsLicense {

		/// <summary>
		/// The column names differ from the property names, for example LicenseNumber is LICENSENO,
		/// so a getter must use the column string, not the property name.
		/// </summary>
		private static readonly SchemaTable schema = new SchemaTable("ContractorsLicense", "CONTRACTORSLICENSE")
			.Column("ContractorsLicenseKey", "LICENSEKEY")
			.Reference("Licensee", "LICENSEE_IDKEY", "ContactIdentity")
			.Reference("LicenseType", "LICENSETYPE", "LicenseType")
			.Column("LicenseNumber", "LICENSENO")
			.Column("IsInactive", "ISINACTIVE")
			.Column("EffectiveDate", "EFFECTIVEDATE")
			.Column("ExpireDate", "EXPIREDATE");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public int ContractorsLicenseKey { get { return GetInt("LICENSEKEY"); } set { SetValue("LICENSEKEY", value); } }

		public IContactIdentity Licensee { get { return GetReference<ContactIdentity>("LICENSEE_IDKEY"); } set { SetReference("LICENSEE_IDKEY", value); } }

		/// <summary>
		/// Unlike the licensee column, this reference column has no _IDKEY suffix; the browser
		/// tests store a type code such as 'GEN' in it.
		/// </summary>
		public ILicenseType LicenseType { get { return GetReference<LicenseType>("LICENSETYPE"); } set { SetReference("LICENSETYPE", value); } }

		public string LicenseNumber { get { return GetString("LICENSENO"); } set { SetValue("LICENSENO", value); } }

		/// <summary>
		/// Read through GetFlag, so the column comes back as a bool; the browser tests store it as
		/// 'Y' or 'N'.
		/// </summary>
		public bool IsInactive { get { return GetFlag("ISINACTIVE"); } set { SetValue("ISINACTIVE", value); } }

		public DateTime EffectiveDate { get { return GetDate("EFFECTIVEDATE"); } set { SetValue("EFFECTIVEDATE", value); } }

		public DateTime ExpireDate { get { return GetDate("EXPIREDATE"); } set { SetValue("EXPIREDATE", value); } }
	}

	public interface IContractorsLicenseCollection : IComponent, IReadOnlyComponent, IComponentCollection, IEnumerable {

		Result Add(IContractorsLicense license);

		Result Remove(IContractorsLicense license);
	}

	[Serializable]
	public class ContractorsLicenseCollection : ComponentCollection<ContractorsLicense>, IContractorsLicenseCollection {

		/// <summary>
		/// A direct cast: an IContractorsLicense that is not a ContractorsLicense throws
		/// InvalidCastException, and Remove behaves the same way.
		/// </summary>
		public Result Add(IContractorsLicense license) { return base.Add((ContractorsLicense)license); }

		public Result Remove(IContractorsLicense license) { return base.Remove((ContractorsLicense)license); }
	}
}
