/*
 * Defines a contractor's insurance policy as a component bound to the CONTRACTORINSURANCE table,
 * along with a typed collection of policies. The static schema pairs each property name with a
 * column. Every property reads and writes the component's stored values by that column name, so
 * the string in a getter or setter must match its schema entry exactly. Add, Update and Delete are
 * declared on the interface but not written in the class, so the Component base supplies them.
 */
namespace Welririx.Resources {

	using System;
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// An insurance policy a contractor holds.
	/// </summary>
	public interface IContractorInsurance : IComponent, IReadOnlyComponent {

		int ContractorInsuranceKey { get; set; }

		/// <summary>The insured identity.</summary>
		IContactIdentity Insured { get; set; }

		string Carrier { get; set; }

		string PolicyNumber { get; set; }

		string Coverage { get; set; }

		DateTime EffectiveDate { get; set; }

		DateTime ExpireDate { get; set; }

		Result Add();

		Result Update();

		Result Delete();
	}

	[Serializable]
	public class ContractorInsurance : Component, IContractorInsurance {

		/// <summary>
		/// Built once and shared by every instance; GetTheSchemaTable hands back this same object
		/// each time.
		/// </summary>
		private static readonly SchemaTable schema = new SchemaTable("ContractorInsurance", "CONTRACTORINSURANCE")
			.Column("ContractorInsuranceKey", "INSURANCEKEY")
			.Reference("Insured", "INSURED_IDKEY", "ContactIdentity")
			.Column("Carrier", "CARRIER")
			.Column("PolicyNumber", "POLICYNO")
			.Column("Coverage", "COVERAGE")
			.Column("EffectiveDate", "EFFECTIVEDATE")
			.Column("ExpireDate", "EXPIREDATE");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public int ContractorInsuranceKey { get { return GetInt("INSURANCEKEY"); } set { SetValue("INSURANCEKEY", value); } }

		/// <summary>
		/// Only the referenced identity's key is stored, in INSURED_IDKEY;
		/// GetReference&lt;ContactIdentity&gt; returns it typed as the concrete ContactIdentity
		/// class.
		/// </summary>
		public IContactIdentity Insured { get { return GetReference<ContactIdentity>("INSURED_IDKEY"); } set { SetReference("INSURED_IDKEY", value); } }

		public string Carrier { get { return GetString("CARRIER"); } set { SetValue("CARRIER", value); } }

		public string PolicyNumber { get { return GetString("POLICYNO"); } set { SetValue("POLICYNO", value); } }

		public string Coverage { get { return GetString("COVERAGE"); } set { SetValue("COVERAGE", value); } }

		public DateTime EffectiveDate { get { return GetDate("EFFECTIVEDATE"); } set { SetValue("EFFECTIVEDATE", value); } }

		public DateTime ExpireDate { get { return GetDate("EXPIREDATE"); } set { SetValue("EXPIREDATE", value); } }
	}

	public interface IContractorInsuranceCollection : IComponent, IReadOnlyComponent, IComponentCollection, IEnumerable {

		Result Add(IContractorInsurance insurance);

		Result Remove(IContractorInsurance insurance);
	}

	[Serializable]
	public class ContractorInsuranceCollection : ComponentCollection<ContractorInsurance>, IContractorInsuranceCollection {

		/// <summary>
		/// The cast is direct, so an IContractorInsurance that is not a ContractorInsurance throws
		/// InvalidCastException instead of being added; Remove casts the same way.
		/// </summary>
		public Result Add(IContractorInsurance insurance) { return base.Add((ContractorInsurance)insurance); }

		public Result Remove(IContractorInsurance insurance) { return base.Remove((ContractorInsurance)insurance); }
	}
}
