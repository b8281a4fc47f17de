namespace Welririx.Resources {

	using System;

	/// <summary>
	/// How a contact wants to receive correspondence.
	/// </summary>
	public enum CorrespondenceDelivery {
		Mail = 0,
		Email = 1,
		Both = 2
	}

	/// <summary>
	/// Access rights of the contact screens.
	/// </summary>
	public enum SecurityItem {
		CommentUpdateAccess = 1573,
		CommentInsertAccess = 1574,
		UpdateWebUserAccessPermission = 1575
	}

	/// <summary>
	/// The settings the address-certification service is called with.
	/// </summary>
	[Serializable]
	public class CASSSetup {
	}
}
