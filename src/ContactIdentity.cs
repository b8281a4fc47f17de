namespace Welririx.Resources {

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Contact.Identity.Version2;

	/// <summary>
	/// A person or business that contacts belong to. A contractor is an identity with a contractor ID.
	/// </summary>
	public interface IContactIdentity : IComponent, IReadOnlyComponent {

		int IdentityKey { get; set; }

		string LastName { get; set; }

		string FirstName { get; set; }

		string MiddleName { get; set; }

		string Title { get; set; }

		string ContractorId { get; set; }

		bool IsContractor { get; set; }

		string IDNumber { get; set; }

		string IDType { get; set; }

		string IDLast4 { get; set; }

		/// <summary>The birth date as typed.</summary>
		string Birthdate { get; set; }

		/// <summary>Unique among identities when not blank.</summary>
		string FederalTaxId { get; set; }

		string StateTaxId { get; set; }

		string CustomerNumber { get; set; }

		DateTime ExpireDate { get; set; }

		/// <summary>The most rows each child collection reads on Load (0: all).</summary>
		int CollectionMaxRecords { set; }

		bool CollectionAutoPage { set; }

		IContactCollection Contacts { get; }

		/// <summary>The links to the identities whose licences this identity uses.</summary>
		ILicensedRelationshipCollection Licensees { get; }

		/// <summary>The relationships whose source is this identity.</summary>
		IIdentityRelationshipCollection RelationshipDestinations { get; }

		/// <summary>The relationships whose destination is this identity.</summary>
		IIdentityRelationshipCollection RelationshipSources { get; }

		/// <summary>RelationshipDestinations, then RelationshipSources.</summary>
		IEnumerable<IIdentityRelationship> Relationships { get; }

		IDbaNameCollection DbaNames { get; }

		/// <summary>Every duplicate link this identity is a party to.</summary>
		IIdentityDuplicateCollection Duplicates { get; }

		/// <summary>The duplicate links whose primary is this identity.</summary>
		IIdentityDuplicateCollection ExplicitDuplicates { get; }

		/// <summary>The duplicate link (at most one) whose duplicate is this identity.</summary>
		IIdentityDuplicateCollection ExplicitPrimaryDuplicate { get; }

		/// <summary>The primary at the top of this identity's chain of primaries; the identity itself when it has none.</summary>
		IContactIdentity UltimatePrimaryDuplicate { get; }

		/// <summary>The duplicate link whose duplicate is this identity; null when there is none.</summary>
		IIdentityDuplicate SingleExplicitPrimaryDuplicate { get; }

		IContractorsLicenseCollection ContractorLicenses { get; }

		IContractorInsuranceCollection ContractorInsurance { get; }

		INotificationCollection Notifications { get; }

		/// <summary>True when the identity is no stored record (its key is the "no record" key or less).</summary>
		bool IsNullRec { get; }

		/// <summary>True when a field was changed since the identity was last loaded or cleared (a name typed in).</summary>
		bool IsDirty();

		/// <summary>The name as "Last, First Middle".</summary>
		string GetPrettyName();

		/// <summary>Loads the identity whose contractor ID is ContractorId; NoDataFound when none is, or it is blank.</summary>
		Result LoadByContractorId();

		/// <summary>Takes the fields of another identity (not its child records).</summary>
		void CopyFrom(IContactIdentity other);

		/// <summary>Stores a new identity; refused (DuplicateFederalTaxId) when another identity has its federal tax ID.</summary>
		Result Add();

		/// <summary>Stores the identity's own fields; refused (DuplicateFederalTaxId) as Add is.</summary>
		Result Update();

		/// <summary>Fills info with the identity's name and its latest credit rating and score.</summary>
		Result GetIdentityCreditRatingInformation(int identityKey, ref IdentityCreditScoreInformation info);

		/// <summary>Fills target with the stored licences this identity may use: its own and those of its effective licensees.</summary>
		Result GetContractorsLicenses(IContractorsLicenseCollection target);

		/// <summary>Opens a named transaction on the identity's database; this thread's saves run in it until it ends.</summary>
		Result BeginTransaction(string name);

		Result CommitTransaction(string name);

		Result RollBackTransaction(string name);
	}

	[Serializable]
	public class ContactIdentity : Component, IContactIdentity {

		private static readonly SchemaTable schema = new SchemaTable("ContactIdentity", "CONTACTIDENTITY")
			.Column("IdentityKey", "IDKEY")
			.Column("LastName", "NAMELAST")
			.Column("FirstName", "NAMEFIRST")
			.Column("MiddleName", "NAMEMID")
			.Column("Title", "TITLE")
			.Column("CustomerNumber", "CUSTOMERNO")
			.Column("IDNumber", "IDNUMBER")
			.Column("IDType", "IDTYPE")
			.Column("IDLast4", "IDLAST4")
			.Column("Birthdate", "BIRTHDATE")
			.Column("FederalTaxId", "FEDTAXID")
			.Column("StateTaxId", "STATETAXID")
			.Column("ContractorId", "CONTRACTORID")
			.Column("IsContractor", "ISCONTRACTOR")
			.Column("ExpireDate", "EXPIREDATE")
			.Computed("PrimaryDuplicate", "(SELECT d.PRIMARY_IDKEY FROM IDENTITYDUPLICATE d WHERE d.DUPLICATE_IDKEY = {0}.IDKEY)")
			.Children("Contacts", "Contact", "Identity")
			.Children("ContractorLicenses", "ContractorsLicense", "Licensee")
			.Children("DbaNames", "DbaName", "Identity")
			.Children("ContractorInsurance", "ContractorInsurance", "Insured");

		private bool dirty;
		private int collectionMaxRecords;
		private bool collectionAutoPage;
		private ContactCollection contacts = new ContactCollection();
		private LicensedRelationshipCollection licensees = new LicensedRelationshipCollection();
		private IdentityRelationshipCollection relationshipDestinations = new IdentityRelationshipCollection();
		private IdentityRelationshipCollection relationshipSources = new IdentityRelationshipCollection();
		private DbaNameCollection dbaNames = new DbaNameCollection();
		private IdentityDuplicateCollection duplicates = new IdentityDuplicateCollection();
		private IdentityDuplicateCollection explicitDuplicates = new IdentityDuplicateCollection();
		private IdentityDuplicateCollection explicitPrimaryDuplicate = new IdentityDuplicateCollection();
		private ContractorsLicenseCollection contractorLicenses = new ContractorsLicenseCollection();
		private ContractorInsuranceCollection contractorInsurance = new ContractorInsuranceCollection();
		private NotificationCollection notifications = new NotificationCollection();

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public int IdentityKey { get { return GetInt("IDKEY"); } set { SetValue("IDKEY", value); } }

		public string LastName { get { return GetString("NAMELAST"); } set { Change("NAMELAST", LastName, value); } }

		public string FirstName { get { return GetString("NAMEFIRST"); } set { Change("NAMEFIRST", FirstName, value); } }

		public string MiddleName { get { return GetString("NAMEMID"); } set { Change("NAMEMID", MiddleName, value); } }

		public string Title { get { return GetString("TITLE"); } set { Change("TITLE", Title, value); } }

		public string ContractorId { get { return GetString("CONTRACTORID"); } set { Change("CONTRACTORID", ContractorId, value); } }

		public bool IsContractor { get { return GetFlag("ISCONTRACTOR"); } set { Change("ISCONTRACTOR", IsContractor, value); } }

		public string IDNumber { get { return GetString("IDNUMBER"); } set { Change("IDNUMBER", IDNumber, value); } }

		public string IDType { get { return GetString("IDTYPE"); } set { Change("IDTYPE", IDType, value); } }

		public string IDLast4 { get { return GetString("IDLAST4"); } set { Change("IDLAST4", IDLast4, value); } }

		public string Birthdate { get { return GetString("BIRTHDATE"); } set { Change("BIRTHDATE", Birthdate, value); } }

		public string FederalTaxId { get { return GetString("FEDTAXID"); } set { Change("FEDTAXID", FederalTaxId, value); } }

		public string StateTaxId { get { return GetString("STATETAXID"); } set { Change("STATETAXID", StateTaxId, value); } }

		public string CustomerNumber { get { return GetString("CUSTOMERNO"); } set { Change("CUSTOMERNO", CustomerNumber, value); } }

		public DateTime ExpireDate { get { return GetDate("EXPIREDATE"); } set { Change("EXPIREDATE", ExpireDate, value); } }

		public int CollectionMaxRecords { set { collectionMaxRecords = value; } }

		public bool CollectionAutoPage { set { collectionAutoPage = value; } }

		/// <summary>Rows added to the trade names, licences, insurance and notifications belong to this identity.</summary>
		public ContactIdentity() {
			dbaNames.OwnedBy(this, "IDKEY");
			contractorLicenses.OwnedBy(this, "LICENSEE_IDKEY");
			contractorInsurance.OwnedBy(this, "INSURED_IDKEY");
			notifications.OwnedBy(this, "IDKEY");
		}

		public IContactCollection Contacts { get { return contacts; } }

		public ILicensedRelationshipCollection Licensees { get { return licensees; } }

		public IIdentityRelationshipCollection RelationshipDestinations { get { return relationshipDestinations; } }

		public IIdentityRelationshipCollection RelationshipSources { get { return relationshipSources; } }

		public IEnumerable<IIdentityRelationship> Relationships {
			get { return relationshipDestinations.Cast<IIdentityRelationship>().Concat(relationshipSources.Cast<IIdentityRelationship>()).ToList(); }
		}

		public IDbaNameCollection DbaNames { get { return dbaNames; } }

		public IIdentityDuplicateCollection Duplicates { get { return duplicates; } }

		public IIdentityDuplicateCollection ExplicitDuplicates { get { return explicitDuplicates; } }

		public IIdentityDuplicateCollection ExplicitPrimaryDuplicate { get { return explicitPrimaryDuplicate; } }

		public IContactIdentity UltimatePrimaryDuplicate {
			get {
				IContactIdentity top = this;
				List<int> passed = new List<int>();
				while (top.ExplicitPrimaryDuplicate.Count > 0 && !passed.Contains(top.IdentityKey)) {
					passed.Add(top.IdentityKey);
					top = ((IIdentityDuplicate)top.ExplicitPrimaryDuplicate[0]).PrimaryContact;
				}
				return top;
			}
		}

		public IIdentityDuplicate SingleExplicitPrimaryDuplicate {
			get { return explicitPrimaryDuplicate.Count > 0 ? (IIdentityDuplicate)explicitPrimaryDuplicate[0] : null; }
		}

		public IContractorsLicenseCollection ContractorLicenses { get { return contractorLicenses; } }

		public IContractorInsuranceCollection ContractorInsurance { get { return contractorInsurance; } }

		public INotificationCollection Notifications { get { return notifications; } }

		public bool IsNullRec { get { return IdentityKey <= NullDefault.IntDefault; } }

		public bool IsDirty() { return dirty; }

		public string GetPrettyName() {
			return (LastName + ", " + FirstName + " " + MiddleName).Trim(' ', ',');
		}

		/// <summary>Sets a field; a new value makes the identity dirty.</summary>
		private void Change(string columnName, object current, object value) {
			dirty |= !Equals(current, value);
			SetValue(columnName, value);
		}

		/// <summary>Loads the first identity that matches, with its child collections.</summary>
		public override Result Load(DBOperativeCollection where) {
			Result result = base.Load(where);
			if (result.IsSuccess && !result.IsNoDataFound) {
				dirty = false;
				contacts.Identity = IdentityKey;
				result += LoadChild(contacts, "Contact.Identity");
				result += LoadChild(licensees, "LicensedRelationship.LicenseProvidedFor");
				result += LoadChild(relationshipDestinations, "IdentityRelationship.Source");
				result += LoadChild(relationshipSources, "IdentityRelationship.Destination");
				result += LoadChild(dbaNames, "DbaName.Identity");
				result += LoadChild(explicitDuplicates, "IdentityDuplicate.PrimaryContact");
				result += LoadChild(explicitPrimaryDuplicate, "IdentityDuplicate.DuplicateContact");
				result += LoadChild(duplicates, "IdentityDuplicate.PrimaryContact", "IdentityDuplicate.DuplicateContact");
				result += LoadChild(contractorLicenses, "ContractorsLicense.Licensee");
				result += LoadChild(contractorInsurance, "ContractorInsurance.Insured");
				result += LoadChild(notifications, "Notification.ContactIdentity");
			}
			return result;
		}

		/// <summary>Loads the rows whose link (any of them) is this identity; only a failure is reported.</summary>
		private Result LoadChild(IComponent collection, params string[] commonIds) {
			((IComponentCollection)collection).MaxRecords = collectionMaxRecords;
			DBOperativeCollection either = new DBOperativeCollection();
			foreach (string commonId in commonIds)
				either.Add(new IDOperativeByCommonID(Family, commonId, IdentityKey));
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOpNestCollection(either, Concatinator.Or, Concatinator.And));
			Result result = collection.Load(where);
			return result.HasFailed ? result : Result.Success;
		}

		/// <summary>Empties the fields and every child collection.</summary>
		public override Result Clear() {
			Result result = base.Clear();
			dirty = false;
			foreach (IReadOnlyComponent child in new IReadOnlyComponent[] { contacts, licensees, relationshipDestinations, relationshipSources, dbaNames,
					duplicates, explicitDuplicates, explicitPrimaryDuplicate, contractorLicenses, contractorInsurance, notifications })
				result += child.Clear();
			return result;
		}

		public Result LoadByContractorId() {
			if (ContractorId.Trim().Length == 0)
				return Result.NoDataFound;
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID(Family, "ContactIdentity.ContractorId", ContractorId.Trim()));
			return Load(where);
		}

		public void CopyFrom(IContactIdentity other) {
			CopyValues((Component)other);
		}

		public override Result Add() {
			Result result = CheckFederalTaxId();
			if (result.IsSuccess)
				result += base.Add();
			return result;
		}

		/// <summary>Stores the identity's fields and its notifications as they stand: new ones added, the others
		/// updated, and stored ones no longer in the list deleted.</summary>
		public override Result Update() {
			Result result = CheckFederalTaxId();
			if (result.IsSuccess)
				result += base.Update();
			if (result.IsSuccess) {
				NotificationCollection stored = new NotificationCollection();
				result += LoadChild(stored, "Notification.ContactIdentity");
				foreach (Notification notification in stored)
					if (!notifications.Cast<INotification>().Any(n => n.NotificationKey == notification.NotificationKey))
						result += notification.Delete();
				foreach (Notification notification in notifications)
					result += notification.NotificationKey < 1000 ? notification.Add() : notification.Update();
			}
			return result;
		}

		/// <summary>Fails when another identity has this identity's federal tax ID.</summary>
		private Result CheckFederalTaxId() {
			Result result = Result.Success;
			if (FederalTaxId.Trim().Length > 0) {
				DBOperativeCollection where = new DBOperativeCollection();
				where.Add(new IDOperativeByCommonID(Family, "ContactIdentity.FederalTaxId", FederalTaxId.Trim()));
				where.Add(new IDOperativeByCommonID(Family, "ContactIdentity.IdentityKey", ComparisonOperator.NotEqual, IdentityKey));
				if (!new ContactIdentityRow().Load(where).IsNoDataFound)
					result += new Result(this, (long)ContactIdentityResultCodes.DuplicateFederalTaxId, ResultSeverity.Error,
						"Another identity has the federal tax ID " + FederalTaxId.Trim() + ".");
			}
			return result;
		}

		public Result GetIdentityCreditRatingInformation(int identityKey, ref IdentityCreditScoreInformation info) {
			Result result = Result.Success;
			ContactIdentityRow identity = new ContactIdentityRow();
			identity.IdentityKey = identityKey;
			result += identity.LoadByKey();
			CreditHistoryCollection history = new CreditHistoryCollection();
			result += history.LoadCreditHistory(identityKey, OrderByDirection.Descending);
			info.IdentityFullName = (identity.LastName + ", " + identity.FirstName + " " + identity.MiddleName).Trim(' ', ',');
			if (history.Count == 0)
				return new Result(this, (long)WarningNumber.NoDataFound, ResultSeverity.Error, "The identity has no credit history.");
			info.IdentityCreditRating = ((CreditHistory)history[0]).Rating;
			info.IdentityCreditScore = ((CreditHistory)history[0]).Score;
			return result.HasFailed ? result : Result.Success;
		}

		public Result GetContractorsLicenses(IContractorsLicenseCollection target) {
			ArrayList holders = new ArrayList { IdentityKey };
			foreach (ILicensedRelationship licensed in Licensees)
				if (licensed.IsEffective)
					holders.Add(licensed.Licensee.IdentityKey);
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID(Family, "ContractorsLicense.Licensee", ComparisonOperator.IN, holders));
			Result result = target.Load(where);
			return result.HasFailed ? result : Result.Success;
		}

		public Result BeginTransaction(string name) { return Provider.BeginTransaction(name); }

		public Result CommitTransaction(string name) { return Provider.CommitTransaction(name); }

		public Result RollBackTransaction(string name) { return Provider.RollBackTransaction(name); }

		/// <summary>The identity's row alone, without its child collections.</summary>
		[Serializable]
		private class ContactIdentityRow : Component {

			public override SchemaTable GetTheSchemaTable() { return schema; }

			public int IdentityKey { set { SetValue("IDKEY", value); } }

			public string LastName { get { return GetString("NAMELAST"); } }

			public string FirstName { get { return GetString("NAMEFIRST"); } }

			public string MiddleName { get { return GetString("NAMEMID"); } }
		}
	}

	/// <summary>
	/// Identities found by criteria on their common IDs (ContactIdentity.LastName, ...).
	/// </summary>
	public interface IContactIdentityCollection : IComponent, IReadOnlyComponent, IComponentCollection, IEnumerable {

		/// <summary>Loads the identities that match the criteria (names as typed: exactly).</summary>
		Result FindIdentity(CDBProvider provider, DBOperativeCollection where);

		/// <summary>Loads the identities whose names match those not blank: starting with them when startsWith, else
		/// exactly.</summary>
		Result LoadContactIdentities(string firstName, string lastName, string middleName, bool startsWith);
	}

	[Serializable]
	public class ContactIdentityCollection : ComponentCollection<ContactIdentity>, IContactIdentityCollection {

		public Result FindIdentity(CDBProvider provider, DBOperativeCollection where) {
			Result result = Load(where);
			return result.IsNoDataFound ? Result.Success : result;
		}

		public Result LoadContactIdentities(string firstName, string lastName, string middleName, bool startsWith) {
			ComparisonOperator match = startsWith ? ComparisonOperator.StartsWith : ComparisonOperator.Equal;
			DBOperativeCollection where = new DBOperativeCollection();
			foreach (var name in new[] { Tuple.Create("LastName", lastName), Tuple.Create("FirstName", firstName), Tuple.Create("MiddleName", middleName) })
				if (!string.IsNullOrWhiteSpace(name.Item2))
					where.Add(new IDOperativeByCommonID("Resources", "ContactIdentity." + name.Item1, match, name.Item2.Trim()));
			Result result = Load(where);
			return result.IsNoDataFound ? Result.Success : result;
		}
	}
}
