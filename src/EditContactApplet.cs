namespace Welririx.Resources {

	using System;
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Collections;
	using Welririx.Core.Data;
	using Welririx.Core.Data.Paging;
	using Welririx.Core.SysConfig;
	using Welririx.Search;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	public class EditContactApplet : SearchApplet {

		/// <summary>
		/// Kept in the applet's state: ShowContactInfo sets it, BackFromUpdate uses it as the reload criteria.
		/// </summary>
		private DBOperativeCollection myWhere { get { return (DBOperativeCollection) GetStateValue("myWhere"); } set { SaveStateValue("myWhere", value); } }		// record the where parms being passed in to this applet, we'll use this to re-load the search

		private bool showClose = true;

		//
		// use these fields to display/request an Invalid contact id
		//
		private bool showSkip = false;
		private int idKey;

		protected override string PageUrl{ get{ return PagePath + "/EditContact.ascx" ; } }


		protected override Result SetDefaultValues() {
			Result res = base.SetDefaultValues();

			// Add a new component to the CompList for containing a new Contact.
			CompList.Add("Welririx.Resources.ContactCollection", "Contacts");
			CompList.Add("Welririx.Resources.Contact", "newContact");
			CompList.Add("Welririx.Resources.ContactIdentity", "newIdentity");
			
			return res;
		}

		protected override void CleanUpStateSettings() {
			base.CleanUpStateSettings();
		}

		public Result InitView(bool skip, bool close, Hashtable newRec) {
			return InitView(skip, close, newRec, false);
		}

		public Result InitView(bool skip, bool close, Hashtable newRec, bool straightThroughAdd) {

			return (base.InitView());

		}

		protected override Welririx.Core.Result InitialLoad() { 
			Result RES = Result.Success;
			// An exception here is shown in an error box, and RES is still returned as Success.
			try {
				RES = base.InitialLoad();
			} catch (Exception ex) {
				OpenErrorBox(ex);
			}
			return RES;
		}

		// show current user's contact information
		public Result ShowContactInfo() {

			Result myRes = Result.Success;
			
			IContact newContact = (IContact) CompList.GetByID("newContact");

			
			// Get the selected identity
			TreeSelectionState state = GetControlValue("IdentityList") as TreeSelectionState;
			// now this is a create, so you don't require the id.

			//
			// its possible it is 0 that we need to get.. for re-usability.
			//
			idKey = int.Parse(state.ActionNodeId);

			// Retrieve contact data for this identity
			IContactCollection contCol = (IContactCollection) CompList.GetByID("Contacts");
			// Clearing first stops contacts of the previously chosen identity from lingering.
			contCol.Clear();

			// An action node of 0 skips the load, so only the blank contact is shown.
			if (idKey != 0) {

				contCol.Identity = idKey;
				myWhere = new DBOperativeCollection();
				myWhere.Add(new IDOperativeByCommonID("Resources", "Contact.Identity", idKey));

				myRes = contCol.Load();

			}
			if (myRes.IsSuccess){
				// Add an "empty" contact to the collection(the looping expression in the EditControl
				// lets us display one contact per bag.  Adding a new Contact allows us to display an additional
				// empty bag(for a contact that doesn't exist yet).
				myRes = contCol.Add(newContact);
			}
			return myRes;
		}

		public void CarryOverChanges() {
			// The string "0" is passed back to the caller as the key.
			CloseModalView(true, "0");
		}


		public void CancelChanges() {
			CloseModalView();
		}
	
		public void SelectContact() {
			GridState contactList = (GridState) GetControlValue("ContactList");

			string key = (string) contactList.SelectedKey;


			// Keys below 2 are rejected as if nothing were selected. A non-numeric key throws in
			// int.Parse.
			if (key == null || int.Parse(key) < 2)
			{
				OpenMessageBox("Select a contact.");
				return;
			}

			CloseModalView(true, key);
		}


		public Result AddContactId(params object[] obj) {

			Result RES = Result.Success;

			//components 
			IContactIdentity newIdentity = (IContactIdentity) CompList.GetByID("newIdentity");
			IContact newContact = (IContact) CompList.GetByID("newContact");

			// Without this access the method returns Success with no message and saves nothing.
			if (! CurrentUser.HasAccess(1577))
				return RES;


			// The identity is copied before the type check, so both paths save the same identity.
			newContact.Identity.CopyFrom(newIdentity);


			// With no contact type, nothing is saved. The confirm view is shown, its save button
			// is made visible and the close button is disabled.
			if (newContact.ContactType.Code == "" || newContact.ContactType.Code == null) {

				SwapView("EditContact", PagePath + "/EditControlConfirm.ascx");

				Page.AddCommand(new CmdSetInternalButtonVisible("ContactNavigation", "btnSave", true));
				Page.AddCommand(new CmdSetInternalButtonDisabled("ContactNavigation", "closeWin", true));

			}
			else {
				RES = Rule_SaveContact();
			}

			return RES;

		}

		public Result Rule_SaveContact(params object[] obj) {
			Result RES = Result.Success;

			IContact newContact = (IContact) CompList.GetByID("newContact");

			// If validation fails, nothing is created, Success is returned and the window stays
			// open.
			if (ValidatePageControls()) {

				RES = newContact.CreateContact();

				if (RES.IsSuccess) {
					CloseModalView(true, newContact.ContactKey.ToString());
				}
				else OpenMessageBox(RES.Description);
			}

			return RES;
		}

		public override Result PerformSearch() {
			return base.PerformSearch();
		}


		public Result AddContact(params object[] obj) {
			Result RES = Result.Success;

			IContact newContact = (IContact) CompList.GetByID("newContact");


			if (! CurrentUser.HasAccess(1578))
				return RES;


			// The first argument must be a numeric string. With no arguments nothing is saved, yet
			// the window still closes with the current ContactKey.
			if (obj.Length > 0) {

				int identityId = Int32.Parse((string) obj[0]);


				if (RES.IsSuccess) {
					
					newContact.Identity.IdentityKey = identityId;

					// An empty contact type defaults to "Home".
					if (newContact.ContactType.Code == "" || newContact.ContactType.Code == null)
						newContact.ContactType.Code = "Home";

					RES = newContact.addContactInfo();
				}
				
			}	

			//
			// close if success only, otherwise display a message box warning.
			//
			if (RES.IsSuccess) {
				CloseModalView(true, newContact.ContactKey.ToString());
			}
			else OpenMessageBox(RES.Description);
				

			return RES;
		}


		public Result UpdateContact() {
			Result RES = Result.Success;

			if (! CurrentUser.HasAccess(1580))
				return RES;


			GridState contactList = (GridState) GetControlValue("ContactList");

			
			string key = (string) contactList.SelectedKey;
			
			string title = "";
			ServerApplication.Strings.LoadLocalString(ref title, this, "OpenContact");
			
			CallChildApplet("Welririx.Resources.UpdateContactApplet", new EventDelegate(this.BackFromUpdate), "Open Contact Information", key);

			return RES;
		}


		//
		// Always uses the instanced load.
		//
		public Result BackFromUpdate(params object[] obj) {
			Result RES = Result.Success;

			// check to see if anything has changed?
			IContact returnedContact = GetStateValue("ReturnedValue") as IContact;
			// The value is cleared at once so that a later return does not pick it up again.
			ClearStateValue("ReturnedValue");

            if (returnedContact != null) {

			    //do the reload here..
			    DataSetPager pager = null;

			    IContactCollection contacts = (IContactCollection) CompList.GetByID("Contacts");

			    RES = contacts.GetContactAndIdentity(CurrentUser.GetProvider(), myWhere, ref pager);

			    if (RES.IsSuccess) {

					//Load the grid
					GridState contactGrid = (GridState) GetControlValue("ContactList");

					// Clearing first makes the reload replace the grid rows instead of appending
					// to them.
					contactGrid.ClearData();
                    contactGrid.AddData(pager.Tables[0]);
			    }
			}

			return RES;
		} // end BackFromUpdate


		public Result DeleteContact() {
			Result RES = Result.Success;

			if (! CurrentUser.HasAccess(1580))
				return RES;

			GridState contactList = (GridState) GetControlValue("ContactList");

			// Only the first deleted key is handled. An empty DeletedKeys list throws here.
			int deletedKey = Int32.Parse((string) contactList.DeletedKeys[0]);

			IContact deletedContact = (IContact) NewComponent("Welririx.Resources.Contact", CurrentUser);
            deletedContact.ContactKey = deletedKey;

			RES = deletedContact.Load();

			if (RES.IsSuccess) {
				// Deletion runs only if the contact loaded.
				RES = deletedContact.deleteContactInfo();
			}

			if (RES.IsSuccess) {

				IContactCollection contacts = (IContactCollection) CompList.GetByID("Contacts");

				foreach (IContact contact in contacts) {

					if (contact.ContactKey == deletedKey) {
							RES = contacts.Remove(contact);
							// Returning right after Remove keeps the loop from going on over the
							// changed collection.
							return RES;
					}
				}
			}
				
			return RES;
		}
	}
}
