// Stand-in for the sibling module Welririx.Property: addresses and the links between an address and the contacts
// who own or live there, on its own tables ADDRESS and ADDRESSCONTACTLINK (Modules.sql). Only what the contact module
// calls. A link's contact is read from the contact module's own table by key.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Property
{
	public interface IAddress : IComponent, IReadOnlyComponent
	{
	}

	[Serializable]
	public class Address : Component, IAddress
	{
		private static readonly SchemaTable schema = new SchemaTable("Address", "ADDRESS")
			.Column("AddressKey", "ADDRESSKEY")
			.Column("Block", "BLOCK");

		public override SchemaTable GetTheSchemaTable() { return schema; }
	}

	/// <summary>A contact as the property module sees it: its key and its identity's names.</summary>
	[Serializable]
	public class LinkedContact : Component
	{
		private static readonly SchemaTable schema = new SchemaTable("LinkedContact", "CONTACT")
			.Column("ContactKey", "CNTCTKEY")
			.Reference("Identity", "IDKEY", "LinkedIdentity");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public int ContactKey { get { return GetInt("CNTCTKEY"); } set { SetValue("CNTCTKEY", value); } }

		public LinkedIdentity Identity { get { return GetReference<LinkedIdentity>("IDKEY"); } }
	}

	[Serializable]
	public class LinkedIdentity : Component
	{
		private static readonly SchemaTable schema = new SchemaTable("LinkedIdentity", "CONTACTIDENTITY")
			.Column("IdentityKey", "IDKEY")
			.Column("FirstName", "NAMEFIRST")
			.Column("LastName", "NAMELAST");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public string FirstName { get { return GetString("NAMEFIRST"); } }

		public string LastName { get { return GetString("NAMELAST"); } }
	}

	public interface IAddressContactLink : IComponent, IReadOnlyComponent
	{
		bool IsOwner { get; }

		bool IsOccupant { get; }

		LinkedContact Contact { get; }

		DateTime OwnerToDate { get; }

		DateTime OccupantToDate { get; }
	}

	/// <summary>An owner or occupant of an address; an end date of DateTime(1,1,1) is open.</summary>
	[Serializable]
	public class AddressContactLink : Component, IAddressContactLink
	{
		private static readonly SchemaTable schema = new SchemaTable("AddressContactLink", "ADDRESSCONTACTLINK")
			.Column("LinkKey", "LINKKEY")
			.Reference("Address", "ADDRESSKEY", "Address")
			.Reference("Contact", "CNTCTKEY", "LinkedContact")
			.Column("IsOwner", "ISOWNER")
			.Column("IsOccupant", "ISOCCUPANT")
			.Column("OwnerFromDate", "OWNERFROMDATE")
			.Column("OwnerToDate", "OWNERTODATE")
			.Column("OccupantFromDate", "OCCUPANTFROMDATE")
			.Column("OccupantToDate", "OCCUPANTTODATE");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public bool IsOwner { get { return GetFlag("ISOWNER"); } }

		public bool IsOccupant { get { return GetFlag("ISOCCUPANT"); } }

		public LinkedContact Contact { get { return GetReference<LinkedContact>("CNTCTKEY"); } }

		public string FirstName { get { return Contact.Identity.FirstName; } }

		public string LastName { get { return Contact.Identity.LastName; } }

		public DateTime OwnerFromDate { get { return GetDate("OWNERFROMDATE"); } }

		public DateTime OwnerToDate { get { return GetDate("OWNERTODATE"); } }

		public DateTime OccupantFromDate { get { return GetDate("OCCUPANTFROMDATE"); } }

		public DateTime OccupantToDate { get { return GetDate("OCCUPANTTODATE"); } }
	}

	public interface IAddressContactLinkCollection : IComponent, IReadOnlyComponent, IComponentCollection, IEnumerable
	{
	}

	/// <summary>The links of one address (Address, for Load()), or those that criteria find.</summary>
	[Serializable]
	public class AddressContactLinkCollection : ComponentCollection<AddressContactLink>, IAddressContactLinkCollection
	{
		public int Address { get; set; }

		public override Result Load()
		{
			var where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("Property", "AddressContactLink.Address", Address));
			return Load(where);
		}
	}
}
