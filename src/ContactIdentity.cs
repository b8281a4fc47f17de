namespace Welririx.Resources {

	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A person or business that contacts belong to. A contractor is an identity with a contractor ID.
	/// </summary>
	public interface IContactIdentity : IComponent, IReadOnlyComponent {

		int IdentityKey { get; set; }

		string LastName { get; set; }

		string FirstName { get; set; }

		string MiddleName { get; set; }

		string ContractorId { get; set; }

		/// <summary>Loads the identity whose contractor ID is ContractorId; NoDataFound when none is, or it is blank.</summary>
		Result LoadByContractorId();
	}

	[Serializable]
	public class ContactIdentity : Component, IContactIdentity {

		private static readonly SchemaTable schema = new SchemaTable("ContactIdentity", "CONTACTIDENTITY")
			.Column("IdentityKey", "IDKEY")
			.Column("LastName", "NAMELAST")
			.Column("FirstName", "NAMEFIRST")
			.Column("MiddleName", "NAMEMID")
			.Column("ContractorId", "CONTRACTORID")
			.Column("IsContractor", "ISCONTRACTOR")
			.Column("ExpireDate", "EXPIREDATE");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public int IdentityKey { get { return GetInt("IDKEY"); } set { SetValue("IDKEY", value); } }

		public string LastName { get { return GetString("NAMELAST"); } set { SetValue("NAMELAST", value); } }

		public string FirstName { get { return GetString("NAMEFIRST"); } set { SetValue("NAMEFIRST", value); } }

		public string MiddleName { get { return GetString("NAMEMID"); } set { SetValue("NAMEMID", value); } }

		public string ContractorId { get { return GetString("CONTRACTORID"); } set { SetValue("CONTRACTORID", value); } }

		public Result LoadByContractorId() {
			if (ContractorId.Trim().Length == 0)
				return Result.NoDataFound;
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID(Family, "ContactIdentity.ContractorId", ContractorId.Trim()));
			return Load(where);
		}
	}
}
