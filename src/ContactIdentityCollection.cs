namespace Welririx.Resources {

	using System;
	using Welririx.Core.Business;

	/// <summary>
	/// Identities found by criteria (the contact picker of an identity searches them).
	/// </summary>
	[Serializable]
	public class ContactIdentityCollection : ComponentCollection<ContactIdentity> {
	}
}
