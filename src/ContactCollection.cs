namespace Welririx.Resources {

	using System;
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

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

		private static void AddNotExpired(DBOperativeCollection where, string commonId) {
			DBOperativeCollection either = new DBOperativeCollection();
			either.Add(new IDOperativeByCommonID("Resources", commonId, ComparisonOperator.IsNull));
			either.Add(new IDOperativeByCommonID("Resources", commonId, ComparisonOperator.GreaterThanOrEqual, ServerApplication.GetDateToday()));
			where.Add(new IDOpNestCollection(either, Concatinator.Or, Concatinator.And));
		}
	}
}
