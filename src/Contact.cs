namespace Welririx.Resources {

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text.RegularExpressions;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.DynamicPortal;

	/// <summary>
	/// A contact's key and the identity it belongs to.
	/// </summary>
	public interface IContactBase {

		int ContactKey { get; set; }

		/// <summary>The identity the contact belongs to; an empty identity when it has none. Add and Update store
		/// the key it has then.</summary>
		IContactIdentity Identity { get; set; }
	}

	/// <summary>
	/// One address and its phones, belonging to an identity.
	/// </summary>
	public interface IContact : IComponent, IReadOnlyComponent, IContactBase {

		string AddressLine1 { get; set; }

		string AddressLine2 { get; set; }

		string City { get; set; }

		string State { get; set; }

		string PostalCode { get; set; }

		string Country { get; set; }

		string DayPhone { get; set; }

		string EveningPhone { get; set; }

		string FaxNumber { get; set; }

		string PagerNumber { get; set; }

		string PagerPIN { get; set; }

		string MobileNumber { get; set; }

		string EMailAddress { get; set; }

		/// <summary>A foreign address, whose phones have no local pattern.</summary>
		bool Foreign { get; set; }

		IContactType ContactType { get; }

		CorrespondenceDelivery CorrespondenceDelivery { get; set; }

		/// <summary>The contact's portal account; key 1 when it has none.</summary>
		IWebUser WebUser { get; }

		DateTime ExpireDate { get; set; }

		/// <summary>True once read from the database or stored.</summary>
		bool IsLoaded { get; }

		/// <summary>Stores a new contact of Identity; fails when the identity is not stored.</summary>
		Result Add();

		Result Update();

		Result Delete();

		/// <summary>Sets isDup when another contact of identity (in memory, or stored for a stored identity) has the
		/// same address line 1, city, state, zip and contact type; identityKey is then the identity's key.</summary>
		Result CheckDuplicateContact(ref bool isDup, ref int identityKey, IContactIdentity identity);

		/// <summary>The same check against the stored contacts of the contact's identity.</summary>
		Result CheckDuplicateContact(ref bool isDup, ref int identityKey);

		/// <summary>Stores the contact, and first its identity when that is not stored yet, in one transaction.</summary>
		Result CreateContact();

		/// <summary>Stores a new contact of its (stored) identity.</summary>
		Result addContactInfo();

		/// <summary>Stores the changed fields of the stored contact.</summary>
		Result updateContactInfo();

		/// <summary>The reference the contact is published under: its mobile number; blank when it has none.</summary>
		string ReferenceValue1 { get; }

		/// <summary>Deletes the stored contact.</summary>
		Result deleteContactInfo();

		/// <summary>True when the e-mail address is blank or looks like name@domain.tld.</summary>
		bool IsEmailValid();
	}

	[Serializable]
	public class Contact : Component, IContact {

		private static readonly SchemaTable schema = new SchemaTable("Contact", "CONTACT")
			.Column("ContactKey", "CNTCTKEY")
			.Reference("Identity", "IDKEY", "ContactIdentity")
			.Column("AddressLine1", "ADDR1")
			.Column("AddressLine2", "ADDR2")
			.Column("City", "CITY")
			.Column("State", "STATE")
			.Column("PostalCode", "POSTALCODE")
			.Column("Country", "COUNTRY")
			.Column("DayPhone", "DAYPHONE")
			.Column("EveningPhone", "EVEPHONE")
			.Column("FaxNumber", "FAX")
			.Column("PagerNumber", "PAGER")
			.Column("PagerPIN", "PAGERPIN")
			.Column("MobileNumber", "MOBILE")
			.Column("EMailAddress", "EMAIL")
			.Column("Foreign", "FOREIGNADDR")
			.Reference("ContactType", "CONTACTTYPE", "ContactType")
			.Column("CorrespondenceDelivery", "CORRDELIVERY")
			.Reference("WebUser", "WEBUSERKEY", "WebUser")
			.Column("ExpireDate", "EXPIREDATE");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public int ContactKey { get { return GetInt("CNTCTKEY"); } set { SetValue("CNTCTKEY", value); } }

		/// <summary>Read by the stored identity key on first use after a load.</summary>
		public IContactIdentity Identity {
			get { return GetReference<ContactIdentity>("IDKEY"); }
			set { SetReference("IDKEY", value); }
		}

		public string AddressLine1 { get { return GetString("ADDR1"); } set { SetValue("ADDR1", value); } }

		public string AddressLine2 { get { return GetString("ADDR2"); } set { SetValue("ADDR2", value); } }

		public string City { get { return GetString("CITY"); } set { SetValue("CITY", value); } }

		public string State { get { return GetString("STATE"); } set { SetValue("STATE", value); } }

		public string PostalCode { get { return GetString("POSTALCODE"); } set { SetValue("POSTALCODE", value); } }

		public string Country { get { return GetString("COUNTRY"); } set { SetValue("COUNTRY", value); } }

		public string DayPhone { get { return GetString("DAYPHONE"); } set { SetValue("DAYPHONE", value); } }

		public string EveningPhone { get { return GetString("EVEPHONE"); } set { SetValue("EVEPHONE", value); } }

		public string FaxNumber { get { return GetString("FAX"); } set { SetValue("FAX", value); } }

		public string PagerNumber { get { return GetString("PAGER"); } set { SetValue("PAGER", value); } }

		public string PagerPIN { get { return GetString("PAGERPIN"); } set { SetValue("PAGERPIN", value); } }

		public string MobileNumber { get { return GetString("MOBILE"); } set { SetValue("MOBILE", value); } }

		public string EMailAddress { get { return GetString("EMAIL"); } set { SetValue("EMAIL", value); } }

		public bool Foreign { get { return GetFlag("FOREIGNADDR"); } set { SetValue("FOREIGNADDR", value); } }

		public IContactType ContactType { get { return GetReference<ContactType>("CONTACTTYPE"); } }

		public CorrespondenceDelivery CorrespondenceDelivery {
			get {
				object value = GetDataValue("CORRDELIVERY");
				return value == null ? CorrespondenceDelivery.Mail : (CorrespondenceDelivery)Convert.ToInt32(value);
			}
			set { SetValue("CORRDELIVERY", value); }
		}

		public IWebUser WebUser { get { return GetReference<WebUser>("WEBUSERKEY"); } }

		public DateTime ExpireDate { get { return GetDate("EXPIREDATE"); } set { SetValue("EXPIREDATE", value); } }

		public override Result Add() {
			if (Identity.IdentityKey <= NullDefault.IntDefault)
				return new Result(this, 0, ResultSeverity.Error, "A contact can only be stored for a stored identity.");
			return base.Add();
		}

		public Result CheckDuplicateContact(ref bool isDup, ref int identityKey, IContactIdentity identity) {
			Result result = Result.Success;
			List<IContact> others = identity.Contacts.Cast<IContact>().ToList();
			if (identity.IdentityKey > NullDefault.IntDefault) {
				ContactCollection stored = new ContactCollection();
				stored.Identity = identity.IdentityKey;
				result += stored.Load();
				others.AddRange(stored.Cast<IContact>());
			}
			isDup = others.Any(other => !ReferenceEquals(other, this)
				&& (ContactKey <= NullDefault.IntDefault || other.ContactKey != ContactKey)
				&& Same(other.AddressLine1, AddressLine1) && Same(other.City, City) && Same(other.State, State)
				&& Same(other.PostalCode, PostalCode) && Same(other.ContactType.Code, ContactType.Code));
			if (isDup)
				identityKey = identity.IdentityKey;
			return result.HasFailed ? result : Result.Success;
		}

		public Result CheckDuplicateContact(ref bool isDup, ref int identityKey) {
			ContactIdentity identity = new ContactIdentity();
			identity.IdentityKey = Identity.IdentityKey;
			return CheckDuplicateContact(ref isDup, ref identityKey, identity);
		}

		public Result CreateContact() {
			if (Identity.IdentityKey > NullDefault.IntDefault)
				return Add();
			const string transaction = "Contact.CreateContact";
			Result result = Identity.BeginTransaction(transaction);
			result += Identity.Add();
			if (result.IsSuccess)
				result += Add();
			result += result.IsSuccess ? Identity.CommitTransaction(transaction) : Identity.RollBackTransaction(transaction);
			if (result.HasFailed)
				Identity.IdentityKey = NullDefault.IntDefault;
			return result;
		}

		public Result addContactInfo() {
			return Add();
		}

		public Result updateContactInfo() {
			return Update();
		}

		public string ReferenceValue1 { get { return MobileNumber; } }

		public Result deleteContactInfo() {
			return Delete();
		}

		private static bool Same(string first, string second) {
			return string.Equals(first.Trim(), second.Trim(), StringComparison.OrdinalIgnoreCase);
		}

		public bool IsEmailValid() {
			string address = EMailAddress.Trim();
			return address.Length == 0 || Regex.IsMatch(address, @"^[^@\s]+@[^@\s]+\.[A-Za-z]{2,}$");
		}
	}
}
