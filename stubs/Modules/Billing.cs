// Stand-in for the sibling module Welririx.Billing: the entitlement (rebate) record of an identity and its type, on
// the tables ENTITLEMENTCONTACT and ENTITLEMENTTYPE. Only what the contact module calls.
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
	public enum EntitlementContactAccessCodes
	{
		AccessView = 1600,
		AddUpdateView = 1601
	}

	public interface IEntitlementType : IComponent, IReadOnlyComponent
	{
		int EntitlementTypeKey { get; set; }

		string Code { get; set; }

		/// <summary>Loads the type whose code is Code; NoDataFound when there is none.</summary>
		Result GetEntitlementType();

		/// <summary>Takes the fields of another entitlement type.</summary>
		Result CopyFrom(object other);
	}

	[Serializable]
	public class EntitlementType : Component, IEntitlementType
	{
		private static readonly SchemaTable schema = new SchemaTable("EntitlementType", "ENTITLEMENTTYPE")
			.Column("EntitlementTypeKey", "ENTTYPEKEY")
			.Column("Code", "CODE")
			.Column("Description", "DESCRIPTION");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public int EntitlementTypeKey { get { return GetInt("ENTTYPEKEY"); } set { SetValue("ENTTYPEKEY", value); } }

		public string Code { get { return GetString("CODE"); } set { SetValue("CODE", value); } }

		public Result GetEntitlementType()
		{
			var where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("Billing", "EntitlementType.Code", Code.Trim()));
			return Code.Trim().Length == 0 ? Result.NoDataFound : Load(where);
		}

		public Result CopyFrom(object other)
		{
			var type = other as EntitlementType;
			if (type == null)
				return new Result(this, 0, ResultSeverity.Error, "Only an entitlement type can be copied.");
			CopyValues(type);
			return Result.Success;
		}
	}

	/// <summary>Why an entitlement expired: a reason code.</summary>
	[Serializable]
	public class EntitlementExpireReason : Component
	{
		private static readonly SchemaTable schema = new SchemaTable("EntitlementExpireReason", "ENTEXPIREREASON")
			.Column("Code", "CODE");

		protected override object NullKey { get { return ""; } }

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public string Code { get { return GetString("CODE"); } set { SetValue("CODE", value); } }
	}

	/// <summary>The identity an entitlement belongs to, as Billing sees it: its key only.</summary>
	[Serializable]
	public class EntitlementIdentity : Component
	{
		private static readonly SchemaTable schema = new SchemaTable("EntitlementIdentity", "CONTACTIDENTITY")
			.Column("IdentityKey", "IDKEY");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public int IdentityKey { get { return GetInt("IDKEY"); } set { SetValue("IDKEY", value); } }
	}

	public interface IEntitlementContact : IComponent, IReadOnlyComponent
	{
		/// <summary>More than 1 once stored.</summary>
		int EntitlementContactKey { get; set; }

		string EntitlementNumber { get; set; }

		IEntitlementType EntitlementType { get; }

		EntitlementIdentity Identity { get; }

		DateTime EffectiveDate { get; set; }

		DateTime VerifiedDate { get; set; }

		DateTime ExpireDate { get; set; }

		EntitlementExpireReason EntitlementExpireReason { get; }

		/// <summary>Takes the fields of another entitlement record.</summary>
		Result CopyFrom(object other);

		Result Add();

		Result Update();
	}

	[Serializable]
	public class EntitlementContact : Component, IEntitlementContact
	{
		private static readonly SchemaTable schema = new SchemaTable("EntitlementContact", "ENTITLEMENTCONTACT")
			.Column("EntitlementContactKey", "ENTCONTACTKEY")
			.Reference("Identity", "IDKEY", "EntitlementIdentity")
			.Column("EntitlementNumber", "ENTITLEMENTNO")
			.Reference("EntitlementType", "ENTTYPEKEY", "EntitlementType")
			.Column("EffectiveDate", "EFFECTIVEDATE")
			.Column("VerifiedDate", "VERIFIEDDATE")
			.Column("ExpireDate", "EXPIREDATE")
			.Column("EntitlementExpireReason", "EXPIREREASON");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public int EntitlementContactKey { get { return GetInt("ENTCONTACTKEY"); } set { SetValue("ENTCONTACTKEY", value); } }

		public string EntitlementNumber { get { return GetString("ENTITLEMENTNO"); } set { SetValue("ENTITLEMENTNO", value); } }

		public IEntitlementType EntitlementType { get { return GetReference<EntitlementType>("ENTTYPEKEY"); } }

		public EntitlementIdentity Identity { get { return GetReference<EntitlementIdentity>("IDKEY"); } }

		public DateTime EffectiveDate { get { return GetDate("EFFECTIVEDATE"); } set { SetValue("EFFECTIVEDATE", value); } }

		public DateTime VerifiedDate { get { return GetDate("VERIFIEDDATE"); } set { SetValue("VERIFIEDDATE", value); } }

		public DateTime ExpireDate { get { return GetDate("EXPIREDATE"); } set { SetValue("EXPIREDATE", value); } }

		/// <summary>The reason code is kept as it is set; no list of reasons is kept here.</summary>
		public EntitlementExpireReason EntitlementExpireReason { get { return GetReference<EntitlementExpireReason>("EXPIREREASON"); } }

		public Result CopyFrom(object other)
		{
			var record = other as EntitlementContact;
			if (record == null)
				return new Result(this, 0, ResultSeverity.Error, "Only an entitlement record can be copied.");
			CopyValues(record);
			return Result.Success;
		}
	}

	public interface IEntitlementContactCollection : IComponent, IReadOnlyComponent, IComponentCollection
	{
		/// <summary>Loads the entitlement records of an identity.</summary>
		Result LoadEntitlementContacts(int identityKey);
	}

	[Serializable]
	public class EntitlementContactCollection : ComponentCollection<EntitlementContact>, IEntitlementContactCollection
	{
		public Result LoadEntitlementContacts(int identityKey)
		{
			var where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("Billing", "EntitlementContact.Identity", identityKey));
			return Load(where);
		}
	}
}
