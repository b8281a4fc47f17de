/*
 * Runs the create-and-update page for one contact identity and its child records: contacts,
 * relationships, duplicates, DBA names, contractor licenses, licensed contacts, insurance,
 * notifications, entitlement and credit data. SetDefaultValues registers the identity in CompList
 * and seeds per-kind temporary-key counters and pending-delete collections in page state, which
 * the state-settings overrides carry across postbacks. InitView decides between new and existing
 * and opens the window, and InitialLoad reloads the record and sets read-only or edit mode. For an
 * existing identity, each child change is written at once by a transactional Update...Links
 * method. For a new one, AddNewIdentity writes everything together through AddAllRecords.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Security;
using Welririx.Core.Error;
using Welririx.Core.Business;

using Welririx.DynamicPortal;
using Welririx.Security.Authentication;
using Welririx.Security.Authorization;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Data;
using Welririx.UI.Web.Security;

using Welririx.Contact.Identity.Version2;
using Welririx.Core.DynamicFramework;
using Welririx.Billing;

namespace Welririx.Resources
{    
    // Begin Class UpdateIdentityApplet
    public class UpdateIdentityApplet: InfoViewerApplet
    {		
        /// <summary>
        /// Component name SetDefaultValues passes to NewComponent to build the entitlement contact.
        /// The next constant names the collection GetEntitlementRecord creates fresh on each
        /// lookup. The single entitlement object lives in CompList under m_ENTITLEMENTCONTACT.
        /// </summary>
        private const string m_ENTITLEMENTMoniker = "Welririx.Billing.EntitlementContact";
        private const string m_ENTITLEMENTSMoniker = "Welririx.Billing.EntitlementContactCollection";
        /// <summary>
        /// CompList id of the shared entitlement contact. The setup callbacks,
        /// GetEntitlementRecord, UpdateContactLinks and AddAllRecords all look it up under this id,
        /// so they read and write the same instance.
        /// </summary>
        private const string m_ENTITLEMENTCONTACT = "EntitlementContact";

		#region COMPONENT LIST IDS
		/// <summary>
		/// CompList ids. The Identity property resolves the first. LoadAndDisplayCreditInformation
		/// loads credit history into the second. RefreshLicensesTab fills the third through
		/// Identity.GetContractorsLicenses before refreshing the available-licenses grid.
		/// </summary>
		private const string IdentityCompListId = "Identity";
        private const string CreditHistoryCompListId = "CreditHistoryCollection";
        private const string AvailableLicensesCompListId = "AvailableLicenses";
		#endregion
		
		#region CONSTANTS
		/// <summary>
		/// Each kind of child record has a Count key and a Delete key. Count holds the last
		/// temporary key handed out; it is seeded to 1 and incremented before use, so the first new
		/// item gets key 2. Delete holds a collection of stored rows queued for deletion, which the
		/// matching Update...Links method deletes and then clears after a commit.
		/// </summary>
		private const string _ContactCountStateId = "ContactCount";
		private const string _ContactDeleteStateId = "DeleteContacts";

		private const string _RelationshipCountStateId = "RelationshipCount";
		private const string _RelationshipDeleteStateId = "DeleteRelationships";

		private const string _DuplicateCountStateId = "DuplicateCount";
		private const string _DuplicateDeleteStateId = "DeleteDuplicates";

		private const string _DbaNameDeleteStateId = "DeleteDbaNames";
		private const string _DbaNameCountStateId = "DbaNameCount";

		private const string _LicenseDeleteStateId = "DeleteLicenses";
		private const string _LicenseCountStateId = "LicenseCount";

		private const string _InsuranceDeleteStateId = "DeleteInsurances";
		private const string _InsuranceCountStateId = "InsuranceCount";

        private const string _LicensedContactDeleteStateId = "DeleteLicensedContacts";
        private const string _LicensedContactCountStateId = "LicensedContactCount";

        /// <summary>
        /// These three flags map one to one to the visibility of lblSetupEntitlement,
        /// lblNotSetupEntitlement and lblShowEntitlement in RefreshFinancialTab. InitialLoad,
        /// GetEntitlementRecord and OnCloseSetupEntitlement set them in combinations.
        /// </summary>
        private const string _NotSetupEntitlementStateId = "NotSetupEntitlement";
        private const string _ShowSetupEntitlementStateId = "ShowSetupEntitlement";
        private const string _SetupEntitlementStateId = "SetupEntitlement";

        /// <summary>
        /// Backs IsModified. OnAddContact and the seven-argument InitView set it when a new
        /// identity gains a contact. UpdateIdentity clears it after a successful save, and
        /// CancelChanges reads it to decide whether to ask before closing.
        /// </summary>
        private const string _IsModifiedStateId = "Modified";
		#endregion
		
		#region GRID IDS
		/// <summary>
		/// Seeded true in SetDefaultValues. InitialLoad sets it false when the contacts grid has a
		/// Contact.ContactType column that is not marked required, and CleanUpStateSettings removes
		/// it.
		/// </summary>
		private const string STATE_VARIABLE_CONTACT_TYPE_REQUIRED = "CTypeRequired";
		/// <summary>
		/// Grid ids are undecorated. GetGridState and RefreshRelationshipsTab pass them through
		/// GetDecoratedName before lookup. The contact, relationship and duplicate delete handlers
		/// instead use GetControlValueContaining with the raw id.
		/// </summary>
		private const string _ContactGridID = "gdContact";
		private const string _RelationshipsGridID = "gdRelationships";
		/// <summary>
		/// Second relationships grid, filled by RefreshRelationshipsTab with the relationships of
		/// the identity's ultimate primary duplicate.
		/// </summary>
		private const string _DuplicateRelationshipsGridID = "gdRelationships2";
		private const string _DuplicatesGridId = "gdDuplicates";
        private const string _DbaNamesGridId = "gdDba";
		private const string _LicenseGridId = "gdLicenses";
        private const string _AvailableLicensesGridId = "_gridAvailableLicenses";
        private const string _LicensedContactsGridId = "gdLicensedContacts";
		private const string _InsurancesGridId = "gdInsurance";
        /// <summary>
        /// The grid-row overrides match this id with Contains rather than equality, so a decorated
        /// or prefixed grid id still gets the notification rule.
        /// </summary>
        private const string _NotificationsGridId = "gdNotifications";
		#endregion

		#region ACCESS IDS

		/// <summary>
		/// Access id checked before the credit history child applet opens and before credit
		/// information is loaded or shown.
		/// </summary>
		private const int accid_CreditHistory_View = 35596;

		#endregion

        /// <summary>
        /// True when the page edits an identity not yet stored. It decides whether child edits are
        /// written immediately (false) or held in memory until AddNewIdentity (true), and whether
        /// OpenWindow opens a modal window. It round-trips through the "isNew" state key.
        /// </summary>
        bool _IsNew = false;
        /// <summary>
        /// Identity key as text, round-tripped under "currentNode". LoadIdentityRecord and
        /// AddNewIdentity set it, and InitialLoad and the credit methods parse it.
        /// LoadIdentityRecord stores "999" in place of "1".
        /// </summary>
        string _CurrentKey = null;
        #region Properties

        /// <summary>
        /// Each read looks the component up again in CompList. Every method therefore works on the
        /// one instance SetDefaultValues registered, and child collections changed in one handler
        /// are seen by the next.
        /// </summary>
        IContactIdentity Identity  
        {
            get { return (IContactIdentity) CompList.GetByID(IdentityCompListId); }
        }

        /// <summary>
        /// The getter unboxes the state value, so it depends on SetDefaultValues having stored
        /// false under this key first.
        /// </summary>
        private bool IsModified
        {
            get { return (bool)GetStateValue(_IsModifiedStateId); }
            set { SaveStateValue(_IsModifiedStateId, value); }
        }
        #endregion //Properties
        /// <summary>
        /// OpenWindow appends a title query string to this URL for existing records and uses it
        /// unchanged for the modal window.
        /// </summary>
        protected override string PageUrl
        {
            get { return (this.PagePath + "/BrowserUpdateIdentity.aspx"); }
        }
        /// <summary>
        /// Runs once when the applet starts. The identity must be added to CompList before
        /// DisablePagingOnChildCollections, because that method reads it back from there. If
        /// NewComponent returns something that is not an IEntitlementContact, the as-cast yields
        /// null and an error result is appended, but every other default is still stored.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();

            // Page-level validation is turned off here, and the save paths call
            // ValidatePageControls themselves before writing.
            this.PageValidationMode = PageValidationMode.NoValidation;

            this.CompList.Add("Welririx.Resources.ContactIdentity", IdentityCompListId);
            DisablePagingOnChildCollections();

            this.CompList.Add("Welririx.Resources.CreditHistoryCollection", CreditHistoryCompListId);

            this.CompList.Add("Welririx.Resources.ContractorsLicenseCollection", AvailableLicensesCompListId);


            // Every counter starts at 1. After three new contacts the counter reads 4 and the
            // contacts carry keys 2, 3 and 4. The Update...Links methods Add keys below 1000 and
            // Update or Delete keys of 1000 and above.
            SaveStateValue(_ContactCountStateId, 1);
            SaveStateValue(_DuplicateCountStateId, 1);
            SaveStateValue(_RelationshipCountStateId, 1);

            SaveStateValue(_DbaNameCountStateId, 1);
            SaveStateValue(_LicenseCountStateId, 1);
            SaveStateValue(_LicensedContactCountStateId, 1);
            SaveStateValue(_InsuranceCountStateId, 1);

            // Each empty collection stored here is the pending-delete queue for its kind. The
            // Delete... handlers append stored copies to it, and the matching Update...Links
            // method deletes them inside its transaction.
            IContactCollection contacts = (IContactCollection)NewComponent("Welririx.Resources.ContactCollection", CurrentUser);
            SaveStateValue(_ContactDeleteStateId, contacts);

            IIdentityRelationshipCollection identityRelationships = (IIdentityRelationshipCollection)NewComponent("Welririx.Resources.IdentityRelationshipCollection", CurrentUser);
            SaveStateValue(_RelationshipDeleteStateId, identityRelationships);

            IIdentityDuplicateCollection identityDuplicates = (IIdentityDuplicateCollection)NewComponent("Welririx.Resources.IdentityDuplicateCollection", CurrentUser);
            SaveStateValue(_DuplicateDeleteStateId, identityDuplicates);

            IDbaNameCollection identityDbaNames = (IDbaNameCollection)NewComponent("Welririx.Resources.DbaNameCollection", CurrentUser);
            SaveStateValue(_DbaNameDeleteStateId, identityDbaNames);

            IContractorsLicenseCollection identityLicenses = (IContractorsLicenseCollection)NewComponent("Welririx.Resources.ContractorsLicenseCollection", CurrentUser);
            SaveStateValue(_LicenseDeleteStateId, identityLicenses);

            IContractorInsuranceCollection identityInsurance = (IContractorInsuranceCollection)NewComponent("Welririx.Resources.ContractorInsuranceCollection", CurrentUser);
            SaveStateValue(_InsuranceDeleteStateId, identityInsurance);

            ILicensedRelationshipCollection identityLicenseRelationship = (ILicensedRelationshipCollection)NewComponent("Welririx.Resources.LicensedRelationshipCollection", CurrentUser);
            SaveStateValue(_LicensedContactDeleteStateId, identityLicenseRelationship);

            SaveStateValue(_IsModifiedStateId, false);
            SaveStateValue(STATE_VARIABLE_CONTACT_TYPE_REQUIRED, true);

            // All three entitlement labels start visible. InitialLoad, and for stored identities
            // GetEntitlementRecord, overwrite these flags to the combination that applies.
            SaveStateValue(_NotSetupEntitlementStateId, true);
            SaveStateValue(_ShowSetupEntitlementStateId, true);
            SaveStateValue(_SetupEntitlementStateId, true);

            // RetrieveStateSettings unboxes this value on every postback, so it must exist from
            // the start. SaveStateSettings later writes back whatever InitView decided.
            SaveStateValue("isNew", true);

            // An as-cast, so a component of the wrong type is reported as an error rather than
            // throwing.
            IEntitlementContact entitlementContact = NewComponent(m_ENTITLEMENTMoniker, this.CurrentUser) as IEntitlementContact;
            if (entitlementContact != null)
            {
                CompList.Add(entitlementContact, m_ENTITLEMENTCONTACT);
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL EntitlementContact component in SetDefaultValues().");
            }

            return result;
        }

        /// <summary>
        /// Sets MaxRecords to 0 on the identity's contact, licensee, relationship, DBA, duplicate,
        /// license and insurance collections. This is the same value LoadIdentityRecord later gives
        /// CollectionMaxRecords, together with CollectionAutoPage false.
        /// </summary>
        private void DisablePagingOnChildCollections()
        {
            IContactIdentity contactId = (IContactIdentity)CompList.GetByID(IdentityCompListId);
            contactId.Contacts.MaxRecords = 0;
            contactId.Licensees.MaxRecords = 0;
            contactId.RelationshipDestinations.MaxRecords = 0;
            contactId.RelationshipSources.MaxRecords = 0;
            contactId.DbaNames.MaxRecords = 0;
            contactId.Duplicates.MaxRecords = 0;
            contactId.ContractorLicenses.MaxRecords = 0;
            contactId.ContractorInsurance.MaxRecords = 0;
            contactId.ExplicitDuplicates.MaxRecords = 0;
            contactId.ExplicitPrimaryDuplicate.MaxRecords = 0;
        }

        /// <summary>
        /// This will load the state settings from the state.
        /// It will also set up default values for parameters.
        /// Override this method to add additional loading behavior.
        /// </summary>
        /// <returns>Result indicating the success of the operation.</returns>
        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();

            // "currentNode" may hold null for a new identity, and the string cast accepts that.
            // "isNew" is unboxed to bool, so it relies on the value SetDefaultValues seeded.
            _CurrentKey = (string)GetStateValue("currentNode");
            _IsNew = (bool)GetStateValue("isNew");

            return result;
        }


        /// <summary>
        /// This will save the state settings to the state.
        /// Override this method to add additional saving behavior.
        /// </summary>
        protected override void SaveStateSettings(bool final)
        {
            // The base settings are saved first, then the two fields this applet keeps outside
            // state between requests.
            base.SaveStateSettings(final);


            SaveStateValue("currentNode", _CurrentKey);
            SaveStateValue("isNew", _IsNew);
        }

        protected override void CleanUpStateSettings()
        {
            // Removes every key SetDefaultValues seeded, plus "currentNode", before the base
            // cleanup runs.
            ClearStateValue("isNew");
            ClearStateValue("currentNode");

            ClearStateValue(_ContactCountStateId);
            ClearStateValue(_ContactDeleteStateId);

            ClearStateValue(_DuplicateCountStateId);
            ClearStateValue(_DuplicateDeleteStateId);

            ClearStateValue(_DbaNameCountStateId);
            ClearStateValue(_DbaNameDeleteStateId);

            ClearStateValue(_LicenseCountStateId);
            ClearStateValue(_LicenseDeleteStateId);

            ClearStateValue(_RelationshipCountStateId);
            ClearStateValue(_RelationshipDeleteStateId);

            ClearStateValue(_LicensedContactCountStateId);
            ClearStateValue(_LicensedContactDeleteStateId);

            ClearStateValue(_InsuranceCountStateId);
            ClearStateValue(_InsuranceDeleteStateId);

            ClearStateValue(_IsModifiedStateId);
            ClearStateValue(STATE_VARIABLE_CONTACT_TYPE_REQUIRED);

            ClearStateValue(_NotSetupEntitlementStateId);
            ClearStateValue(_ShowSetupEntitlementStateId);
            ClearStateValue(_SetupEntitlementStateId);

            base.CleanUpStateSettings();
        }


        #region New Use Cases

        /// <summary>
        /// Converts the key to text and defers to the string overload, so 42 is handled as "42".
        /// </summary>
        public Result InitView(int identityKey)
        {
            return InitView(identityKey.ToString());
        }

        public virtual Result InitView(string identityKey)
        {
            // The null and empty checks short-circuit before int.Parse, so only non-empty text is
            // parsed. Text that is not a number throws FormatException here, before any access
            // check. The KnownIdentityKeys.New value also marks the record as new.
            if (identityKey == null ||
                identityKey == string.Empty ||
                int.Parse(identityKey) == (int)KnownIdentityKeys.New)
            {
                _IsNew = true;
            }
            else
            {
                _IsNew = false;
            }

            Result result = Result.Success;
            // Without Search access nothing is loaded and no window opens, but the method still
            // returns Success. For a stored key, a failed load is returned and the window stays
            // closed.
            if (CurrentUser.HasAccess((int)ContactIdentityAccessCodes.Search) == true)
            {
                if (_IsNew == false)
                {
                    result = LoadIdentityRecord(identityKey);
                }

                if (result.IsSuccess)
                {
                    this.OpenWindow();
                }
            }

            return result;
        }

        public Result InitView(string firstName, string lastName, string middleName)
        {
            // Name-only overload. It chains through the five-argument version with an empty title
            // and no initial contact.
            return InitView(firstName, lastName, middleName, String.Empty, null);
        }

        public Result InitView(string firstName, string lastName, string middleName, string title, IContact newContact)
        {
            // Fills the contractor id and flag with NullDefault values and forwards to the
            // seven-argument overload, which does the work.
            return this.InitView(firstName, lastName, middleName, title, NullDefault.StringDefault, NullDefault.BoolDefault, newContact);
        }

        /// <summary>
        /// Always treats the record as new and writes the given names, title and contractor fields
        /// onto the identity in CompList before opening the modal window. The assignment from
        /// OpenWindow replaces the result gathered from SetIsAgencyContractorAttribute.
        /// </summary>
        public Result InitView(string firstName, string lastName, string middleName, string title, string contractorId, bool isContractor, IContact newContact)
        {
            Result result = Result.Success;
            _IsNew = true;
            if (CurrentUser.HasAccess((int)ContactIdentityAccessCodes.Search) == true)
            {
                IContactIdentity myIdentity = this.Identity;
                myIdentity.FirstName = firstName;
                myIdentity.MiddleName = middleName;
                myIdentity.LastName = lastName;
                myIdentity.Title = title;
                myIdentity.ContractorId = contractorId;
                result += SetIsAgencyContractorAttribute(isContractor);
                myIdentity.IsContractor = isContractor;

                result = OpenWindow();
                if (newContact != null)
                {
                    // A supplied contact takes the next temporary contact key. With the counter at
                    // 1 it becomes contact 2. It is added to the identity in memory, and
                    // IsModified is set so CancelChanges asks before discarding it.
                    int newKey = (int)GetStateValue(_ContactCountStateId);
                    newKey++;
                    SaveStateValue(_ContactCountStateId, newKey);

                    newContact.ContactKey = newKey;
                    myIdentity.Contacts.Add(newContact);
                    this.IsModified = true;
                }
            }

            return result;
        }

        public Result InitView(string firstName, string lastName, string middleName, string title, string contractorId, bool isContractor)
        {
            // Same as the seven-argument overload without an initial contact.
            return InitView(firstName, lastName, middleName, title, contractorId, isContractor, null);
        }
        
        public Result InitView(string firstName, string lastName, string middleName, IContact newContact)
        {
            // Name plus contact overload. It supplies an empty title.
            return InitView(firstName, lastName, middleName, String.Empty, newContact);
        }

        public Result InitView(string firstName, string lastName, string middleName, string title)
        {
            // Name plus title overload with no initial contact.
            return InitView(firstName, lastName, middleName, title, null);
        }

        public Result InitView(string dummy, string identityKey)
        {
            // The first argument is ignored and the key is handled as in InitView(string).
            return InitView(identityKey);
        }

        /// <summary>
        /// For key "1" it stores "999" as the current key and returns Success without loading
        /// anything. Any other key is parsed, so non-numeric text throws. The identity is then
        /// loaded with the record cap set to 0 and automatic paging off. The load result is
        /// returned to InitView.
        /// </summary>
        private Result LoadIdentityRecord(string identityKey)
        {
            // load contact information
            Result result = Result.Success;
            _CurrentKey = identityKey;
            if (identityKey == "1")
                _CurrentKey = "999";
            else
            {
                IContactIdentity myIdentity = this.Identity;
                myIdentity.IdentityKey = int.Parse(_CurrentKey);
                myIdentity.CollectionMaxRecords = 0;
                myIdentity.CollectionAutoPage = false;
                result = myIdentity.Load();
            }
            return result;
        }

        /// <summary>
        /// A new identity opens in a modal window titled with the CreateContact string. An existing
        /// one opens in a normal window with the UpdateContact string passed in the query string.
        /// Both use the same 825 by 557 size.
        /// </summary>
        private Result OpenWindow()
        {
            string title = String.Empty;
            if (_IsNew)
                 title = LoadLocalString("CreateContact");
            else title = LoadLocalString("UpdateContact");

            if (_IsNew)
                 return OpenModalWindow(this.PageUrl, 825, 557, title);
            else return OpenWindow(this.PageUrl + "?title=" + title, 825, 557);
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Runs on the first page load. A stored identity is reloaded, its entitlement state is
        /// read, Save is hidden and the group box fields are disabled, so the page starts read-only
        /// until Edit. A new identity is reloaded only when _CurrentKey holds a real key, and Edit
        /// is hidden. Both paths then detect whether contact type is required, and new identities
        /// get their entitlement flags.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            if (!_IsNew)
            {
                IContactIdentity myIdentity = this.Identity;

                // Reads IsContractor from the instance InitView already loaded, before Clear below
                // resets it.
                SetControlAttribute("_ebContractorId", "Required", myIdentity.IsContractor);


                // Clears the component and reloads it by key, so the page shows what is stored
                // rather than values left from an earlier load.
                myIdentity.Clear();
                myIdentity.IdentityKey = int.Parse(_CurrentKey);
                result = myIdentity.Load();
                if (result.IsSuccess)
                {
                    // The entitlement record is read only when the user has entitlement view
                    // access and holds the billing license checked by name. Otherwise all three
                    // flags go false, so the financial tab shows none of the entitlement labels.
                    if (CurrentUser.HasAccess((int)EntitlementContactAccessCodes.AccessView) && CurrentUser.HasLicense("Utility Billing"))
                    {
                        result += GetEntitlementRecord(myIdentity.IdentityKey);
                    }
                    else
                    {
                        SaveStateValue(_NotSetupEntitlementStateId, false);
                        SaveStateValue(_ShowSetupEntitlementStateId, false);
                        SaveStateValue(_SetupEntitlementStateId, false);
                    }
                }

                // Save is hidden in read-only mode. InfoEditButtonClicked is the path that
                // switches the page into editing.
                SetControlAttribute("_btSave", "Visible", "false");

                // Set all the fields as read-only
                GroupBox groupbox = (GroupBox)FindControl("_gbGroupBox");

                // Only direct children of the group box are visited, and only EditBox, CheckBox
                // and DropDownBox controls are disabled. Other controls, and controls nested
                // deeper, keep their state.
                foreach (System.Web.UI.Control control in groupbox.Controls)
                {
                    if (control is EditBox)
                    {
                        ((EditBox)control).Enabled = false;
                    }
                    else if (control is CheckBox)
                    {
                        ((CheckBox)control).Enabled = false;

                    }
                    else if (control is DropDownBox)
                    {
                        ((DropDownBox)control).Enabled = false;

                    }
                }
            }
            else
            {
                // For a new identity, reload only when the key is not null, empty, "0", "1" or
                // "999". Any other text is parsed, so it must be numeric.
                if (_CurrentKey != null && _CurrentKey != "" && _CurrentKey != "0" && _CurrentKey != "1" & _CurrentKey != "999")
                {
                    IContactIdentity myIdentity = this.Identity;
                    myIdentity.Clear();
                    myIdentity.IdentityKey = int.Parse(_CurrentKey);
                    result = myIdentity.Load();
                }
                // Edit is hidden because a new identity is edited directly.
                SetControlAttribute("_btEdit", "Visible", "false");
            }

            // The loop stops at the first column bound to Contact.ContactType that is not
            // required, and clears the contact-type-required flag. If the grid is absent or every
            // such column is required, the flag keeps its earlier value.
            Grid contacts = (Grid)FindControl(_ContactGridID);
            if (contacts != null)
            {
                GridColumnCollection columns = contacts.Columns;
                foreach (GridColumn column in columns)
                {
                    if (column.Bind == "Contact.ContactType" && column.Required == false)
                    {
                        SaveStateValue(STATE_VARIABLE_CONTACT_TYPE_REQUIRED, false);
                        break;
                    }
                }
            }

            // For a new identity, the not-setup and show labels are hidden. The setup label is
            // shown only with AddUpdateView entitlement access and the billing license, because
            // there is no stored entitlement to display yet.
            if (_IsNew)
            {
                SaveStateValue(_NotSetupEntitlementStateId, false);
                SaveStateValue(_ShowSetupEntitlementStateId, false);
                if (this.CurrentUser.HasAccess((int)EntitlementContactAccessCodes.AddUpdateView) &&
                    this.CurrentUser.HasLicense("Utility Billing"))
                {
                    SaveStateValue(_SetupEntitlementStateId, true);
                }
                else
                {
                    SaveStateValue(_SetupEntitlementStateId, false);
                }
            }

            return result;
        }

        /// <summary>
        /// For contractors, the disabled-can-edit attribute is turned off on the contractor
        /// checkbox and id box before the base class switches the page into edit mode.
        /// </summary>
        public override Result InfoEditButtonClicked(string editID)
        {
            if (Identity.IsContractor)
            {
                SetControlAttribute("_cbIsContractor", "disabledCanEdit", false);
                SetControlAttribute("_ebContractorId", "DisabledCanEdit", false);
            }
            return base.InfoEditButtonClicked(editID);
        }


        /// <summary>
        /// Reserves the next temporary contact key before the child editor opens. If the editor is
        /// cancelled, that number is simply skipped. The child applet gets a caption, "1", the
        /// identity, the new key, the identity's CompList id and the blank contact. OnAddContact
        /// receives the edited contact when it closes.
        /// </summary>
        public Result CreateNewContact()
        {
            Result result = Result.Success;
            IContactIdentity myId = Identity;
            int newKey = (int)GetStateValue(_ContactCountStateId);
            newKey++;
            SaveStateValue(_ContactCountStateId, newKey);
            IContact contact = (IContact)this.NewComponent("Welririx.Resources.Contact", CurrentUser);
            contact.ContactKey = newKey;

            CallChildApplet("Welririx.Resources.UpdateContactApplet",
                              new EventDelegate(OnAddContact),
                              new object[] { "Contact Information", "1", myId, newKey, IdentityCompListId, contact });
            return result;
        }
        /// <summary>
        /// The new relationship starts with this identity as Source and carries a temporary key.
        /// The child gets true, the relationship and true. OnAddRelationship reads the result from
        /// args[1] and an optional licensed relationship from args[2].
        /// </summary>
        public Result CreateNewRelationship()
        {
            Result result = Result.Success;
            IContactIdentity myId = Identity;
            int newKey = (int)GetStateValue(_RelationshipCountStateId);
            newKey++;
            SaveStateValue(_RelationshipCountStateId, newKey);
            IIdentityRelationship relationship = (IIdentityRelationship)this.NewComponent("Welririx.Resources.IdentityRelationship", CurrentUser);
            relationship.Source = myId;
            relationship.Source.LastName = myId.LastName;
            relationship.Source.FirstName = myId.FirstName;
            relationship.Source.MiddleName = myId.MiddleName;
            relationship.IdentityRelationshipKey = newKey;
            CallChildApplet("Welririx.Resources.UpdateRelationshipApplet",
                              new EventDelegate(OnAddRelationship),
                              new object[] { true, relationship, true });
            return result;
        }
        /// <summary>
        /// Passes the blank duplicate and the identity to the duplicate editor. OnAddDuplicate
        /// sorts the returned duplicate into the right list by comparing identity keys.
        /// </summary>
        public Result CreateNewDuplicate()
        {
            Result result = Result.Success;
            IContactIdentity myId = Identity;
            int newKey = (int)GetStateValue(_DuplicateCountStateId);
            newKey++;
            SaveStateValue(_DuplicateCountStateId, newKey);
            IIdentityDuplicate duplicate = (IIdentityDuplicate)this.NewComponent("Welririx.Resources.IdentityDuplicate", CurrentUser);
            duplicate.IdentityDuplicateKey = newKey;
            CallChildApplet("Welririx.Resources.UpdateDuplicateApplet",
                              new EventDelegate(OnAddDuplicate),
                              new object[] { duplicate, myId});
            return result;
        }

        /// <summary>
        /// Unlike contacts, a DBA name is built straight from the first row added to the DBA grid,
        /// with no child editor. The direct casts need each cell to hold a value of exactly that
        /// type. The name is added to the identity in memory, primacy is made unique, and a stored
        /// identity writes at once through UpdateDbaLinks. The duplicates tab is refreshed because
        /// it hosts the DBA grid.
        /// </summary>
        public Result CreateNewDbaName()
        {
            Result result = Result.Success;
            IContactIdentity myId = Identity;
            int newKey = (int)GetStateValue(_DbaNameCountStateId);
            newKey++;
            SaveStateValue(_DbaNameCountStateId, newKey);
            IDbaName dbaName = (IDbaName)this.NewComponent("Welririx.Resources.DbaName", CurrentUser);

            GridState dbaNamesGrid = GetGridState(_DbaNamesGridId);
            GridState.GridRow newDbaRow = dbaNamesGrid.AddedRows[0];
            dbaName.Name = (string)newDbaRow.Cells["gcDbaName"].Value;
            dbaName.ExpireDate = (DateTime)newDbaRow.Cells["gcDbaExpired"].Value;
            dbaName.EffectiveDate = (DateTime)newDbaRow.Cells["gcDbaEffective"].Value;
            dbaName.Comments = (string)newDbaRow.Cells["gcDbaComments"].Value;
            dbaName.IsPrimary = (bool)newDbaRow.Cells["gcDbaIsPrimary"].Value;

            dbaName.DbaNameKey = newKey;
            myId.DbaNames.Add(dbaName);

            EnforceUniquePrimaryDbaName(myId, dbaName);

            if (!_IsNew)
            {
                result = UpdateDbaLinks();
            }

            RefreshDuplicatesTab();
            return result;
        }

        /// <summary>
        /// Expects at least one added row in the licenses grid. SaveGridData binds the grid rows
        /// into the data. On success a stored identity writes its licenses through
        /// UpdateLicensesLinks; on failure the licenses tab is refreshed so the grid shows the
        /// bound data again.
        /// </summary>
        public Result CreateNewLicense()
        {
            Result result = Result.Success;
            int newKey = (int)GetStateValue(_LicenseCountStateId);
            newKey++;
            SaveStateValue(_LicenseCountStateId, newKey);
            IContractorsLicense license = (IContractorsLicense)this.NewComponent("Welririx.Resources.ContractorsLicense", CurrentUser);

            GridState licensesGrid = GetGridState(_LicenseGridId);
            GridState.GridRow newLicenseRow = licensesGrid.AddedRows[0];
           
            result = SaveGridData();
            if (result.IsSuccess)
            {
                if (!_IsNew)
                {
                    result += UpdateLicensesLinks();
                }
            }
            else
            {
                RefreshLicensesTab();
            }

            return result;
        }

        /// <summary>
        /// The new licensed relationship is provided for this identity and carries a temporary key.
        /// The child gets true and the relationship, and OnAddLicensedRelationship picks it up from
        /// args[1].
        /// </summary>
        public Result CreateNewLicensedContact()
        {
            Result result = Result.Success;
            IContactIdentity myId = Identity;
            int newKey = (int)GetStateValue(_LicensedContactCountStateId);
            newKey++;
            SaveStateValue(_LicensedContactCountStateId, newKey);
            ILicensedRelationship license = (ILicensedRelationship)this.NewComponent("Welririx.Resources.LicensedRelationship", CurrentUser);
            license.LicenseProvidedFor = myId;
            license.LicensedRelationshipKey = newKey;
            CallChildApplet("Welririx.Resources.UpdateLicensedRelationshipApplet",
                              new EventDelegate(OnAddLicensedRelationship),
                              new object[] { true, license });
            return result;
        }
        /// <summary>
        /// Follows the same sequence as CreateNewLicense for the insurance grid. It reserves a key,
        /// reads the first added row, saves the grid data, and on success writes through
        /// UpdateInsuranceLinks for a stored identity.
        /// </summary>
        public Result CreateNewInsurance()
        {
            Result result = Result.Success;
            int newKey = (int)GetStateValue(_InsuranceCountStateId);
            newKey++;
            SaveStateValue(_InsuranceCountStateId, newKey);
            IContractorInsurance insurance = (IContractorInsurance)this.NewComponent("Welririx.Resources.ContractorInsurance", CurrentUser);

            GridState insGrid = GetGridState(_InsurancesGridId);
            GridState.GridRow newInsRow = insGrid.AddedRows[0];

            result = SaveGridData();
            if (result.IsSuccess)
            {
                if (!_IsNew)
                {
                    result += UpdateInsuranceLinks();
                }
            }
            else
            {
                RefreshInsuranceTab();
            }

            return result;
        }

        // Event delegates for child applets
        public Result OnAddContact(params object[] args)
        {
            // The contact editor hands its result back through the "ReturnedValue" state key. The
            // key is cleared at once so a later callback cannot pick up the same contact. A null
            // value leaves everything unchanged and returns Success.
            IContact contact = this.GetStateValue("ReturnedValue") as IContact;
            this.ClearStateValue("ReturnedValue");
            Result result = Result.Success;
            if (contact != null)
            {
                IContactIdentity myIdentity = this.Identity;
                myIdentity.Contacts.Add(contact);
                if (!_IsNew)
                {
                    // A stored identity writes the new contact immediately. A new identity only
                    // marks itself modified, and the contact waits for AddAllRecords.
                    result = UpdateContactLinks();
                }
                else
                {
                    IsModified = true;
                }

                RefreshContactsTab();
            }
            return result;
        }

        public Result OnAddRelationship(params object[] args)
        {
            Result result = Result.Success;
            // The relationship arrives in args[1]. It is always added to RelationshipDestinations,
            // which is also the collection AddAllRecords writes for a new identity.
            if (args.Length > 0 &&
                args.Length > 1 && args[1] is IIdentityRelationship)
            {

                IIdentityRelationship relationship = (IIdentityRelationship)args[1];
                IContactIdentity myIdentity = this.Identity;
                myIdentity.RelationshipDestinations.Add(relationship);
                if (!_IsNew)
                {
                    result = UpdateRelationshipLinks();
                }
                RefreshRelationshipsTab();

                // An optional licensed relationship in args[2] joins Licensees. Its write result
                // is combined with the relationship's, so either failure is reported.
                if(args.Length > 2 && args[2] is ILicensedRelationship)
                {                
                    ILicensedRelationship license = (ILicensedRelationship)args[2];
                    myIdentity.Licensees.Add(license);
                    if (!_IsNew)
                    {
                        result += UpdateLicensedContactLinks();
                    }
                    RefreshLicensesTab();                    
                }
            }
            return result;
        }

        public Result OnAddLicensedRelationship(params object[] args)
        {
            Result result = Result.Success;
            // The licensed relationship arrives in args[1]. Anything else in that slot leaves the
            // identity unchanged and returns Success.
            if (args.Length > 0 &&
                args.Length > 1 && args[1] is ILicensedRelationship)
            {

                ILicensedRelationship license = (ILicensedRelationship)args[1];
                IContactIdentity myIdentity = this.Identity;
                myIdentity.Licensees.Add(license);
                if (!_IsNew)
                {
                    result = UpdateLicensedContactLinks();
                }
                RefreshLicensesTab();
            }
            return result;
        }
        
        public Result OnAddDuplicate(params object[] args)
        {
            Result result = Result.Success;
            if (args.Length > 1 &&
                args[1] is IIdentityDuplicate)
            {
                IIdentityDuplicate duplicate = (IIdentityDuplicate)args[1];
                IContactIdentity myIdentity = this.Identity;
                // If this identity is the duplicate side, the link goes into
                // ExplicitPrimaryDuplicate; if it is the primary side, into ExplicitDuplicates.
                // For identity 500 with DuplicateContact key 500, the first list is used. A link
                // matching neither side is not added, but links are still written and the tab
                // refreshed.
                if (duplicate.DuplicateContact.IdentityKey == myIdentity.IdentityKey)
                {
                    myIdentity.ExplicitPrimaryDuplicate.Add(duplicate);
                }
                else if (duplicate.PrimaryContact.IdentityKey == myIdentity.IdentityKey)
                {
                    myIdentity.ExplicitDuplicates.Add(duplicate);
                }
                if (!_IsNew)
                {
                    result = UpdateDuplicateLinks();
                }
                RefreshDuplicatesTab();
            }
            return result;
        }

        /// <summary>
        /// For the notifications grid, the first added row needs a non-zero reference number or
        /// non-blank details. With reference "0" and details made of spaces, a validation message
        /// is shown, the base method is skipped and Success is returned. With reference "12" and
        /// empty details, the row is accepted.
        /// </summary>
        protected override Result AddGridRows(GridState grid)
        {
            Result result = Result.Success;

            if (grid.ID.Contains(_NotificationsGridId))
            {
                long referenceNumber = Converter.CastToLong(grid.AddedRows[0].Cells["gcReferenceNumber"].Value.ToString());
                string details = grid.AddedRows[0].Cells["gcDetails"].Value.ToString();

                if ((referenceNumber == 0) && (string.IsNullOrWhiteSpace(details)))
                {
                    Page.AddCommand(new CmdSetValidationMsg(grid.ID, LoadLocalString("RefOrDetailsRequired")));
                }
                else
                {
                    result = base.AddGridRows(grid);
                }
            }
            else
            {
                result = base.AddGridRows(grid);
            }

            return result;
        }

        /// <summary>
        /// Applies the same reference-or-details rule at the bind step. When a row is rejected, the
        /// base bind is skipped and Continue stays true.
        /// </summary>
        protected override Result BindAddedGridRows(GridState grid, out bool Continue)
        {
            Result result = Result.Success;
            Continue = true;

            if (grid.ID.Contains(_NotificationsGridId))
            {
                long referenceNumber = Converter.CastToLong(grid.AddedRows[0].Cells["gcReferenceNumber"].Value.ToString());
                string details = grid.AddedRows[0].Cells["gcDetails"].Value.ToString();

                if ((referenceNumber == 0) && (string.IsNullOrWhiteSpace(details)))
                {
                    Page.AddCommand(new CmdSetValidationMsg(grid.ID, LoadLocalString("RefOrDetailsRequired")));
                }
                else
                {
                    result = base.BindAddedGridRows(grid, out Continue);
                }
            }
            else
            {
                result = base.BindAddedGridRows(grid, out Continue);
            }

            return result;
        }
        
        public Result OnUpdateContact(params object[] args)
        {
            // A new identity has nothing stored to write, so only the contacts grid is refreshed.
            Result result = Result.Success;
            if (!_IsNew)
            {
                // The contact editor saved its own copy of a stored contact, so the stored contacts
                // are read again before the links are saved.
                Identity.Contacts.Load();
                result = UpdateContactLinks();
            }
            RefreshContactsTab();
            return result;
        }
        public Result OnUpdateRelationship(params object[] args)
        {
            Result result = Result.Success;
            // With no arguments nothing changes. If args[1] is a relationship, its fields are
            // copied onto the in-memory relationship with the same key, and no match leaves all
            // unchanged. Any other argument reloads the identity by key instead.
            if (args.Length > 0)
            {
                IContactIdentity myIdentity = this.Identity;
                if (args.Length > 1 &&
                    args[1] is IIdentityRelationship)
                {                
                    IIdentityRelationship updateRelationship = (IIdentityRelationship)args[1];
                    foreach (IIdentityRelationship relationship in myIdentity.Relationships)
                    {
                        if (relationship.IdentityRelationshipKey == updateRelationship.IdentityRelationshipKey)
                        {
                            relationship.Source = updateRelationship.Source;
                            relationship.Destination = updateRelationship.Destination;
                            relationship.SourceRelationship = updateRelationship.SourceRelationship;
                            relationship.DestinationRelationship = updateRelationship.DestinationRelationship;
                            relationship.ExpireDate = updateRelationship.ExpireDate;
                            relationship.EffectiveDate = updateRelationship.EffectiveDate;
                            relationship.Comments = updateRelationship.Comments;
                            break;
                        }
                    }
                }
                else
                {
                    myIdentity.LoadByKey();
                }
                if (!_IsNew)
                {
                    result = UpdateRelationshipLinks();
                }
                RefreshRelationshipsTab();
            }
            return result;
        }

        public Result OnUpdateLicensedContact(params object[] args)
        {
            Result result = Result.Success;
            // Mirrors OnUpdateRelationship for licensed relationships. The matching entry in
            // Licensees takes the returned parties and dates; otherwise the identity is reloaded
            // by key. A stored identity then writes the licensed contacts.
            if (args.Length > 0)
            {
                IContactIdentity myIdentity = this.Identity;
                if (args.Length > 1 &&
                    args[1] is ILicensedRelationship)
                {
                    ILicensedRelationship updateRelationship = (ILicensedRelationship)args[1];
                    foreach (ILicensedRelationship relationship in myIdentity.Licensees)
                    {
                        if (relationship.LicensedRelationshipKey == updateRelationship.LicensedRelationshipKey)
                        {
                            relationship.LicenseProvidedFor = updateRelationship.LicenseProvidedFor;
                            relationship.Licensee = updateRelationship.Licensee;
                            relationship.ExpireDate = updateRelationship.ExpireDate;
                            relationship.EffectiveDate = updateRelationship.EffectiveDate;
                            break;
                        }
                    }
                }
                else
                {
                    myIdentity.LoadByKey();
                }
                if (!_IsNew)
                {
                    result = UpdateLicensedContactLinks();
                }
                RefreshLicensesTab();
            }
            return result;
        }

        /// <summary>
        /// The contact key comes from the first argument, or from the grid selection, either of them
        /// a number or its text.
        /// </summary>
        public Result UpdateContact(params object[] args)
        {
            Result result = Result.Success;
            int myContactKey = 0;
            if (args.Length > 0)
            {
                // Convert.ToInt32 accepts either a number or numeric text, so "17" and 17 both
                // select contact 17.
                myContactKey = Convert.ToInt32(args[0]);
            }
            else
            {
                GridState contactGrid = (GridState)GetControlValue(_ContactGridID);
                myContactKey = Convert.ToInt32(contactGrid.SelectedKey);
            }

            IContactIdentity myId = Identity;
            IContactCollection contacts = myId.Contacts;
            IContact selectedContact = null;
            foreach (IContact updateContact in contacts)
            {
                if (updateContact.ContactKey == myContactKey)
                {
                    selectedContact = updateContact;
                    break;
                }
            }

            // A loaded contact is passed to the editor by key, while an unsaved one is passed as
            // the object itself, so its in-memory edits travel with it. Both calls use
            // OnUpdateContact as the callback and 0 in the fourth slot, where CreateNewContact
            // passes the new key.
            if (selectedContact.IsLoaded)
            {
                result = CallChildApplet("Welririx.Resources.UpdateContactApplet",
                                   new EventDelegate(OnUpdateContact),
                                   new object[] { "Open Contact Information", Convert.ToString(myContactKey), myId, 0, IdentityCompListId, selectedContact.ContactKey});
            }
            else
            {
                result = CallChildApplet("Welririx.Resources.UpdateContactApplet",
                                   new EventDelegate(OnUpdateContact),
                                   new object[] { "Open Contact Information", Convert.ToString(myContactKey), myId, 0, IdentityCompListId, selectedContact });
            }
            return result;
        }

        public Result UpdateRelationship(params object[] args)
        {
            Result result = Result.Success;
            // The key comes from args[0] or from the relationships grid selection, as in
            // UpdateContact.
            int relationshipKey = 0;
            if (args.Length > 0)
            {
                relationshipKey = Convert.ToInt32(args[0]);
            }
            else
            {
                GridState relationshipGrid = (GridState)GetControlValue(_RelationshipsGridID);
                relationshipKey = Convert.ToInt32(relationshipGrid.SelectedKey);
            }
            IContactIdentity myId = Identity;
            IIdentityRelationship selectedRelationship = null;
            foreach (IIdentityRelationship updateRelationship in myId.Relationships)
            {
                if (updateRelationship.IdentityRelationshipKey == relationshipKey)
                {
                    selectedRelationship = updateRelationship;
                    break;
                }
            }
            // isSource tells the editor which end of the relationship this identity is on. The
            // leading false, against true in CreateNewRelationship, is the other difference
            // between editing and creating.
            bool isSource = (selectedRelationship.Source.IdentityKey == myId.IdentityKey);
            CallChildApplet("Welririx.Resources.UpdateRelationshipApplet",
                                     new EventDelegate(OnUpdateRelationship),
                                     new object[] { false, selectedRelationship, isSource});

            return result;
        }

        public Result UpdateLicensedContact(params object[] args)
        {
            Result result = Result.Success;
            // The key comes from args[0] or from the licensed-contacts grid selection. The
            // matching entry in Licensees goes to the editor with false in the first slot, and
            // OnUpdateLicensedContact handles the result.
            int relationshipKey = 0;
            if (args.Length > 0)
            {
                relationshipKey = Convert.ToInt32(args[0]);
            }
            else
            {
                GridState relationshipGrid = (GridState)GetControlValue(_LicensedContactsGridId);
                relationshipKey = Convert.ToInt32(relationshipGrid.SelectedKey);
            }
            IContactIdentity myId = Identity;
            ILicensedRelationship selectedRelationship = null;
            foreach (ILicensedRelationship updateRelationship in myId.Licensees)
            {
                if (updateRelationship.LicensedRelationshipKey == relationshipKey)
                {
                    selectedRelationship = updateRelationship;
                    break;
                }
            }
            CallChildApplet("Welririx.Resources.UpdateLicensedRelationshipApplet",
                                     new EventDelegate(OnUpdateLicensedContact),
                                     new object[] { false, selectedRelationship });

            return result;
        }

        public Result UpdateDbaName()
        {
            Result result = Result.Success;

            GridState dbaGrid = GetGridState(_DbaNamesGridId);
            // Reads only the first updated row of the DBA grid. Its key cell is cast straight to
            // int and matched against the identity's DBA names, whose fields are then overwritten
            // from the same row's cells.
            GridState.GridRow updateRow = dbaGrid.UpdatedRows[0];

            int dbaNameKey = (int)updateRow.Cells["gcDbaKey"].Value;

            
            IContactIdentity myId = Identity;

            IDbaName selectedDbaName = null;
            foreach (IDbaName dbaName in myId.DbaNames)
            {
                if (dbaName.DbaNameKey == dbaNameKey)
                {
                    selectedDbaName = dbaName;
                    break;
                }
            }

            selectedDbaName.Name = (string)updateRow.Cells["gcDbaName"].Value;
            selectedDbaName.ExpireDate = (DateTime)updateRow.Cells["gcDbaExpired"].Value;
            selectedDbaName.EffectiveDate = (DateTime)updateRow.Cells["gcDbaEffective"].Value;
            selectedDbaName.Comments = (string)updateRow.Cells["gcDbaComments"].Value;
            selectedDbaName.IsPrimary = (bool)updateRow.Cells["gcDbaIsPrimary"].Value;

            // After the edit, unique primacy is enforced, a stored identity writes its DBA names,
            // and the duplicates tab (which hosts the DBA grid) is refreshed.
            EnforceUniquePrimaryDbaName(myId, selectedDbaName);

            if (!_IsNew)
            {
                result = UpdateDbaLinks();
            }
            RefreshDuplicatesTab();
            return result;
        }

        /// <summary>
        /// Only acts when the given name is primary; it then clears IsPrimary on every other name,
        /// comparing by key. With names 2, 3 and 1005 and name 3 marked primary, names 2 and 1005
        /// become non-primary. Unmarking a primary name leaves the others unchanged, so an identity
        /// can end up with no primary name.
        /// </summary>
        private static void EnforceUniquePrimaryDbaName(IContactIdentity myIdentity, IDbaName dbaName)
        {
            if (dbaName.IsPrimary)
            {
                foreach (IDbaName dname in myIdentity.DbaNames)
                {
                    if (dname.DbaNameKey != dbaName.DbaNameKey)
                    {
                        dname.IsPrimary = false;
                    }
                }
            }
        }
        
        /// <summary>
        /// Reads the first updated license row, then lets SaveGridData bind the grid into the data.
        /// A stored identity then writes its licenses through UpdateLicensesLinks. A failed save
        /// refreshes the tab instead.
        /// </summary>
        public Result UpdateLicense()
        {
            Result result = Result.Success;
            GridState licenseGrid = GetGridState(_LicenseGridId);
            GridState.GridRow updateRow = licenseGrid.UpdatedRows[0];
            int licenseKey = (int)updateRow.Cells["gcLicenseKey"].Value;


            IContactIdentity myId = Identity;

            IContractorsLicense selectedLicense = null;
            foreach (IContractorsLicense license in myId.ContractorLicenses)
            {
                if (license.ContractorsLicenseKey == licenseKey)
                {
                    selectedLicense = license;
                    break;
                }
            }

            result = SaveGridData();
            if (result.IsSuccess)
            {
                if (!_IsNew)
                {
                    result += UpdateLicensesLinks();
                }
            }
            else
            {
                RefreshLicensesTab();
            }

            return result;
        }
        /// <summary>
        /// Same sequence as UpdateLicense for the insurance grid, ending in UpdateInsuranceLinks
        /// for a stored identity or a tab refresh when the grid save fails.
        /// </summary>
        public Result UpdateInsurance()
        {
            Result result = Result.Success;

            GridState insGrid = GetGridState(_InsurancesGridId);
            GridState.GridRow updateRow = insGrid.UpdatedRows[0];
            int insuranceKey = (int)updateRow.Cells["gcInsuranceKey"].Value;


            IContactIdentity myId = Identity;

            IContractorInsurance selectedInsurance = null;
            foreach (IContractorInsurance insurance in myId.ContractorInsurance)
            {
                if (insurance.ContractorInsuranceKey == insuranceKey)
                {
                    selectedInsurance = insurance;
                    break;
                }
            }

            result = SaveGridData();
            if (result.IsSuccess)
            {
                if (!_IsNew)
                {
                    result += UpdateInsuranceLinks();
                }
            }
            else
            {
                RefreshInsuranceTab();
            }

            return result;
        }

        /// <summary>
        /// Applies the notification reference-or-details rule to the first updated row. A rejected
        /// row shows the validation message and skips the base update.
        /// </summary>
        protected override Result UpdateGridRows(GridState grid)
        {
            Result result = Result.Success;


            if (grid.ID.Contains(_NotificationsGridId))
            {
                long referenceNumber = Converter.CastToLong(grid.UpdatedRows[0].Cells["gcReferenceNumber"].Value.ToString());
                string details = grid.UpdatedRows[0].Cells["gcDetails"].Value.ToString();

                if ((referenceNumber == 0) && (string.IsNullOrWhiteSpace(details)))
                {
                    Page.AddCommand(new CmdSetValidationMsg(grid.ID, LoadLocalString("RefOrDetailsRequired")));
                }
                else
                {
                    result = base.UpdateGridRows(grid);
                }
            }
            else
            {
                result = base.UpdateGridRows(grid);
            }

            return result;
        }

        /// <summary>
        /// The bind-time version of the same rule for updated notification rows. Continue stays
        /// true when the row is rejected.
        /// </summary>
        protected override Result BindUpdatedGridRows(GridState grid, out bool Continue)
        {
            Result result = Result.Success;
            Continue = true;

            if (grid.ID.Contains(_NotificationsGridId))
            {
                long referenceNumber = Converter.CastToLong(grid.UpdatedRows[0].Cells["gcReferenceNumber"].Value.ToString());
                string details = grid.UpdatedRows[0].Cells["gcDetails"].Value.ToString();

                if ((referenceNumber == 0) && (string.IsNullOrWhiteSpace(details)))
                {
                    Page.AddCommand(new CmdSetValidationMsg(grid.ID, LoadLocalString("RefOrDetailsRequired")));
                }
                else
                {
                result = base.BindUpdatedGridRows(grid, out Continue);
            }
            }
            else
            {
                result = base.BindUpdatedGridRows(grid, out Continue);
            }

            return result;
        }


        public Result DeleteContact()
        {
            Result result = Result.Success;
            int contactKey = 0;
            int webUserKey = 0;
            GridState contactGrid = (GridState)GetControlValueContaining(_ContactGridID);
            if (contactGrid != null)
            {
                // The remaining row count is total minus deleted. With 3 rows and 1 deleted it is
                // 2 and the delete proceeds. With 1 and 1 it is 0, so a message is shown, the grid
                // is refreshed to bring the row back and Success is returned. If TotalRecordCount
                // is null, the lifted comparison is false and the delete proceeds.
                int? totalCount = contactGrid.TotalRecordCount;
                int deleteCount = contactGrid.DeletedKeys.Count;
                int? curCount = totalCount - deleteCount; 
                if (curCount <=0)
                {
                    OpenMessageBox(LoadLocalString("MinimumContactRecord"), CmdShowMessageBox.MessageBoxType.OK);
                    RefreshContactsTab();
                    return result;
                }
            }
            if (contactGrid != null)
            {
                // Only the first deleted key is handled. A key of 0 skips straight to the write
                // and refresh steps.
                ArrayList list = contactGrid.DeletedKeys;
                if (list.Count > 0)
                    contactKey = Convert.ToInt32(list[0]);
            }


            if ((contactKey != 0))
            {
                // The pending-delete queue from state. A stored copy of the contact is appended to
                // it below.
                IContactCollection contactsToDelete = (IContactCollection)GetStateValue(_ContactDeleteStateId);
                IContact dContact = (IContact)this.NewComponent("Welririx.Resources.Contact", CurrentUser);

                IContactIdentity identity = Identity;
                IContactCollection contacts = identity.Contacts;
                IContact contact = null;
                foreach (IContact candidate in identity.Contacts)
                {
                    if (candidate.ContactKey == contactKey)
                    {
                        contact = candidate;
                        break;
                    }
                }

                if (contact != null)
                {
                    // The web user key is read before the contact leaves the collection.
                    webUserKey = contact.WebUser.WebUserKey;
                    result += contacts.Remove(contact);
                    //Delete WebUser Associated with the contact,Otherwise on delete of contact using Identity will fail
                    //WebuUserKey==1 does not belong to contact.
                    if (result.IsSuccess && webUserKey > 1)
                    {
                        IWebUser wuser = (IWebUser)this.NewComponent("Welririx.DynamicPortal.WebUser", this.CurrentUser.UserInfo);
                        if (wuser != null)
                        {
                            wuser.WebUserKey = webUserKey;
                            result = wuser.LoadByKey();
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                result = wuser.Delete();
                            }
                        }
                    }
                }

                // Once the contact and its web user are removed, the database copy is loaded and
                // queued for deletion only if it exists. Temporary keys normally find no row, so
                // unsaved contacts are just dropped from memory.
                dContact.ContactKey = contactKey;
                if (result.IsSuccess)
                    result = dContact.LoadByKey();
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    contactsToDelete.Add(dContact);
                    SaveStateValue(_ContactDeleteStateId, contactsToDelete);
                }
            }

            // A stored identity flushes the queue and writes remaining contacts now. A new
            // identity only updates the grid.
            if (result.IsSuccess && !_IsNew)
            {
                result = UpdateContactLinks();
            }
            RefreshContactsTab();

            return result;
        }
        public Result DeleteRelationship()
        {
            Result result = Result.Success;
            int relationshipKey = 0;
            GridState relationshipGrid = (GridState)GetControlValueContaining(_RelationshipsGridID);
            if (relationshipGrid != null)
            {
                ArrayList list = relationshipGrid.DeletedKeys;
                if (list.Count > 0)
                    relationshipKey = Convert.ToInt32(list[0]);
            }
            // Relationships are matched across Relationships and removed from both the source and
            // destination collections, since this identity may sit on either side.
            if (relationshipKey != 0)
            {
                IIdentityRelationshipCollection relationshipsToDelete = (IIdentityRelationshipCollection)GetStateValue(_RelationshipDeleteStateId);
                IIdentityRelationship dRelationship = (IIdentityRelationship)this.NewComponent("Welririx.Resources.IdentityRelationship", CurrentUser);

                IContactIdentity identity = Identity;
                IIdentityRelationshipCollection destinationRelationships = identity.RelationshipDestinations;
                IIdentityRelationshipCollection sourceRelationships = identity.RelationshipSources;
                IIdentityRelationship relationship = null;
                foreach (IIdentityRelationship iRelationship in identity.Relationships)
                {
                    if (iRelationship.IdentityRelationshipKey == relationshipKey)
                    {
                        relationship = iRelationship;
                        break;
                    }
                }
                if (relationship != null)
                {
                    destinationRelationships.Remove(relationship);
                    sourceRelationships.Remove(relationship);
                }
                
                // Loads the stored copy by key and queues it only when a row exists, so a
                // relationship never saved is just dropped from memory.
                dRelationship.IdentityRelationshipKey = relationshipKey;
                result = dRelationship.LoadByKey();
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    relationshipsToDelete.Add(dRelationship);
                    SaveStateValue(_RelationshipDeleteStateId, relationshipsToDelete);
                }
            }

            if (result.IsSuccess && !_IsNew)
            {
                result = UpdateRelationshipLinks();
            }

            // The refresh result is combined rather than assigned, so an earlier failure stays in
            // the returned result.
            result += RefreshRelationshipsTab();

            return result;
        }
        public Result DeleteDuplicate()
        {
            Result result = Result.Success;
            int duplicateKey = 0;
            GridState duplicateGrid = (GridState)GetControlValueContaining(_DuplicatesGridId);
            if (duplicateGrid != null)
            {
                ArrayList list = duplicateGrid.DeletedKeys;
                if (list.Count > 0)
                    duplicateKey = Convert.ToInt32(list[0]);
            }

            if (duplicateKey != 0)
            {
                IIdentityDuplicateCollection duplicatesToDelete = (IIdentityDuplicateCollection)GetStateValue(_DuplicateDeleteStateId);
                IIdentityDuplicate dDuplicate = (IIdentityDuplicate)this.NewComponent("Welririx.Resources.IdentityDuplicate", CurrentUser);
                IContactIdentity identity = Identity;
                IIdentityDuplicateCollection primaryDuplicates = identity.ExplicitPrimaryDuplicate;
                IIdentityDuplicateCollection explicitDuplicates = identity.ExplicitDuplicates;
                IIdentityDuplicate duplicate = null;

                // Both duplicate lists are searched; if the key appears in both, the match from
                // ExplicitPrimaryDuplicate is the one kept. The link is then removed from both
                // lists.
                foreach (IIdentityDuplicate iDuplicate in identity.ExplicitDuplicates)
                {
                    if (iDuplicate.IdentityDuplicateKey == duplicateKey)
                    {
                        duplicate = iDuplicate;
                        break;
                    }
                }
                foreach (IIdentityDuplicate iDuplicate in identity.ExplicitPrimaryDuplicate)
                {
                    if (iDuplicate.IdentityDuplicateKey == duplicateKey)
                    {
                        duplicate = iDuplicate;
                        break;
                    }
                }
                if (duplicate != null)
                {
                    primaryDuplicates.Remove(duplicate);
                    explicitDuplicates.Remove(duplicate);
                }
                // As with relationships, only duplicates that exist in storage are queued, and
                // UpdateDuplicateLinks deletes them for a stored identity.
                dDuplicate.IdentityDuplicateKey = duplicateKey;
                result = dDuplicate.LoadByKey();
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    duplicatesToDelete.Add(dDuplicate);
                    SaveStateValue(_DuplicateDeleteStateId, duplicatesToDelete);
                }
            }

            if (result.IsSuccess && !_IsNew)
            {
                result = UpdateDuplicateLinks();
            }
            
            result += RefreshDuplicatesTab();

            return result;
        }

        public Result DeleteDbaName()
        {
            Result result = Result.Success;
            GridState dbaGrid = GetGridState(_DbaNamesGridId);
            // Takes the first deleted key from the DBA grid without a zero check, so the grid must
            // report at least one deleted key. The name is removed from memory and queued only if
            // it exists in storage.
            int dbaNameKey = Convert.ToInt32(dbaGrid.DeletedKeys[0]);
            IDbaNameCollection dbaNamesToDelete = (IDbaNameCollection)GetStateValue(_DbaNameDeleteStateId);
            IDbaName dbaNameInst = (IDbaName)this.NewComponent("Welririx.Resources.DbaName", CurrentUser);
            IContactIdentity identity = Identity;
            IDbaNameCollection dbaNames = identity.DbaNames;
            IDbaName dbaName = null;
            foreach (IDbaName iDbaName in identity.DbaNames)
            {
                if (iDbaName.DbaNameKey == dbaNameKey)
                {
                    dbaName = iDbaName;
                    break;
                }
            }
            if (dbaName != null)
            {
                dbaNames.Remove(dbaName);
            }
            dbaNameInst.DbaNameKey = dbaNameKey;
            result = dbaNameInst.LoadByKey();
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                dbaNamesToDelete.Add(dbaNameInst);
                SaveStateValue(_DbaNameDeleteStateId, dbaNamesToDelete);
            }
            if (result.IsSuccess && !_IsNew)
            {
                result = UpdateDbaLinks();
            }
            result += RefreshDuplicatesTab();

            return result;
        }

        public Result DeleteLicense()
        {
            Result result = Result.Success;

            GridState licenseGrid = GetGridState(_LicenseGridId);
            // Same pattern for licenses. The first deleted key is removed from ContractorLicenses
            // and its stored copy queued, and UpdateLicensesLinks runs only for a stored identity
            // and a successful load.
            int licenseKey = Convert.ToInt32(licenseGrid.DeletedKeys[0]);
            IContractorsLicenseCollection licensesToDelete = (IContractorsLicenseCollection)GetStateValue(_LicenseDeleteStateId);
            IContractorsLicense licenseInst = (IContractorsLicense)this.NewComponent("Welririx.Resources.ContractorsLicense", CurrentUser);
            IContactIdentity identity = Identity;
            IContractorsLicenseCollection licenses = identity.ContractorLicenses;
            IContractorsLicense license = null;
            foreach (IContractorsLicense iLicense in identity.ContractorLicenses)
            {
                if (iLicense.ContractorsLicenseKey == licenseKey)
                {
                    license = iLicense;
                    break;
                }
            }
            if (license != null)
            {
                licenses.Remove(license);
            }
            licenseInst.ContractorsLicenseKey = licenseKey;
            result = licenseInst.LoadByKey();
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                licensesToDelete.Add(licenseInst);
                SaveStateValue(_LicenseDeleteStateId, licensesToDelete);
            }

            if (result.IsSuccess && !_IsNew)
            {
                result = UpdateLicensesLinks();
            }

            result += RefreshLicensesTab();

            return result;
        }

        public Result DeleteLicensedContact()
        {
            Result result = Result.Success;

            GridState licenseGrid = GetGridState(_LicensedContactsGridId);
            // Same pattern for licensed contacts, using the Licensees collection and its own
            // pending-delete queue.
            int licenseKey = Convert.ToInt32(licenseGrid.DeletedKeys[0]);
            ILicensedRelationshipCollection licensesToDelete = (ILicensedRelationshipCollection)GetStateValue(_LicensedContactDeleteStateId);
            ILicensedRelationship licenseInst = (ILicensedRelationship)this.NewComponent("Welririx.Resources.LicensedRelationship", CurrentUser);
            IContactIdentity identity = Identity;
            ILicensedRelationshipCollection licenses = identity.Licensees;
            ILicensedRelationship license = null;
            foreach (ILicensedRelationship iLicense in identity.Licensees)
            {
                if (iLicense.LicensedRelationshipKey == licenseKey)
                {
                    license = iLicense;
                    break;
                }
            }
            if (license != null)
            {
                licenses.Remove(license);
            }
            licenseInst.LicensedRelationshipKey = licenseKey;
            result = licenseInst.LoadByKey();
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                licensesToDelete.Add(licenseInst);
                SaveStateValue(_LicensedContactDeleteStateId, licensesToDelete);
            }

            if (result.IsSuccess && !_IsNew)
            {
                result = UpdateLicensedContactLinks();
            }

            result += RefreshLicensesTab();

            return result;
        }

        public Result DeleteInsurance()
        {
            Result result = Result.Success;

            GridState insGrid = GetGridState(_InsurancesGridId);
            // Same pattern for insurance. The first deleted key is taken, the record is removed
            // from ContractorInsurance, the stored copy is queued, and UpdateInsuranceLinks runs
            // for a stored identity.
            int insuranceKey = Convert.ToInt32(insGrid.DeletedKeys[0]);
            IContractorInsuranceCollection insurancesToDelete = (IContractorInsuranceCollection)GetStateValue(_InsuranceDeleteStateId);
            IContractorInsurance insuranceInst = (IContractorInsurance)this.NewComponent("Welririx.Resources.ContractorInsurance", CurrentUser);
            IContactIdentity identity = Identity;
            IContractorInsuranceCollection insurances = identity.ContractorInsurance;
            IContractorInsurance insurance = null;
            foreach (IContractorInsurance iIns in identity.ContractorInsurance)
            {
                if (iIns.ContractorInsuranceKey == insuranceKey)
                {
                    insurance = iIns;
                    break;
                }
            }
            if (insurance != null)
            {
                insurances.Remove(insurance);
            }
            insuranceInst.ContractorInsuranceKey = insuranceKey;
            result = insuranceInst.LoadByKey();
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                insurancesToDelete.Add(insuranceInst);
                SaveStateValue(_InsuranceDeleteStateId, insurancesToDelete);
            }
            if (result.IsSuccess && !_IsNew)
            {
                result = UpdateInsuranceLinks();
            }

            RefreshInsuranceTab();

            return result;
        }

        #endregion //Event Handling

        #region EntitlementContact Methods

        /*************************************************************************
         *  START  EntitlementContact METHODS
         *************************************************************************/

        /// <summary>
        /// User choose "Setup Entitlement" button in General Tab to create a new
        /// EntitlementContact.
        /// </summary>
        /// <returns>A Result value</returns>
        public Result OnClickSetupEntitlement()
        {
            Result result = Result.Success;

            // Hands the shared entitlement object to the entitlement editor.
            // OnCloseSetupEntitlement copies whatever the editor returns back into that same
            // object.
            IEntitlementContact entitlementContact = (CompList.GetByID(m_ENTITLEMENTCONTACT)) as IEntitlementContact;
            if (entitlementContact != null)
            {
                result += CallChildApplet("Welririx.Resources.EntitlementContactInformationApplet",
                                          new EventDelegate(OnCloseSetupEntitlement),
                                          new object[] { entitlementContact }
                                         );
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL EntitlementContact in OnClickSetupEntitlement().");
            }

            return result;
        }

		public Result OnClickViewCreditHistory()
		{
			Result result = Result.Success;

			// The key is converted from _CurrentKey, and the credit history child opens only for
			// keys above 1. With "42" it opens for identity 42. The child gets the key and false,
			// and OnCloseViewCreditHistory reloads the credit display when it closes.
			if ( this.CurrentUser.HasAccess(accid_CreditHistory_View) ==  true )
			{
				int identityKey = NullDefault.IntDefault;
				identityKey = Converter.CastToInt(_CurrentKey);

				if( identityKey > 1 )
				{
					result += this.CallChildApplet("Welririx.Resources.CreditHistoryInfoviewerApplet", 
													new EventDelegate(OnCloseViewCreditHistory), 
													new object[]{identityKey, false} );
				}
			}
			return result;
		}


		public Result OnCloseViewCreditHistory(params object[] p_objValues)
		{
			Result result = Result.Success;

			// Reloads rating and history after the child closes, so changes made there appear on
			// the financial tab.
			result = LoadAndDisplayCreditInformation();

			return result;
		}

        private Result DisplayCreditInformation(IdentityCreditScoreInformation identityCreditRatingInformation)
        {
            // Format the title and create the control name strings
            Result result = Result.Success;
            string fullTitle = NullDefault.StringDefault;


            if (result.IsSuccess)
            {
                // The title reads name, rating and "Credit Rating, Score" with the score, joined
                // by " - ". For example, a name, "A" and 720 give "<name> - A - Credit Rating,
                // Score 720".
                fullTitle = identityCreditRatingInformation.IdentityFullName + " - " +
                            identityCreditRatingInformation.IdentityCreditRating + " - " +
                            "Credit Rating, Score " + Converter.CastToString(identityCreditRatingInformation.IdentityCreditScore);

                Label creditInfo = (Label)this.FindControl(GetDecoratedName("lblCreditInformation"));
				
				// The label is updated three ways: directly when FindControl finds it, through
				// SetControlValueContaining, and through a client command that makes it visible.
				// All three happen only with credit history view access.
				if(CurrentUser.HasAccess(accid_CreditHistory_View))
				{
					if ((creditInfo != null))
					{
						creditInfo.Text = fullTitle;
					}

					SetControlValueContaining("lblCreditInformation", fullTitle);
					result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("lblCreditInformation"), "Visible", true));
				}
            }

            return result;
        }

        public Result LoadAndDisplayCreditInformation()
        {
            Result result = Result.Success;
            int identityKey = NullDefault.IntDefault;
            IContactIdentity contactIdentity = Identity;

            if (contactIdentity != null)
            {
				// bSetUp stays false when the setup component cannot be created, and then no
				// credit data is loaded.
				bool bSetUp = false;
				ICreditRatingSetup creditRatingSetup = ServerApplication.NewComponent("Welririx.Resources.CreditRatingSetup", this.CurrentUser) as ICreditRatingSetup;
				if(creditRatingSetup != null)
				{
					result += creditRatingSetup.IsSetup(ref bSetUp);
				}

				if(CurrentUser.HasAccess(accid_CreditHistory_View))
				{
					if( bSetUp == true )
					{
                        // Writes the parsed _CurrentKey onto the shared identity before asking for
                        // its rating information, so the identity in CompList carries that key
                        // afterwards.
                        identityKey = Converter.CastToInt(_CurrentKey);
                        contactIdentity.IdentityKey = Converter.CastToInt(_CurrentKey);
						IdentityCreditScoreInformation identityCreditRatingInformation = new IdentityCreditScoreInformation();

						result =  contactIdentity.GetIdentityCreditRatingInformation(identityKey, ref identityCreditRatingInformation);

						if (result.IsSuccess)
						{
                            ICreditHistoryCollection creditCollection = CompList.GetByID(CreditHistoryCompListId) as ICreditHistoryCollection;
                            if (creditCollection != null)
                            {
                                // History is loaded newest first into the CompList collection the
                                // credit history grid reads. The label is then updated only when
                                // every step so far has succeeded.
                                result += creditCollection.LoadCreditHistory(contactIdentity.IdentityKey, OrderByDirection.Descending);
                            }
                            else
                            {
                                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "LoadAndDisplayCreditInformation(): Failed to retrieved the CreditHistoryCollection object from complist.");
                            }

							if( result.IsSuccess) 
							{
								result += DisplayCreditInformation(identityCreditRatingInformation);
							}
						}
					}
				}
            }
            else
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "LoadAndDisplayCreditInformation(): Failed to retrieve ContactIdentity object from complist.");

            return result;
        }

        /// <summary>
        /// User choose "Update Entitlement" label in Financial Tab to update EntitlementContact record.
        /// </summary>
        /// <returns>A Result value</returns>
        public Result OnClickShowEntitlementLink()
        {
            Result result = Result.Success;

            // Opens the same entitlement editor with the same callback as OnClickSetupEntitlement.
            // Only the label that triggers it differs.
            IEntitlementContact entitlementContact = (CompList.GetByID(m_ENTITLEMENTCONTACT)) as IEntitlementContact;
            if (entitlementContact != null)
            {
                result += CallChildApplet("Welririx.Resources.EntitlementContactInformationApplet",
                                          new EventDelegate(OnCloseSetupEntitlement),
                                          new object[] { entitlementContact }
                                         );
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL EntitlementContact in OnClickShowEntitlementLink().");
            }

            return result;
        }

        /// <summary>
        /// Call back method once complete the SetupEntitlementApplet.
        /// </summary>
        /// <returns>A Result value</returns>
        public Result OnCloseSetupEntitlement(params object[] p_objValues)
        {
            Result result = Result.Success;

            // With no returned values nothing changes. Otherwise args[0] is cast to an
            // entitlement, and a value of any other type throws.
            if (p_objValues.Length > 0)
            {
                IEntitlementContact entitlementContact = (CompList.GetByID(m_ENTITLEMENTCONTACT)) as IEntitlementContact;
                if (entitlementContact != null)
                {
                    IEntitlementContact returnedEntitlement = (IEntitlementContact)p_objValues[0];
                    result += entitlementContact.CopyFrom(returnedEntitlement);
                    if (result.IsSuccess)
                    {
                    // Only an entitlement number different from NullDefault.StringDefault switches
                    // the financial tab to showing the entitlement. An empty number leaves the
                    // flags as they were.
                    if ((entitlementContact.EntitlementNumber.Equals(NullDefault.StringDefault) == false))
                    {
						// update the Entitlement Number display field in Financial tab and set
						// proper flags to re-draw Financial tab
						this.SaveStateValue(_SetupEntitlementStateId, false);
						this.SaveStateValue(_NotSetupEntitlementStateId, false);
						this.SaveStateValue(_ShowSetupEntitlementStateId, true);

						RefreshFinancialTab();
                    }
                }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL EntitlementContact component in OnCloseSetupEntitlement().");
                }
            }

            return result;
        }

        /// <summary>
        /// Call this method from InitialLoad() to get EntitlementContact records.
        /// Initially we will have only one EntitlementContact record per Identity
        /// since the same person/business will have only one entitlement number.
        /// </summary>
        /// <param name="p_iIdentityKey">IdentityKey</param>
        /// <returns>A Result value</returns>
        private Result GetEntitlementRecord(int p_iIdentityKey)
        {
            Result result = Result.Success;

            // A new collection is created on every call. ecc[0] is the only record copied into the
            // shared entitlement, and any further records are ignored.
            IEntitlementContactCollection ecc = NewComponent(m_ENTITLEMENTSMoniker, CurrentUser) as IEntitlementContactCollection;
            IEntitlementContact ec = (CompList.GetByID(m_ENTITLEMENTCONTACT)) as IEntitlementContact;

            if (ecc != null && ec != null)
            {
				result += ecc.LoadEntitlementContacts(p_iIdentityKey);
				if (result.IsSuccess)
				{
					// Three outcomes set the three flags. A found record shows the entitlement. No
					// record, with AddUpdateView access and the billing license, shows the setup
					// label. No record and no rights shows the not-setup label.
					if (ecc.Count > 0)
					{
					   	result += ec.CopyFrom(ecc[0]);
						if( result.IsSuccess )
						{
							this.SaveStateValue(_SetupEntitlementStateId, false);
							this.SaveStateValue(_NotSetupEntitlementStateId, false);
							this.SaveStateValue(_ShowSetupEntitlementStateId, true);
							RefreshFinancialTab();
						}
					}
					else if(CurrentUser.HasAccess((int)EntitlementContactAccessCodes.AddUpdateView) && 
							CurrentUser.HasLicense("Utility Billing"))
					{
						//
						// Set the Not Setup flag
						//
						ec.Identity.IdentityKey = p_iIdentityKey;
						this.SaveStateValue(_SetupEntitlementStateId, true);
						this.SaveStateValue(_NotSetupEntitlementStateId, false);
						this.SaveStateValue(_ShowSetupEntitlementStateId, false);
						RefreshFinancialTab();
					}
					else
					{
						this.SaveStateValue(_SetupEntitlementStateId, false);
						this.SaveStateValue(_NotSetupEntitlementStateId, true);
						this.SaveStateValue(_ShowSetupEntitlementStateId, false);
						RefreshFinancialTab();
					}
				}
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL EntitlementContact or EntitlementContactCollection in GetEntitlementRecord().");
            }

            return result;
        }

        /*************************************************************************
         *  STOP   EntitlementContact METHODS
         *************************************************************************/
        #endregion EntitlementContact Methods

        #region Update / Add / Cancel

        private bool ValidateContactTypes()
        {
            bool validated = true;

            return validated;
        }

        private bool ValidateContactInfo()
        {
            bool validated = true;

            return validated;
        }


        /// <summary>
        /// Writes only the identity itself through Update. Child collections are written separately
        /// by the Update...Links methods as each child changes. Without Update access a message is
        /// shown and Success is returned. After a successful Update, IsModified is cleared so
        /// CancelChanges closes without asking.
        /// </summary>
        private Result UpdateIdentity()
        {
            Result result = Result.Success;
            if (!ValidateContactTypes())
            {
                OpenMessageBox(LoadLocalString("ContactMissingContactType"));
                return result;
            }
            if (!ValidateContactInfo())
            {
                OpenMessageBox(LoadLocalString("ContactMissingInfo"));
                return result;
            }

            IContactIdentity myId = Identity;
            if (CurrentUser.HasAccess((int)ContactIdentityAccessCodes.Update) == true)
            {
                bool valid = ValidatePageControls();
                if (valid)
                {
                    if (result.IsSuccess)
                    {
                        result = myId.Update();
                    }

                    if (result.IsSuccess)
                    {
                        IsModified = false;
                    }
                }
            }
            else
            {
                OpenMessageBox(LoadLocalString("CannotUpdateRecord"));
            }
            return result;
        }
        /// <summary>
        /// Inside one named transaction, VerifyCanAddLinks checks the pending deletes and both
        /// duplicate lists first. Queued keys of 1000 and above are deleted. In both lists, only
        /// keys below 1000 are added; links already stored are left as they are. On success, the
        /// queue is cleared and the identity reloaded by key. On failure the transaction rolls back
        /// and the queue stays for the next attempt.
        /// </summary>
        private Result UpdateDuplicateLinks()
        {
            Result result = Result.Success;
            IContactIdentity myId = Identity;
            IIdentityDuplicateCollection explicitDuplicates = myId.ExplicitDuplicates;
            IIdentityDuplicateCollection primaryDuplicates = myId.ExplicitPrimaryDuplicate;

            IIdentityDuplicateCollection deletedDuplicates = (IIdentityDuplicateCollection)GetStateValue(_DuplicateDeleteStateId);
            myId.BeginTransaction("UpdateDuplicates");
            try
            {
                if (result.IsSuccess)
                {
                    result = IdentityDuplicate.VerifyCanAddLinks(this.CurrentUser, deletedDuplicates, explicitDuplicates, primaryDuplicates);
                }
                if (result.IsSuccess)
                {
                    foreach (IIdentityDuplicate dDuplicate in deletedDuplicates)
                    {
                        if (dDuplicate.IdentityDuplicateKey >= 1000)
                        {
                            result += dDuplicate.Delete();
                        }
                    }
                    foreach (IIdentityDuplicate duplicate in explicitDuplicates)
                    {
                        if (duplicate.IdentityDuplicateKey < 1000)
                        {
                            result += duplicate.Add();
                        }
                    }
                    foreach (IIdentityDuplicate duplicate in primaryDuplicates)
                    {
                        if (duplicate.IdentityDuplicateKey < 1000)
                        {
                            result += duplicate.Add();
                        }
                    }
                }

                if (result.IsSuccess)
                {
                    result = myId.CommitTransaction("UpdateDuplicates");
                    deletedDuplicates.Clear();
                    myId.LoadByKey();
                }
                else
                {
                    myId.RollBackTransaction("UpdateDuplicates");
                }
            }
            catch
            {
                myId.RollBackTransaction("UpdateDuplicates");
                throw;
            }
            return result;
        }

        /// <summary>
        /// In one transaction, queued relationships with keys of 1000 and above are deleted, then
        /// each source and destination relationship is added when its key is below 1000 and updated
        /// otherwise. Key 3 is added, key 1042 is updated, and a queued 1042 is deleted. The queue
        /// is cleared only on the success path.
        /// </summary>
        private Result UpdateRelationshipLinks()
        {
            Result result = Result.Success;
            IContactIdentity myId = Identity;
            myId.BeginTransaction("UpdateRelationships");
            try
            {

                IIdentityRelationshipCollection sourceRelationships = myId.RelationshipSources;
                IIdentityRelationshipCollection destinationRelationships = myId.RelationshipDestinations;

                IIdentityRelationshipCollection deletedRelationships = (IIdentityRelationshipCollection)GetStateValue(_RelationshipDeleteStateId);
                if (result.IsSuccess)
                {
                    foreach (IIdentityRelationship dRelationship in deletedRelationships)
                    {
                        if (dRelationship.IdentityRelationshipKey >= 1000)
                        {
                            result += dRelationship.Delete();
                        }
                    }
                    foreach (IIdentityRelationship relationship in sourceRelationships)
                    {
                        if (relationship.IdentityRelationshipKey < 1000)
                        {
                            result += relationship.Add();
                        }
                        else
                        {
                            result += relationship.Update();
                        }
                    }
                    foreach (IIdentityRelationship relationship in destinationRelationships)
                    {
                        if (relationship.IdentityRelationshipKey < 1000)
                        {
                            result += relationship.Add();
                        }
                        else
                        {
                            result += relationship.Update();
                        }
                    }
                }

                if (result.IsSuccess)
                {
                    result = myId.CommitTransaction("UpdateRelationships");
                    deletedRelationships.Clear();
                }
                
                else
                {
                    myId.RollBackTransaction("UpdateRelationships");
                }

            }
            catch
            {
                myId.RollBackTransaction("UpdateRelationships");
                throw;
            }
            return result;
        }

        /// <summary>
        /// Same delete, add-or-update and commit sequence for contractor licenses under the
        /// "UpdateLicenses" transaction. The license delete queue is cleared after a commit.
        /// </summary>
        private Result UpdateLicensesLinks()
        {
            Result result = Result.Success;
            IContactIdentity myId = Identity;
            myId.BeginTransaction("UpdateLicenses");
            try
            {

                IContractorsLicenseCollection licenses = myId.ContractorLicenses;

                IContractorsLicenseCollection deletedLicenses = (IContractorsLicenseCollection)GetStateValue(_LicenseDeleteStateId);
                if (result.IsSuccess)
                {
                    foreach (IContractorsLicense dLicense in deletedLicenses)
                    {
                        if (dLicense.ContractorsLicenseKey >= 1000)
                        {
                            result += dLicense.Delete();
                        }
                    }
                    foreach (IContractorsLicense license in licenses)
                    {
                        if (license.ContractorsLicenseKey < 1000)
                        {
                            result += license.Add();
                        }
                        else
                        {
                            result += license.Update();
                        }
                    }
                }

                if (result.IsSuccess)
                {
                    result = myId.CommitTransaction("UpdateLicenses");
                    deletedLicenses.Clear();
                }
                
                else
                {
                    myId.RollBackTransaction("UpdateLicenses");
                }
            }
            catch
            {
                myId.RollBackTransaction("UpdateLicenses");
                throw;
            }
            return result;
        }

        /// <summary>
        /// Same sequence for licensed relationships under "UpdateLicensedContacts", using Licensees
        /// and its own delete queue.
        /// </summary>
        private Result UpdateLicensedContactLinks()
        {
            Result result = Result.Success;
            IContactIdentity myId = Identity;
            myId.BeginTransaction("UpdateLicensedContacts");
            try
            {

                ILicensedRelationshipCollection licensees = myId.Licensees;

                ILicensedRelationshipCollection deletedRelationships = (ILicensedRelationshipCollection)GetStateValue(_LicensedContactDeleteStateId);
                if (result.IsSuccess)
                {
                    foreach (ILicensedRelationship dRelationship in deletedRelationships)
                    {
                        if (dRelationship.LicensedRelationshipKey >= 1000)
                        {
                            result += dRelationship.Delete();
                        }
                    }
                    foreach (ILicensedRelationship relationship in licensees)
                    {
                        if (relationship.LicensedRelationshipKey < 1000)
                        {
                            result += relationship.Add();
                        }
                        else
                        {
                            result += relationship.Update();
                        }
                    }
                }

                if (result.IsSuccess)
                {
                    result = myId.CommitTransaction("UpdateLicensedContacts");
                    deletedRelationships.Clear();
                }
                
                else
                {
                    myId.RollBackTransaction("UpdateLicensedContacts");
                }
            }
            catch
            {
                myId.RollBackTransaction("UpdateLicensedContacts");
                throw;
            }
            return result;
        }
        /// <summary>
        /// Same sequence for contractor insurance under the "UpdateInsurance" transaction.
        /// </summary>
        private Result UpdateInsuranceLinks()
        {
            Result result = Result.Success;
            IContactIdentity myId = Identity;
            myId.BeginTransaction("UpdateInsurance");
            try
            {

                IContractorInsuranceCollection insurances = myId.ContractorInsurance;

                IContractorInsuranceCollection deletedInsurance = (IContractorInsuranceCollection)GetStateValue(_InsuranceDeleteStateId);
                if (result.IsSuccess)
                {
                    foreach (IContractorInsurance dIns in deletedInsurance)
                    {
                        if (dIns.ContractorInsuranceKey >= 1000)
                        {
                            result += dIns.Delete();
                        }
                    }
                    foreach (IContractorInsurance ins in insurances)
                    {
                        if (ins.ContractorInsuranceKey < 1000)
                        {
                            result += ins.Add();
                        }
                        else
                        {
                            result += ins.Update();
                        }
                    }
                }

                if (result.IsSuccess)
                {
                    result = myId.CommitTransaction("UpdateInsurance");
                    deletedInsurance.Clear();
                }
                
                else
                {
                    myId.RollBackTransaction("UpdateInsurance");
                }
            }
            catch
            {
                myId.RollBackTransaction("UpdateInsurance");
                throw;
            }
            return result;
        }
        /// <summary>
        /// Same sequence for DBA names under the "UpdateDba" transaction. The primary flags set by
        /// EnforceUniquePrimaryDbaName reach storage through the Update calls.
        /// </summary>
        private Result UpdateDbaLinks()
        {
            Result result = Result.Success;
            IContactIdentity myId = Identity;
            myId.BeginTransaction("UpdateDba");
            try
            {

                IDbaNameCollection dbaNames = myId.DbaNames;

                IDbaNameCollection deletedNames = (IDbaNameCollection)GetStateValue(_DbaNameDeleteStateId);
                if (result.IsSuccess)
                {
                    foreach (IDbaName dDba in deletedNames)
                    {
                        if (dDba.DbaNameKey >= 1000)
                        {
                            result += dDba.Delete();
                        }
                    }
                    foreach (IDbaName dba in dbaNames)
                    {
                        if (dba.DbaNameKey < 1000)
                        {
                            result += dba.Add();
                        }
                        else
                        {
                            result += dba.Update();
                        }
                    }
                }

                if (result.IsSuccess)
                {
                    result = myId.CommitTransaction("UpdateDba");
                    deletedNames.Clear();
                }
                
                else
                {
                    myId.RollBackTransaction("UpdateDba");
                }
            }
            catch
            {
                myId.RollBackTransaction("UpdateDba");
                throw;
            }
            return result;
        }
        
        /// <summary>
        /// Deletes queued contacts, then adds contacts with temporary keys (after binding them to
        /// this identity's key) and updates stored ones. Inside the same loop, with the billing
        /// license, the shared entitlement is added when its type code is set, its key is at most 1
        /// and the user has AddUpdateView access. This check repeats for each contact.
        /// </summary>
        private Result UpdateContactLinks()
        {
            Result result = Result.Success;
            IContactIdentity myId = Identity;
            myId.BeginTransaction("UpdateContacts");
            try
            {

                IContactCollection contacts = myId.Contacts;
                IContactCollection deletedContacts = (IContactCollection)GetStateValue(_ContactDeleteStateId);
                if (result.IsSuccess)
                {
                    foreach (IContact dContact in deletedContacts)
                    {
                        if (dContact.ContactKey >= 1000)
                        {
                            result += dContact.Delete();
                            // On result code 6012 the constraint-violation message box opens, its
                            // result replaces the delete failure, and the contact is put back in
                            // the collection, so the remaining work and the commit still proceed.
                            if (result.Code == 6012)
                            {
                                string msg = LoadLocalString("ConstraintViolationMessage");
                                string title = LoadLocalString("ConstraintViolationTitle");
                                result = VisualApplet.OpenMessageBox(title, msg, this.VContext.Page);
                                contacts.Add(dContact);
                            }
                        }
                    }
                    foreach (IContact contact in contacts)
                    {
                        if (contact.ContactKey < 1000)
                        {
                            contact.Identity.IdentityKey = myId.IdentityKey;
                            result += contact.Add();
                        }
                        else
                        {
                            result += contact.Update();
                        }
                        // give the user add/update rights
                        // this is the entitlement contact when we are adding/updating/deleting
                        // Entitlement information
                        if (CurrentUser.HasLicense("Utility Billing"))
                        {
                            IEntitlementContact ec = (CompList.GetByID(m_ENTITLEMENTCONTACT)) as IEntitlementContact;
                            if (ec != null)
                            {
                                // The type code counts as set when it is neither
                                // NullDefault.StringDefault nor a single space.
                                if (ec.EntitlementType.Code != NullDefault.StringDefault && ec.EntitlementType.Code != " ")
                                {
                                    ec.Identity.IdentityKey = myId.IdentityKey;
                                    if (ec.EntitlementContactKey <= 1 && CurrentUser.HasAccess((int)EntitlementContactAccessCodes.AddUpdateView) == true)
                                    {
                                        result += ec.Add();
                                    }
                                }
                            }
                            else
                            {
                                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL EntitlementContact component in UpdateIdentity().");
                            }
                        }
                    }
                }

                if (result.IsSuccess)
                {
                    // Commit, then clear the contact delete queue. On failure the transaction
                    // rolls back and the queued contacts stay for the next attempt.
                    result = myId.CommitTransaction("UpdateContacts");
                    deletedContacts.Clear();
                }
                else
                {
                    myId.RollBackTransaction("UpdateContacts");
                }
            }
            catch
            {
                myId.RollBackTransaction("UpdateContacts");
                throw;
            }
            return result;
        }

        /// <summary>
        /// With Add access and valid page controls, a new identity gets a blank contact if it has
        /// none, and all records are written through AddAllRecords. If that fails, the blank
        /// contact is removed again so a retry does not add a second one. On success, the stored
        /// key becomes _CurrentKey and the modal closes with "Add", passing the contact too when
        /// there is exactly one.
        /// </summary>
        public Result AddNewIdentity()
        {
            Result result = Result.Success;
            if (!ValidateContactTypes())
            {
                OpenMessageBox(LoadLocalString("ContactMissingContactType"));
                return result;
            }
            if (!ValidateContactInfo())
            {
                OpenMessageBox(LoadLocalString("ContactMissingInfo"));
                return result;
            }
            IContactIdentity myId = Identity;
            if (CurrentUser.HasAccess((int)ContactIdentityAccessCodes.Add) == true)
            {
                bool valid = ValidatePageControls();
                if (valid)
                {
                    bool isAdded = false;
                    if (myId.Contacts.Count == 0)
                    {
                        isAdded = true;
                        myId.Contacts.Add(this.NewComponent<IContact>());
                    }
                    result = AddAllRecords(myId);                    

                    if (result.HasFailed)
                    {
                        if (isAdded)
                        {
                            myId.Contacts.Remove(myId.Contacts[0]);
                        }
                    }

                    if (result.IsSuccess)
                    {
                        _CurrentKey = myId.IdentityKey.ToString();
                        if (myId.Contacts.Count == 1)
                        {
                            CloseModalView(true, _CurrentKey, "Add", myId.Contacts[0]);
                        }
                        else
                        {
                            CloseModalView(true, _CurrentKey, "Add");
                        }
                    }
                }
            }
            else
            {
                string message = "";
                // Loads the CannotAddRecord message through ServerApplication.Strings rather than
                // LoadLocalString, then shows it.
                ServerApplication.Strings.LoadLocalString(ref message, this, "CannotAddRecord");
                OpenMessageBox(message);
            }
            return result;
        }

        /// <summary>
        /// Adds the identity first so its children can point at it, then writes relationships, DBA
        /// names, licenses, licensed relationships, insurance, notifications and contacts in that
        /// order, and finally the entitlement. Each group is skipped once the result has failed,
        /// but within a group every item is attempted. A temporary key is recorded in a dictionary
        /// before each Add. A repeated key makes Dictionary.Add throw, which the catch below turns
        /// into an error and a rollback.
        /// </summary>
        private Result AddAllRecords(IContactIdentity myId)
        {
            Result result = Result.Success;
            string sourceId = "AddIdentityAndContact";
            result = myId.BeginTransaction(sourceId);
            if (result.IsSuccess)
            {
                try
                {
                    IContactCollection contacts = myId.Contacts;
                    IIdentityRelationshipCollection relationships = myId.RelationshipDestinations;
                    IDbaNameCollection dbaNames = myId.DbaNames;
                    IContractorInsuranceCollection insurance = myId.ContractorInsurance;
                    IContractorsLicenseCollection licenses = myId.ContractorLicenses;
                    ILicensedRelationshipCollection licensedRelationships = myId.Licensees;
                    INotificationCollection notifications = myId.Notifications;

                    Dictionary<int, IContact> contactDict = new Dictionary<int, IContact>();
                    Dictionary<int, IDbaName> dbaNameDict = new Dictionary<int, IDbaName>();
                    Dictionary<int, IContractorInsurance> insuranceDict = new Dictionary<int, IContractorInsurance>();
                    Dictionary<int, IContractorsLicense> licenseDict = new Dictionary<int, IContractorsLicense>();
                    Dictionary<int, IIdentityRelationship> relationshipDict = new Dictionary<int, IIdentityRelationship>();
                    Dictionary<int, ILicensedRelationship> licensedRelationshipDict = new Dictionary<int, ILicensedRelationship>();
                    Dictionary<int, INotification> notificationDict = new Dictionary<int, INotification>();

                    // Only after the identity has its stored key can the loops below bind each
                    // child to it.
                    result = myId.Add();
                    if (result.IsSuccess)
                    {
                        foreach (IIdentityRelationship relationship in relationships)
                        {
                            relationshipDict.Add(relationship.IdentityRelationshipKey, relationship);
                            relationship.Source = myId;
                            result += relationship.Add();
                        }
                    }
                    if (result.IsSuccess)
                    {
                        foreach (IDbaName dbaName in dbaNames)
                        {
                            dbaNameDict.Add(dbaName.DbaNameKey, dbaName);
                            dbaName.Identity = myId;
                            result += dbaName.Add();
                        }
                    }
                    if (result.IsSuccess)
                    {
                        foreach (IContractorsLicense license in licenses)
                        {
                            licenseDict.Add(license.ContractorsLicenseKey, license);
                            license.Licensee = myId;
                            result += license.Add();
                        }
                    }
                    if (result.IsSuccess)
                    {
                        foreach (ILicensedRelationship licRelationship in licensedRelationships)
                        {
                            licensedRelationshipDict.Add(licRelationship.LicensedRelationshipKey, licRelationship);
                            licRelationship.LicenseProvidedFor = myId;
                            result += licRelationship.Add();
                        }
                    }
                    if (result.IsSuccess)
                    {
                        foreach (IContractorInsurance ins in insurance)
                        {
                            insuranceDict.Add(ins.ContractorInsuranceKey, ins);
                            ins.Insured = myId;
                            result += ins.Add();
                        }
                    }
                    if (result.IsSuccess)
                    {
                        foreach (INotification notification in notifications)
                        {
                            notificationDict.Add(notification.NotificationKey, notification);
                            notification.ContactIdentity = myId;
                            result += notification.Add();
                        }
                    }
                    if (result.IsSuccess)
                    {
                        foreach (IContact cont in contacts)
                        {
                            contactDict.Add(cont.ContactKey, cont);
                            cont.Identity.IdentityKey = myId.IdentityKey;
                            result += cont.Add();
                        }
                    }

                    //
                    // Add the Entitlement information
                    //
                    if (result.IsSuccess && CurrentUser.HasAccess((int)EntitlementContactAccessCodes.AddUpdateView) && CurrentUser.HasLicense("Utility Billing"))
                    {
                        IEntitlementContact ec = (CompList.GetByID(m_ENTITLEMENTCONTACT)) as IEntitlementContact;
                        if (ec != null)
                        {
                            // The entitlement is written only when its type code has non-blank
                            // text. Trim runs on the code directly, so the code itself must not be
                            // null.
                            if (!String.IsNullOrEmpty(ec.EntitlementType.Code.Trim()))
                            {
                                ec.Identity.IdentityKey = myId.IdentityKey;
                                result += ec.Add();
                            }
                        }
                        else
                        {
                            result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL EntitlementContact component in UpdateIdentity().");
                        }
                    }

                    if (result.HasFailed)
                    {
                        // A duplicate federal tax id gets its own localized message, and the
                        // message box result is combined into the failed result.
                        if (result.Code == (long)ContactIdentityResultCodes.DuplicateFederalTaxId)
                        {
                            string message = "";
                            ServerApplication.Strings.LoadLocalString(ref message, this, "INVALIDFederalTaxId");
                            result += OpenMessageBox(message);
                        }
                    }

                    if (result.IsSuccess)
                    {
                        result = myId.CommitTransaction(sourceId);
                    }
                    else
                    {
                        result += myId.RollBackTransaction(sourceId);
                    }

                    // After a rollback, any identity collection that reads back empty is refilled
                    // from the local reference captured before the writes, and each item gets back
                    // the temporary key its dictionary recorded. If an item carried key 3 before
                    // the failed write, it carries 3 again, so the next attempt still treats it as
                    // new.
                    if (result.HasFailed)
                    {
                        if (myId.RelationshipDestinations.Count == 0)
                        {
                            relationships.Cast<IIdentityRelationship>().ToList().ForEach(x => { myId.RelationshipDestinations.Add(x); });
                            relationshipDict.ToList().ForEach(y => { y.Value.IdentityRelationshipKey = y.Key; });
                        }
                        if (myId.DbaNames.Count == 0)
                        {
                            dbaNames.Cast<IDbaName>().ToList().ForEach(x => { myId.DbaNames.Add(x); });
                            dbaNameDict.ToList().ForEach(y => { y.Value.DbaNameKey = y.Key; });
                        }
                        if (myId.ContractorInsurance.Count == 0)
                        {
                            insurance.Cast<IContractorInsurance>().ToList().ForEach(x => { myId.ContractorInsurance.Add(x); });
                            insuranceDict.ToList().ForEach(y => { y.Value.ContractorInsuranceKey = y.Key; });
                        }
                        if (myId.ContractorLicenses.Count == 0)
                        {
                            licenses.Cast<IContractorsLicense>().ToList().ForEach(x => { myId.ContractorLicenses.Add(x); });
                            licenseDict.ToList().ForEach(y => { y.Value.ContractorsLicenseKey = y.Key; });
                        }
                        if (myId.Licensees.Count == 0)
                        {
                            licensedRelationships.Cast<ILicensedRelationship>().ToList().ForEach(x => { myId.Licensees.Add(x); });
                            licensedRelationshipDict.ToList().ForEach(y => { y.Value.LicensedRelationshipKey = y.Key; });
                        }
                        if (myId.Contacts.Count == 0)
                        {
                            contacts.Cast<IContact>().ToList().ForEach(x => { myId.Contacts.Add(x); });
                            contactDict.ToList().ForEach(y => { y.Value.ContactKey = y.Key; });
                        }
                        if (myId.Notifications.Count == 0)
                        {
                            notifications.Cast<INotification>().ToList().ForEach(x => { myId.Notifications.Add(x); });
                            notificationDict.ToList().ForEach(y => { y.Value.NotificationKey = y.Key; });
                        }
                    }
                }
                catch(Exception ex)
                {
                    // An exception replaces the result with a generic error holding the exception
                    // and rolls back. The collection restoration above does not run in this path.
                    result = new Result(0, ResultSeverity.Error, "Unable to add identity and contact information", ex);
                    result += myId.RollBackTransaction(sourceId);
                }
            }
            return result;
        }

        /// <summary>
        /// An unchanged page closes at once with _CurrentKey and "Add". Otherwise a Yes/No box asks
        /// first, and CloseContact receives the button pressed.
        /// </summary>
        public void CancelChanges()
        {
            if (!IsModified)
            {
                CloseModalView(true, _CurrentKey, "Add");
                return;
            }

            OpenMessageBox("You might lose data if you close at this time. Are you sure you want to close?",
                    new EventDelegate(CloseContact),
                    new CmdShowMessageBox.MessageBoxButton[] { CmdShowMessageBox.MessageBoxButton.Yes, CmdShowMessageBox.MessageBoxButton.No });


        }

        public Result CloseContact(params object[] args)
        {
            Result result = Result.Success;

            // args[0] holds the button name as text, compared against the text of the Yes button.
            // Any other answer leaves the page open and returns Success.
            if (((CmdShowMessageBox.MessageBoxButton.Yes).ToString() == (string)args[0]))
            {
                IContactIdentity myId = Identity;
                IContactCollection contacts = myId.Contacts;
                //Any system contacts that were added during add new contact must be deleted
                if (myId != null)
                {
                    foreach (IContact contact in myId.Contacts)
                    {
                        // Unsaved contacts (keys below 1000) that carry a web user key above 1
                        // have that web user loaded and deleted, if it exists in storage.
                        if (contact.ContactKey < 1000 && contact.WebUser.WebUserKey > 1)
                        {
                            IWebUser wuser = (IWebUser)this.NewComponent("Welririx.DynamicPortal.WebUser", this.CurrentUser.UserInfo);
                            if (wuser != null)
                            {
                                wuser.WebUserKey = contact.WebUser.WebUserKey;
                                result = wuser.LoadByKey();
                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    result = wuser.Delete();
                                }
                            }
                        }
                    }
                }
                foreach (IContact contact in contacts)
                {
                    // Temporary contact keys from 2 to 999 are reset to NullDefault.IntDefault
                    // before the view closes. Key 1 and stored keys of 1000 and above keep their
                    // values.
                    if (contact.ContactKey > 1 && contact.ContactKey < 1000)
                    {
                        contact.ContactKey = NullDefault.IntDefault;
                    }
                }

                result = CloseModalView(true, _CurrentKey, "Add");
            }

            return result;
        }

        #endregion // Update / Add / Cancel

        #region Page Functions
        public Result SwapTabPaneRule(params object[] p)
        {
            Result result = Result.Success;
            string url = null;
            // Maps a tab id to its user control path. An unknown tab id leaves url null, so
            // nothing is filled or refreshed and Success is returned.
            switch ((string)p[0])
            {
                case "tabPageContacts":
                    url = "/BrowserUpdateIdentityContacts.ascx";
                    break;
                case "tabPageDuplicates":
                    url = "/BrowserUpdateIdentityDuplicates.ascx";
                    break;
                case "tabPageRelationships":
                    url = "/BrowserUpdateIdentityRelationships.ascx";
                    break;
                case "tabPageFinancial":
                    url = "/BrowserUpdateIdentityFinancial.ascx";
                    break;
                case "tabPageLicenses":
                    url = "/BrowserUpdateIdentityLicenses.ascx";
                    break;
                case "tabPageInsurance":
                    url = "/BrowserUpdateIdentityInsurance.ascx";
                    break;
                case "tabPageNotification":
                    url = "/BrowserUpdateIdentityNotifications.ascx";
                    break;
            }
            if (url != null)
            {
                result = FillTab(VContext.SourceID, (string)p[0], PagePath + url);
                // For a new identity, the duplicates grid is taken out of the page right after the
                // tab fills. The DBA grid on the same tab stays.
                if ((string)p[0] == "tabPageDuplicates" && _IsNew)
                {
                    Grid gdDup = (Grid)FindControl(GetDecoratedName(_DuplicatesGridId));
                    gdDup.Parent.Controls.Remove(gdDup);
                }
                result += RefreshTab((string)p[0]);
            }
            return result;
        }
        /// <summary>
        /// Dispatches to the refresher for the tab just filled. The financial tab first renders
        /// credit history and then redraws its entitlement labels from the state flags.
        /// </summary>
        private Result RefreshTab(string tabId)
        {
            switch (tabId)
            {
                case "tabPageContacts":
                    return RefreshContactsTab();

                case "tabPageRelationships":
                    return RefreshRelationshipsTab();

                case "tabPageDuplicates":
                    return RefreshDuplicatesTab();

				case "tabPageFinancial":
					RenderCreditHistory();
					return RefreshFinancialTab();

                case "tabPageLicenses":
                    return RefreshLicensesTab();

                case "tabPageInsurance":
                    return RefreshInsuranceTab();

                case "tabPageNotification":
                    return RefreshNotificationTab();

                default:
                    return Result.Success;
            }
        }

        private Result RefreshInsuranceTab()
        {
            Result result = Result.Success;
            // Refreshes the insurance grid from its current state and returns Success.
            GridState insGrid = GetGridState(_InsurancesGridId);
            insGrid.Refresh(true);
            return result;
        }

        private Result RefreshLicensesTab()
        {
            Result result = Result.Success;
            GridState grid;
            // Each of the three grids is refreshed only when its state can be found. The
            // available-licenses collection is refilled through the identity before its grid
            // refreshes, and the result of that fill is what the method returns.
            if ((grid = GetGridState(_LicenseGridId)) != null)
            {
                grid.Refresh(true);
            }
            if ((grid = GetGridState(_LicensedContactsGridId)) != null)
            {
                grid.Refresh(true);
            }
            if ((grid = GetGridState(_AvailableLicensesGridId)) != null)
            {
                IContractorsLicenseCollection availableLicenses = (IContractorsLicenseCollection)this.CompList.GetByID(AvailableLicensesCompListId);

                result = Identity.GetContractorsLicenses(availableLicenses);
                
                grid.Refresh(true);

            }

            return result;
        }

        private Result RefreshFinancialTab()
        {
            Result result = Result.Success;

            // Unboxes the three flags and sends one client command per label, so the visible
            // labels always follow what the other methods last stored.
            bool setup = (bool)GetStateValue(_SetupEntitlementStateId);
            bool notsetup = (bool)GetStateValue(_NotSetupEntitlementStateId);
            bool showsetup = (bool)GetStateValue(_ShowSetupEntitlementStateId);

            result += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("lblSetupEntitlement"), "Visible", setup));
            result += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("lblNotSetupEntitlement"), "Visible", notsetup));
            result += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("lblShowEntitlement"), "Visible", showsetup));

            return result;
        }

		/// <summary>
		/// Swaps the credit history control into uccCreditHistorySwap and loads the credit data,
		/// but only for stored identities, with view access and credit rating set up.
		/// </summary>
		private Result RenderCreditHistory()
		{
			Result result = Result.Success;
			bool bSetUp = false;
			ICreditRatingSetup creditRatingSetup = ServerApplication.NewComponent("Welririx.Resources.CreditRatingSetup", this.CurrentUser) as ICreditRatingSetup;
			if(creditRatingSetup != null)
			{
				result += creditRatingSetup.IsSetup(ref bSetUp);
			}

			if(CurrentUser.HasAccess(accid_CreditHistory_View))
			{
				if( bSetUp == true && _IsNew == false)
				{
					result += this.SwapView(GetDecoratedName("uccCreditHistorySwap"), this.PagePath+"/BrowserUpdateIdentityFinancialSwapCreditHistory.ascx");
					result += this.LoadAndDisplayCreditInformation();
				}
			}

			return result;
		}

        private Result RefreshContactsTab()
        {
            Result result = Result.Success;
            // Refreshes the contacts grid from its current state.
            GridState contactGrid = GetGridState(_ContactGridID);
            contactGrid.Refresh(true);

            return result;
        }

        private Result RefreshRelationshipsTab()
        {
            Result result = Result.Success;
            string relationshipsGridId = GetDecoratedName(_RelationshipsGridID);
            string duplicateRelationshipsGridId = GetDecoratedName(_DuplicateRelationshipsGridID);
            if (relationshipsGridId != null && relationshipsGridId != String.Empty)
            {
                IContactIdentity myId = this.Identity;
                string[] columns = new string[]{"gcRelationshipKey", 
                                                "gcIdentityKey", 
                                                "gcIsSource",
                                                "gcLastName", 
                                                "gcFirstName", 
                                                "gcMiddleInitial", 
                                                "gcRelationship", 
                                                "gcEffective", 
                                                "gcExpired"};
                // The first grid shows the identity's own relationships. The exclude key of -1
                // removes only rows whose other party has key -1.
                PopulateRelationshipsGrid(relationshipsGridId, columns, myId.RelationshipSources, myId.RelationshipDestinations, -1);

                // The second grid lists relationships where the ultimate primary duplicate, or an
                // identity whose PrimaryDuplicate is it, sits on the destination end and then on
                // the source end. The two terms for each end are grouped through
                // IDOpNestCollection with the And and Or concatenators.
                int ultimatePrimaryKey = myId.UltimatePrimaryDuplicate.IdentityKey;

                IIdentityRelationshipCollection primarySources = (IIdentityRelationshipCollection)NewComponent("Welririx.Resources.IdentityRelationshipCollection");
                DBOperativeCollection destinationTerms = new DBOperativeCollection();
                destinationTerms.Add(new IDOperativeByCommonID("Resources", "IdentityRelationship.Destination", ultimatePrimaryKey));
                destinationTerms.Add(new IDOperativeByCommonID("Resources", "IdentityRelationship.Destination.PrimaryDuplicate", ultimatePrimaryKey));
                IDOpNestCollection highestDuplicate = new IDOpNestCollection(destinationTerms, Concatinator.And, Concatinator.Or);

                DBOperativeCollection parameter = new DBOperativeCollection();
                parameter.Add(highestDuplicate);
                result += primarySources.Load(parameter);

                IIdentityRelationshipCollection primaryDestinations = (IIdentityRelationshipCollection)NewComponent("Welririx.Resources.IdentityRelationshipCollection");
                parameter = new DBOperativeCollection();
                parameter.Add(new IDOperativeByCommonID("Resources", "IdentityRelationship.Source", ultimatePrimaryKey));
                parameter.Add(new IDOperativeByCommonID("Resources", "IdentityRelationship.Source.PrimaryDuplicate", ultimatePrimaryKey));
                highestDuplicate = new IDOpNestCollection(parameter, Concatinator.And, Concatinator.Or);

                parameter = new DBOperativeCollection();
                parameter.Add(highestDuplicate);
                result += primaryDestinations.Load(parameter);
                columns = new string[]{ "gcRelationshipKey2", 
                                        "gcIdentityKey2", 
                                        "gcIsSource2", 
                                        "gcLastName2", 
                                        "gcFirstName2", 
                                        "gcMiddleInitial2", 
                                        "gcRelationship2", 
                                        "gcEffective2", 
                                        "gcExpired2"};

                // Rows whose other party is this identity are left out of the second grid, so the
                // identity does not show up related to itself.
                PopulateRelationshipsGrid(duplicateRelationshipsGridId, columns, primarySources, primaryDestinations, myId.IdentityKey);
            }
            return result;
        }
        private Result RefreshDuplicatesTab()
        {
            Result result = Result.Success;
            PopulateDuplicatesGrid();
            GridState dbaGrid = GetGridState(_DbaNamesGridId);
            if (dbaGrid != null)
            {
                dbaGrid.Refresh(true);
            }

            return result;
        }
        /// <summary>
        /// Builds a table with the given column ids, so each array must list nine ids in the order
        /// of the row values below. Rows from the sources collection show the Source party with
        /// IsSource false and the source relationship code. Rows from the destinations collection
        /// show the Destination party with true and the destination code. All rows replace the grid
        /// data through AddData.
        /// </summary>
        private void PopulateRelationshipsGrid(string relationshipsGridId, string[] columnIds, IIdentityRelationshipCollection sources, IIdentityRelationshipCollection destinations, int excludeKey)
        {
            GridState grid = GetGridState(relationshipsGridId);
            DataTable table = new DataTable();
            foreach (string columnId in columnIds)
            {
                table.Columns.Add(columnId);
            }

            foreach (IIdentityRelationship relationship in sources)
            {
                if (relationship.Destination.IdentityKey != excludeKey)
                {
                    object[] row = new object[] { relationship.IdentityRelationshipKey, relationship.Source.IdentityKey, false, relationship.Source.LastName, relationship.Source.FirstName, relationship.Source.MiddleName, relationship.SourceRelationship.Code, relationship.EffectiveDate, relationship.ExpireDate };
                    table.Rows.Add(row);
                }
            }
            foreach (IIdentityRelationship relationship in destinations)
            {
                if (relationship.Source.IdentityKey != excludeKey)
                {
                    object[] row = new object[] { relationship.IdentityRelationshipKey, relationship.Destination.IdentityKey, true, relationship.Destination.LastName, relationship.Destination.FirstName, relationship.Destination.MiddleName, relationship.DestinationRelationship.Code, relationship.EffectiveDate, relationship.ExpireDate };
                    table.Rows.Add(row);
                }
            }

            grid.AddData(table);
        }
        /// <summary>
        /// Works only when the duplicates grid state is found. Rows from ExplicitDuplicates show
        /// the duplicate party with the not-primary text, and rows from ExplicitPrimaryDuplicate
        /// show the primary party with the primary text. Both use the alias text when IsAlias is
        /// set and the duplicate text otherwise.
        /// </summary>
        private void PopulateDuplicatesGrid()
        {
            const string _GridColumnId_Primary_gcKey = "_gcKey";
            const string _GridColumnId_gcIdentityKey = "gcIdentityKey";
            const string _GridColumnId_gcLastName = "gcLastName";
            const string _GridColumnId_gcFirstName = "gcFirstName";
            const string _GridColumnId_gcMiddleInitial = "gcMiddleInitial";
            const string _GridColumnId_gcRelationship = "gcRelationship";
            const string _GridColumnId_gcIsPrimary = "gcIsPrimary";

            GridState grid = GetGridState(_DuplicatesGridId);

            if (grid != null)
            {

                string aliasGridText = LoadLocalString("AliasGridText");
                string duplicateGridText = LoadLocalString("DuplicateGridText");
                string primaryTrueGridText = LoadLocalString("IsPrimaryTrueGridText");
                string primaryFalseGridText = LoadLocalString("IsPrimaryFalseGridText");

                IContactIdentity myId = Identity;

                // populate a table to bind to the duplicate information grid
                DataTable table = new DataTable();
                table.Columns.Add(_GridColumnId_Primary_gcKey);
                table.Columns.Add(_GridColumnId_gcIdentityKey);
                table.Columns.Add(_GridColumnId_gcLastName);
                table.Columns.Add(_GridColumnId_gcFirstName);
                table.Columns.Add(_GridColumnId_gcMiddleInitial);
                table.Columns.Add(_GridColumnId_gcRelationship);
                table.Columns.Add(_GridColumnId_gcIsPrimary);

                foreach (IIdentityDuplicate d in myId.ExplicitDuplicates)
                {
                    object[] row = new object[] { d.IdentityDuplicateKey, d.DuplicateContact.IdentityKey, d.DuplicateContact.LastName, d.DuplicateContact.FirstName, d.DuplicateContact.MiddleName, (d.IsAlias ? aliasGridText : duplicateGridText), primaryFalseGridText };
                    table.Rows.Add(row);
                }
                foreach (IIdentityDuplicate d in myId.ExplicitPrimaryDuplicate)
                {
                    object[] row = new object[] { d.IdentityDuplicateKey, d.PrimaryContact.IdentityKey, d.PrimaryContact.LastName, d.PrimaryContact.FirstName, d.PrimaryContact.MiddleName, (d.IsAlias ? aliasGridText : duplicateGridText), primaryTrueGridText };
                    table.Rows.Add(row);
                }

                grid.AddData(table);
            }
        }


        /// <summary>
        /// Retrieves the Grid's GridState object.
        /// </summary>
        private GridState GetGridState(string gridId)
        {
            // Returns null only when the decorated name is null. Otherwise, when no control value
            // is stored, the control found by id is cast to Grid for its state.
            gridId = GetDecoratedName(gridId);
            if (gridId != null)
            {
                // The GridState will only be available if it's been stored in the control value.
                // If not, the actual grid state (which is the first place control values get written
                // to) can be used.
                GridState grid = (GetControlValue(gridId) as GridState) ??
                                 ((Grid)FindControl(gridId)).State;
                return grid;
            }

            return null;
        }

        private Result RefreshNotificationTab()
        {
            Result result = Result.Success;
            // The refresh result is returned directly.
            GridState notificationsGrid = GetGridState(_NotificationsGridId);

            result = notificationsGrid.Refresh(true);

            return result;
        }

        private Result SetIsAgencyContractorAttribute(bool toSet)
        {
            // Sets the Checked attribute of the contractor checkbox on the page.
            return SetControlAttribute("_cbIsContractor", "Checked", toSet);
        }

        public Result OnIsContractorChanged()
        {
            // Makes the contractor id required exactly when the checkbox is ticked. The control
            // value is unboxed, so it must be a bool.
            return SetControlAttribute("_ebContractorId", "Required", (bool)GetControlValue("_cbIsContractor"));
        }

        public Result OnZoomContact(int key)
        {
            Result result = Result.Success;
            // Opens the identity browser applet on the given key, separate from this page.
            result = OpenApplet("Welririx.Core.IdentityBrowserApplet", key);
            return result;
        }

        public Result OpenContact(params object[] args)
        {
            // edit the contact information
            Result result = Result.Success;
            // Passes only the contact key as text, unlike the six-argument list UpdateContact
            // sends. OnUpdateContact still handles the close.
            int contactKey = Convert.ToInt32(args[0]);


            CallChildApplet("Welririx.Resources.UpdateContactApplet",
                              new EventDelegate(OnUpdateContact),
                              new object[] { Convert.ToString(contactKey) });

            return result;
        }

        public override Result DefaultUpdateRule()
        {
            // After a successful identity save, the page gets CmdUpdateRecordSuccess. A failed
            // save returns its result without that command.
            Result result = UpdateIdentity();
            if (result.IsSuccess)
            {
                result = Page.AddCommand(new CmdUpdateRecordSuccess());
            }
            return result;
        }
        #endregion

        // Begin Struct ResultCodesApplet
        public struct ResultCodesApplet
        {
            /// <summary>
            /// Result code used for every null-component error this applet builds.
            /// </summary>
            public const long NULLComponent = 0;
        }
        // End Struct ResultCodesApplet
    }
    // End Class UpdateIdentityApplet
}
