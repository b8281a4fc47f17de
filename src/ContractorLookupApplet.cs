/*
 * Runs a modal contractor search. InitView opens the lookup page, loads the identity for a
 * contractor id and its contacts into CompList as "Identity" and "Contacts", and saves the id in
 * state. InitialLoad then fills the name boxes and the contractor id box from them. PerformSearch
 * rebuilds criteria from the boxes, reloads "Contacts" and refreshes the grid. SelectContact
 * closes with the chosen contact's identity key, and QuitSearch closes with -1.
 */
namespace Welririx.Resources {

	using System;
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Collections;
	using Welririx.Core.Data;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Data.Paging;
	using Welririx.Core.SysConfig;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	public class ContractorLookupApplet : Welririx.UI.Web.InfoViewerApplet {


		protected override string PageUrl{ get{ return base.PagePath + "/ContractorLookup.aspx" ; } }


		public ContractorLookupApplet() : base() {}


		/// <summary>
		/// Turns an identity key into a contractor id and hands it to the string overload. A key of
		/// 1 or less is never loaded, so the id stays empty, and a no-data load also leaves it
		/// empty. For example, key 5 loads identity 5 and passes on its ContractorId, while key 0
		/// passes "". If the load fails, the window is not opened.
		/// </summary>
		public Result InitView(int identityKey) {
			string contractorId = "";
			Result RES = Result.Success;

			IContactIdentity identity = (IContactIdentity) this.NewComponent("Welririx.Resources.ContactIdentity");

			if (identityKey > 1) {
				identity.IdentityKey = identityKey;
				RES = identity.Load();
			}

			if (RES.IsSuccess) {
				if (!RES.IsNoDataFound)
					contractorId = identity.ContractorId;
				RES = this.InitView(contractorId);
			}

			return RES;

		}

		/// <summary>
		/// The window opens first; then the components that InitialLoad and PerformSearch fetch by
		/// ID are registered, so both depend on this call. Contacts load only when the contractor
		/// id found an identity, and each step's result is added into myRes.
		/// </summary>
		public Result InitView(string contractorId) {

			Result myRes = Result.Success;

			// open the window
			myRes += this.OpenModalWindow(this.PageUrl, 800, 636, "Search Contractor");

			// Look up the Identity object for this Contractor Id
			IContactIdentity identity = (IContactIdentity) this.NewComponent("Welririx.Resources.ContactIdentity");
			CompList.Add(identity, "Identity");

			IContactCollection contacts = (IContactCollection) this.NewComponent("Welririx.Resources.ContactCollection");
			CompList.Add(contacts, "Contacts");

			identity.ContractorId = contractorId;
			myRes += identity.LoadByContractorId();

			if (!myRes.IsNoDataFound) {

				DBOperativeCollection myWhere = new DBOperativeCollection();
				myWhere.Add(new IDOperativeByCommonID("Resources", "Contact.Identity", identity.IdentityKey));

				contacts.Identity = identity.IdentityKey;

				myRes += contacts.Load(myWhere);
			}

			// InitialLoad reads this value once and then clears it.
			SaveStateValue("InitialContractorId", contractorId);

			return myRes;
		}


		protected override Result InitialLoad() {

			Result res = Result.Success;

			IContactIdentity identity = (IContactIdentity) CompList.GetByID("Identity");

			// Name boxes are filled only when the registered identity's key is not 1.
			if (identity.IdentityKey != 1) {
				res += this.SetControlValue("ebLastName", identity.LastName);
				res += this.SetControlValue("ebFirstName", identity.FirstName);
				res += this.SetControlValue("ebMiddleName", identity.MiddleName);
				}
                
			SetControlValue("ebContractorId", GetStateValue("InitialContractorId"));
			ClearStateValue("InitialContractorId");

			return res;
		}



		/// <summary>
		/// Adds an SBW comparison on Contact.&lt;commonId&gt; only for a non-empty string value, so
		/// blank boxes don't narrow the search.
		/// </summary>
		private void AddWhere(DBOperativeCollection myWhere, string controlId, string commonId) {
			string val = (string) GetControlValue(controlId);
			if (val != null && val != string.Empty)
				myWhere.Add(new IDOperativeByCommonID("Resources", "Contact." + commonId, ComparisonOperator.SBW, val));
		}

		/// <summary>
		/// Only filled boxes add criteria. The contractor flag is always added, and then the
		/// collection appends identity and contact expiration criteria. The grid refreshes only
		/// after a successful load.
		/// </summary>
		public Result PerformSearch() {

			Result myRes = Result.Success;
			IContactCollection contacts = (IContactCollection) this.CompList.GetByID("Contacts");
			DBOperativeCollection myWhere = new DBOperativeCollection();


			// Add search criteria
			AddWhere(myWhere, "ebLastName", "Identity.LastName");
			AddWhere(myWhere, "ebFirstName", "Identity.FirstName");
			AddWhere(myWhere, "ebMiddleName", "Identity.MiddleName");
			AddWhere(myWhere, "ebCity", "City");
			AddWhere(myWhere, "ebState", "State");
			AddWhere(myWhere, "ebZip", "PostalCode");
			AddWhere(myWhere, "ebContractorId", "Identity.ContractorId");
			AddWhere(myWhere, "ebDayPhone", "DayPhone");


			myWhere.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.IsContractor", 'Y'));

			contacts.AddIdentityExpirationOperative(myWhere);
            contacts.AddContactExpirationOperative(myWhere);


			myRes = contacts.Load(myWhere);

			if (myRes.IsSuccess){
				//Load the grid
				GridState grid = (GridState) this.GetControlValue("ContactList");
				myRes = grid.Refresh(true);
			}

			return myRes;
		}

		protected override Result SetDefaultValues() {
			Result RES = base.SetDefaultValues();
			return RES;
		}


		protected override void CleanUpStateSettings() {
			base.CleanUpStateSettings();
		}


		protected override void SaveStateSettings(bool final) {
			base.SaveStateSettings(final);
		}


		protected override Result RetrieveStateSettings() {
			Result RES = base.RetrieveStateSettings();
			return RES;
		}


		/// <summary>
		/// Blanks every control value whose key contains "eb" anywhere, not only as a prefix. It
		/// returns the result of the last SetControlValue, or Success when no key matches.
		/// </summary>
		public virtual Result ClearForm() {
			Result RES = Result.Success;

			IDictionaryEnumerator enm = this.VContext.ControlValues.GetEnumerator();

			ArrayList delKeys = new ArrayList();

			while (enm.MoveNext()) {

				if (enm.Key.ToString().IndexOf("eb") != -1) 
					delKeys.Add(enm.Key.ToString());
			}

			//
			// clear all the variables in the collection.
			// because we have it loop to another collection
			// it prevents the error thrown when the collection
			// is changed in the middle of the loop.
			//
			foreach (object obj in delKeys) {

				RES = this.SetControlValue(obj.ToString(), "");

			}

			return RES;
		} // end ClearForm
	
		/// <summary>
		/// Closes with the identity key of the selected contact, not the grid's contact key. With
		/// no selection it shows a localized message and returns, so the window stays open.
		/// </summary>
		public void SelectContact() {
			Result RES = Result.Success;
			GridState myState = (GridState) GetControlValue(GetDecoratedName("ContactList"));
			string key = (string) myState.SelectedKey;

			if (key == null)
			{
				RES = OpenMessageBox(LoadLocalString("NoContractorSelected"));
				return;
			}

			int contactKey = int.Parse(key);

			//
			// look up the contractor and their identity.
			//
			IContact contact = (IContact) NewComponent("Welririx.Resources.Contact");
			contact.ContactKey = contactKey;
			RES = contact.LoadByKey();

			if (RES.IsSuccess) {

				RES = this.CloseModalView(true, contact.Identity.IdentityKey);

			}

		} // end SelectContact

		public Result QuitSearch() {
			Result RES = Result.Success;
            
			// Closes with -1 in place of an identity key, and the close result is discarded.
			this.CloseModalView(true, -1);

			return RES;
		}

        /// <summary>
        /// Checks the foreign.
        /// When the foreign address check box is checked it will turn off the mask behavior in all the phone boxes.
        /// </summary>
        /// <returns>result</returns>
        public Result CheckForeign()
        {
            Result res = Result.Success;
            // Replaces the masks with runs of # characters: twenty for the day and evening phones
            // and fifteen for mobile. These are queued as page commands.
            this.Page.AddCommand(new CmdSetControlAttribute("ebDayPhone", "MaskFormat", "####################"));
            this.Page.AddCommand(new CmdSetControlAttribute("ebEveningPhone", "MaskFormat", "####################"));
            this.Page.AddCommand(new CmdSetControlAttribute("ebMobilePhone", "MaskFormat", "###############"));
            return res;
        }


        /// <summary>
        /// Uncheck the foreign. This applies formating to the phone number boxes,
        /// It's very redundant, but eh...
        /// </summary>
        /// <returns></returns>
        public Result UncheckForeign()
        {
            // Joins the configured area, prefix, suffix and extension patterns into one mask,
            // which is applied to all three phone boxes.
            string pattern = ServerApplication.SysConfig.Config.CultureInfo.PhoneAreaPattern +
                             ServerApplication.SysConfig.Config.CultureInfo.PhonePrefixPattern +
                             ServerApplication.SysConfig.Config.CultureInfo.PhoneSuffixPattern +
                             ServerApplication.SysConfig.Config.CultureInfo.PhoneExtensionPattern;

            Result res = Result.Success;
            this.Page.AddCommand(new CmdSetControlAttribute("ebDayPhone", "MaskFormat", pattern));
            this.Page.AddCommand(new CmdSetControlAttribute("ebEveningPhone", "MaskFormat", pattern));
            this.Page.AddCommand(new CmdSetControlAttribute("ebMobilePhone", "MaskFormat", pattern));
            return res;
        }

	}
}
