namespace Welririx.Resources {

	using System;
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Core.Data.Paging;

	public interface IContactCollection : IComponent, IReadOnlyComponent, IComponentCollection, IEnumerable {

		/// <summary>The identity whose contacts Load() reads.</summary>
		int Identity { set; }

		new IContact this[int index] { get; }

		/// <summary>Appends a contact in memory; nothing is stored.</summary>
		Result Add(IContact contact);

		/// <summary>Takes a contact out, in memory; nothing is deleted.</summary>
		Result Remove(IContact contact);

		/// <summary>Adds: the contact's identity has no expiry date, or it is today or later.</summary>
		void AddIdentityExpirationOperative(DBOperativeCollection where);

		/// <summary>Adds: the contact has no expiry date, or it is today or later.</summary>
		void AddContactExpirationOperative(DBOperativeCollection where);

		/// <summary>Reads the selected columns (common IDs from Contact; the contact key comes first) of the contacts that
		/// match where; licensedOnly keeps those whose identity holds a licence in force (of licenseType when it is
		/// given). NoDataFound when none match.</summary>
		Result LoadContacts(DBOperativeCollection selects, DBOperativeCollection where, bool licensedOnly, string licenseType, ref DataSetPager contacts);

		/// <summary>Reads the contacts that match where, each with its identity's names (NAMELAST, NAMEFIRST, NAMEMID).</summary>
		Result GetContactAndIdentity(CDBProvider provider, DBOperativeCollection where, ref DataSetPager contacts);
	}

	[Serializable]
	public class ContactCollection : ComponentCollection<Contact>, IContactCollection {

		private int identity = NullDefault.IntDefault;

		public int Identity { set { identity = value; } }

		public override Result Load() {
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("Resources", "Contact.Identity", identity));
			return Load(where);
		}

		IContact IContactCollection.this[int index] { get { return (IContact)this[index]; } }

		public Result Add(IContact contact) { return base.Add((Contact)contact); }

		public Result Remove(IContact contact) { return base.Remove((Contact)contact); }

		public void AddIdentityExpirationOperative(DBOperativeCollection where) {
			AddNotExpired(where, "Contact.Identity.ExpireDate");
		}

		public void AddContactExpirationOperative(DBOperativeCollection where) {
			AddNotExpired(where, "Contact.ExpireDate");
		}

		public Result LoadContacts(DBOperativeCollection selects, DBOperativeCollection where, bool licensedOnly, string licenseType, ref DataSetPager contacts) {
			DBOperativeCollection all = new DBOperativeCollection();
			foreach (DBOperative criterion in where)
				all.Add(criterion);
			if (licensedOnly) {
				all.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.ContractorLicenses.IsInactive", ComparisonOperator.NotEqual, true));
				AddNotExpired(all, "Contact.Identity.ContractorLicenses.ExpireDate");
				if (!string.IsNullOrEmpty(licenseType))
					all.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.ContractorLicenses.LicenseType", licenseType));
			}
			DBOperativeCollection columns = new DBOperativeCollection();
			columns.Add(new IDOperativeByCommonID("Resources", "Contact.ContactKey"));
			foreach (DBOperative column in selects)
				columns.Add(column);
			return Query(CDBProvider.Default, columns, all, ref contacts);
		}

		public Result GetContactAndIdentity(CDBProvider provider, DBOperativeCollection where, ref DataSetPager contacts) {
			DBOperativeCollection columns = new DBOperativeCollection();
			columns.Add(new IDOperativeByCommonID("Resources", "Contact"));
			foreach (string name in new[] { "LastName", "FirstName", "MiddleName" })
				columns.Add(new IDOperativeByCommonID("Resources", "Contact.Identity." + name));
			return Query(provider, columns, where, ref contacts);
		}

		private static Result Query(CDBProvider provider, DBOperativeCollection columns, DBOperativeCollection where, ref DataSetPager contacts) {
			SqlBuilder builder = new SqlBuilder(provider);
			string criteria;
			builder.SetAllSelectColumns(columns);
			builder.SetAllWhereOperatives(where);
			return builder.ExecuteSql(out contacts, out criteria);
		}

		private static void AddNotExpired(DBOperativeCollection where, string commonId) {
			DBOperativeCollection either = new DBOperativeCollection();
			either.Add(new IDOperativeByCommonID("Resources", commonId, ComparisonOperator.IsNull));
			either.Add(new IDOperativeByCommonID("Resources", commonId, ComparisonOperator.GreaterThanOrEqual, ServerApplication.GetDateToday()));
			where.Add(new IDOpNestCollection(either, Concatinator.Or, Concatinator.And));
		}
	}
}
