/*
 * Drives a contact edit dialog. The InitView overloads record an action ("Open Contact
 * Information" to edit, "Contact Information" to create) and a tree node, may preload the
 * "Contact" and "Identity" components held in CompList, and open a modal page. The action and node
 * are kept between requests through SaveStateSettings and RetrieveStateSettings, and InitialLoad
 * uses them to fill the page. UpdateContact checks the page, the email rules and, when licensed,
 * the address before SaveChanges updates or adds the record and closes the view. Other handlers
 * switch phone masks, remove an unsaved web user on cancel, and open child applets whose return
 * handlers refresh the contact's web user.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.DynamicPortal;
using Welririx.Contact.Identity.Version2;

namespace Welririx.Resources
{
    /// <summary>
    /// Keeps two per-dialog fields, method and currentNode, which the InitView overloads set and
    /// which InitialLoad, SaveChanges and PageUrl branch on.
    /// </summary>
    public class UpdateContactApplet : InfoViewerApplet
    {
        /// <summary>
        /// State keys for the identity handed in by the identity editor, its count, and the name of
        /// the screen that opened this dialog; CleanUpStateSettings clears all three.
        /// </summary>
        private const string STATE_VARIABLE_IDENTITY = "ContactIdentity";
        private const string STATE_VARIABLE_COUNT = "Count";
        private const string STATE_VARIABLE_FROM = "From";
        /// <summary>
        /// Partial control id: UpdateContact finds the delivery drop-down by a control name that
        /// contains this text.
        /// </summary>
        private const string CONTACT_CORR_DELIVERY_DropDownBox = "ddbCorrespondenceDelivery";

        /// <summary>
        /// Action chosen by InitView. It is compared against "Open Contact Information" and
        /// "Contact Information" throughout, and it is null until an InitView overload stores an
        /// action.
        /// </summary>
        private string method;
        /// <summary>
        /// Selected node id as text. It holds a contact key in edit mode and an identity key in
        /// create mode, with "1" rewritten to "999".
        /// </summary>
        private string currentNode;

        /// <summary>
        /// Picks the page by whether an action is set: a null method gives the InfoViewContact
        /// page, and any action gives BrowserUpdateContact.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                if (method == null)
                    return this.PagePath + "/InfoViewContact.aspx";
                else
                    return this.PagePath + "/BrowserUpdateContact.aspx";
            }
        }

        /// <summary>
        /// Registers the two components that the other methods fetch by id ("Contact" and
        /// "Identity"). It also defaults the From state to "Contact", so InitialLoad reloads the
        /// contact from its key unless an Identity overload overwrites From.
        /// </summary>
        protected override Welririx.Core.Result SetDefaultValues()
        {
            Result res = base.SetDefaultValues();

            CompList.Add("Welririx.Resources.Contact", "Contact");
            CompList.Add("Welririx.Resources.ContactIdentity", "Identity");
            SaveStateValue(STATE_VARIABLE_FROM, "Contact");

            return res;
        }

        /// <summary>
        /// Restores currentNode and method from the PARENT_NODE and CURRENT_ACTION entries;
        /// SaveStateSettings writes the same keys, so the names must stay in step.
        /// </summary>
        protected override Welririx.Core.Result RetrieveStateSettings()
        {
            Result res = base.RetrieveStateSettings();

            currentNode = (string)GetStateValue("PARENT_NODE");
            method = (string)GetStateValue("CURRENT_ACTION");

            return res;
        }

        /// <summary>
        /// Writes both fields back after the base state is saved, using the key names that
        /// RetrieveStateSettings reads.
        /// </summary>
        protected override
        void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);

            SaveStateValue("PARENT_NODE", currentNode);
            SaveStateValue("CURRENT_ACTION", method);
        }

        /// <summary>
        /// Removes both field entries and the three entries that the Identity overload stores, so
        /// none of them are left for a later dialog.
        /// </summary>
        protected override
        void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue("PARENT_NODE");
            ClearStateValue("CURRENT_ACTION");
            ClearStateValue(STATE_VARIABLE_IDENTITY);
            ClearStateValue(STATE_VARIABLE_COUNT);
            ClearStateValue(STATE_VARIABLE_FROM);
        }

        #region Contact
        /// <summary>
        /// Turns a numeric contact key into node text and follows the string path; for example, 42
        /// becomes "42".
        /// </summary>
        public Result InitView(int contactKey)
        {
            return InitView(contactKey.ToString());
        }

        /// <summary>
        /// Opens the contact view. It sets method to the edit action, requires a non-empty node,
        /// loads the contact and its identity only for real keys, and then opens the
        /// InfoViewContact window. On an empty node it shows the NoParentNode message and returns
        /// Success without opening a window.
        /// </summary>
        public Result InitView(string node)
        {
            Result res = Welririx.Core.Result.Success;

            method = "Open Contact Information";

            if (node != null && node != "")
            {
                currentNode = node;

                if (node == "1") // '1' is parent node id of trees whose nodetype are not specified in NODE_TYPE_DEF file
                    currentNode = "999";
            }
            else
            {
                string errorMessage = "";
                ServerApplication.Strings.LoadLocalString(ref errorMessage, this, "NoParentNode");

                OpenMessageBox(errorMessage);
                return res;
            }

            string modalFrameTitle = "";
            ServerApplication.Strings.LoadLocalString(ref modalFrameTitle, this, "ContactInformation");

            // This test uses the original node, not currentNode. A node of "1" was mapped to "999"
            // above but still skips loading here, and "0" also loads nothing.
            if (node != null && node != "" && node != "0" && node != "1")
            {
                IContact rec_contact = (IContact)CompList.GetByID("Contact");

                rec_contact.Clear();
                // Int32.Parse throws a FormatException if the node text is not numeric.
                rec_contact.ContactKey = Int32.Parse(currentNode);
                res = rec_contact.Load();

                // Sets the identity component to the loaded contact's identity key and loads it
                // separately, so both components describe the same person.
                IContactIdentity contactIdentity = (IContactIdentity)CompList.GetByID("Identity");

                contactIdentity.IdentityKey = rec_contact.Identity.IdentityKey;
                contactIdentity.LoadByKey();
            }

            // The window opens even when no record was loaded. res carries the contact load
            // result; the identity load result is not returned.
            OpenModalWindow(PagePath + "/InfoViewContact.aspx", 800, 636, modalFrameTitle);

            return res;
        }
        #endregion

        #region Contact Portal
        /// <summary>
        /// Portal entry taking an action and a node. "Contact Information" titles the window
        /// CreateContact and "Open Contact Information" titles it UpdateContact; any other action
        /// leaves the title empty. Only the edit action with a real node preloads the contact and
        /// identity.
        /// </summary>
        public Result InitView(string med, string node)
        {
            Result res = Welririx.Core.Result.Success;
            string errorMessage;

            // An empty action stops here with NoMethodName before the node is examined, which
            // leaves currentNode unchanged.
            if (med != null && med != "")
            {
                method = med;
            }
            else
            {
                errorMessage = "";
                ServerApplication.Strings.LoadLocalString(ref errorMessage, this, "NoMethodName");

                OpenMessageBox(errorMessage);
                return res;
            }

            if (node != null && node != "")
            {
                currentNode = node;

                if (node == "1") // '1' is the parentNodeID for the node types that do not specify their parentnodeIDs
                {
                    currentNode = "999";
                }
            }
            else
            {
                errorMessage = "";
                ServerApplication.Strings.LoadLocalString(ref errorMessage, this, "NoParentNode");

                OpenMessageBox(errorMessage);
                return res;
            }

            string modalFrameTitle = "";
            // med is non-empty here because of the check above, so calling Equals on it cannot
            // meet a null.
            if (med.Equals("Contact Information"))
                ServerApplication.Strings.LoadLocalString(ref modalFrameTitle, this, "CreateContact");
            else if (med.Equals("Open Contact Information"))
                ServerApplication.Strings.LoadLocalString(ref modalFrameTitle, this, "UpdateContact");

            // Create mode never preloads here; InitialLoad later treats its node as an identity
            // key.
            if (node != null && node != "" && node != "0" && node != "1" && med.Equals("Open Contact Information"))
            {
                IContact rec_contact = (IContact)CompList.GetByID("Contact");

                rec_contact.Clear();
                rec_contact.ContactKey = Int32.Parse(currentNode);
                res = rec_contact.Load();

                IContactIdentity contactIdentity = (IContactIdentity)CompList.GetByID("Identity");

                contactIdentity.IdentityKey = rec_contact.Identity.IdentityKey;
                contactIdentity.LoadByKey();
            }

            OpenModalWindow(PagePath + "/BrowserUpdateContact.aspx", 800, 636, modalFrameTitle);

            return res;
        }
        #endregion

        #region Contact Portal
        /// <summary>
        /// Same as the four-argument overload with no new record.
        /// </summary>
        public Result InitView(string med, string node, int idKey)
        {
            return InitView(med, node, idKey, null);
        }
        /// <summary>
        /// Portal entry that starts from an identity key and, optionally, a record in a Hashtable.
        /// After the same action and node checks, it loads the identity unless idKey is 0 or 1.
        /// When newRec is given, it clears the contact and refills it from the record's entries.
        /// </summary>
        public Result InitView(string med, string node, int idKey, Hashtable newRec)
        {
            Result res = Welririx.Core.Result.Success;
            string errorMessage;

            if (med != null && med != "")
            {
                method = med;
            }
            else
            {
                errorMessage = "";
                ServerApplication.Strings.LoadLocalString(ref errorMessage, this, "NoMethodName");

                OpenMessageBox(errorMessage);
                return res;
            }

            if (node != null && node != "")
            {
                currentNode = node;

                if (node == "1") // '1' is the parentNodeID for the node types that do not specify their parentnodeIDs
                {
                    currentNode = "999";
                }
            }
            else
            {
                errorMessage = "";
                ServerApplication.Strings.LoadLocalString(ref errorMessage, this, "NoParentNode");

                OpenMessageBox(errorMessage);
                return res;
            }

            string modalFrameTitle = "";
            if (med.Equals("Contact Information"))
            {
                ServerApplication.Strings.LoadLocalString(ref modalFrameTitle, this, "CreateContact");
            }
            else if (med.Equals("Open Contact Information"))
            {
                ServerApplication.Strings.LoadLocalString(ref modalFrameTitle, this, "UpdateContact");
            }

            // Example: idKey 57 sets and loads identity 57, while idKey 0 leaves whatever the
            // Identity component already held.
            if (idKey != 0 && idKey != 1)
            {
                IContactIdentity contactIdentity = (IContactIdentity)CompList.GetByID("Identity");
                contactIdentity.IdentityKey = idKey;

                contactIdentity.LoadByKey();
            }

            // Each entry is cast directly. A missing key gives null, which the string casts
            // accept, but the bool and CorrespondenceDelivery unboxing casts throw on null, so
            // callers must supply Foreign and CorrespondenceDelivery.
            if (newRec != null)
            {
                IContact rec_contact = (IContact)CompList.GetByID("Contact");

                rec_contact.Clear();
                // Links the contact to the Identity component, which was loaded above whenever
                // idKey was neither 0 nor 1.
                rec_contact.Identity = (IContactIdentity)CompList.GetByID("Identity");
                rec_contact.Foreign = (bool)newRec["Foreign"];
                rec_contact.AddressLine1 = (string)newRec["AddressLine1"];
                rec_contact.AddressLine2 = (string)newRec["AddressLine2"];
                rec_contact.City = (string)newRec["City"];
                rec_contact.State = (string)newRec["State"];
                rec_contact.PostalCode = (string)newRec["PostalCode"];
                rec_contact.Country = (string)newRec["Country"];
                rec_contact.DayPhone = (string)newRec["DayPhone"];
                rec_contact.EveningPhone = (string)newRec["EveningPhone"];
                rec_contact.FaxNumber = (string)newRec["FaxNumber"];
                rec_contact.PagerNumber = (string)newRec["PagerNumber"];
                rec_contact.PagerPIN = (string)newRec["PagerPIN"];
                rec_contact.MobileNumber = (string)newRec["MobileNumber"];
                rec_contact.EMailAddress = (string)newRec["EMailAddress"];
                rec_contact.ContactType.Code = (string)newRec["ContactType"];
                rec_contact.CorrespondenceDelivery = (CorrespondenceDelivery)newRec["CorrespondenceDelivery"];
            }

            OpenModalWindow(PagePath + "/BrowserUpdateContact.aspx", 800, 636, modalFrameTitle);

            return res;
        }
        #endregion

        #region Identity
        /// <summary>
        /// Identity-editor entry that knows only a contact key. It loads that contact into the
        /// Contact component when one is found, then calls the overload below with no replacement
        /// contact and combines both results with +=.
        /// </summary>
        public Result InitView(string med, string node, IContactIdentity newIdentity, int count, string from, int contactKey)
        {
            Result res = Welririx.Core.Result.Success;
            IContact contact = CompList.GetById<IContact>("Contact");

            // The null check lets the dialog still open when no Contact component is returned.
            if (contact != null)
            {
                contact.ContactKey = contactKey;
                res = contact.LoadByKey();
            }

            res += InitView(med, node, newIdentity, count, from, null);

            return res;
        }

        /// <summary>
        /// Identity-editor entry. After the same action and node checks, it stores the new
        /// identity, the count and the caller name in state, may replace the Contact component, and
        /// opens BrowserUpdateContact. No record is loaded here; InitialLoad reads the stored
        /// values when the page loads.
        /// </summary>
        public Result InitView(string med, string node, IContactIdentity newIdentity, int count, string from, IContact newContact)
        {
            Result res = Welririx.Core.Result.Success;
            string errorMessage;

            if (med != null && med != "")
            {
                method = med;
            }
            else
            {
                errorMessage = "";
                ServerApplication.Strings.LoadLocalString(ref errorMessage, this, "NoMethodName");

                OpenMessageBox(errorMessage);
                return res;
            }

            if (node != null && node != "")
            {
                currentNode = node;

                if (node == "1") // '1' is the parentNodeID for the node types that do not specify their parentnodeIDs
                {
                    currentNode = "999";
                }
            }
            else
            {
                errorMessage = "";
                ServerApplication.Strings.LoadLocalString(ref errorMessage, this, "NoParentNode");

                OpenMessageBox(errorMessage);
                return res;
            }

            string modalFrameTitle = "";
            if (med.Equals("Contact Information"))
                ServerApplication.Strings.LoadLocalString(ref modalFrameTitle, this, "CreateContact");
            else if (med.Equals("Open Contact Information"))
                ServerApplication.Strings.LoadLocalString(ref modalFrameTitle, this, "UpdateContact");

            // Storing From here overrides the "Contact" default from SetDefaultValues.
            // InitialLoad's edit branch reloads from the key only when From is "Contact", and its
            // create branch copies the identity only when From is "Identity".
            SaveStateValue(STATE_VARIABLE_IDENTITY, newIdentity);
            SaveStateValue(STATE_VARIABLE_COUNT, count);
            SaveStateValue(STATE_VARIABLE_FROM, from);

            // Replaces the component registered under "Contact", so later lookups of that id work
            // on newContact.
            if (newContact != null)
                CompList["Contact"] = newContact;

            OpenModalWindow(PagePath + "/BrowserUpdateContact.aspx", 800, 636, modalFrameTitle);

            return res;
        }
        #endregion
        /// <summary>
        /// Fills the page on first load according to method. Edit mode either reloads the contact
        /// from currentNode or installs the stored identity, then blocks saving for users without
        /// update access and widens the phone masks for foreign contacts. Create mode loads the
        /// identity named by currentNode or copies the stored one. After either branch, a user
        /// without web-user permission loses the web user box's viewer.
        /// </summary>
        protected override Welririx.Core.Result InitialLoad()
        {
            Result res = Welririx.Core.Result.Success;

            // method must be set by an InitView overload before the page loads, because Equals is
            // called on it directly.
            if (method.Equals("Open Contact Information"))
            {
                IContact contact = (IContact)CompList.GetByID("Contact");
                string from = (string)GetStateValue(STATE_VARIABLE_FROM);

                if (from == "Contact")
                {
                    contact.Clear();
                    // For node "42" this loads contact 42; for a node first given as "1" it asks
                    // for key 999.
                    contact.ContactKey = Int32.Parse(currentNode);
                    res = contact.Load();
                }
                else
                {
                    IContactIdentity newIdentity = (IContactIdentity)GetStateValue(STATE_VARIABLE_IDENTITY);
                    CompList["Identity"] = newIdentity;

                    IContactIdentity identity = (IContactIdentity)CompList.GetByID("Identity");
                    identity.LastName = newIdentity.LastName;
                    identity.FirstName = newIdentity.FirstName;
                    identity.MiddleName = newIdentity.MiddleName;
                    identity.Title = newIdentity.Title;
                }

                // res stays Success in the identity branch, so the access and mask steps run there
                // as well.
                if (res.IsSuccess)
                {
                    // Users without CommentUpdateAccess can view but not save; SaveChanges repeats
                    // the same check on the server side.
                    if (!this.CurrentUser.HasAccess(SecurityItem.CommentUpdateAccess))
                    {
                        res += Page.AddCommand(new CmdSetInternalButtonDisabled("btSaveContact", true));
                    }

                    // In the non-"Contact" branch the contact was not reloaded, so Foreign is whatever the
                    // component already holds.
                    if (contact.Foreign == true)
                    {
                        Page.AddCommand(new CmdSetControlAttribute("EDayPhone", "MaskFormat", "####################"));
                        Page.AddCommand(new CmdSetControlAttribute("EEveningPhone", "MaskFormat", "####################"));
                        Page.AddCommand(new CmdSetControlAttribute("EFax", "MaskFormat", "###############"));
                        Page.AddCommand(new CmdSetControlAttribute("EPager", "MaskFormat", "###############"));
                        Page.AddCommand(new CmdSetControlAttribute("EMobile", "MaskFormat", "###############"));
                    }
                }
            }
            else if (method.Equals("Contact Information"))
            {
                IContactIdentity contactIdentity = (IContactIdentity)CompList.GetByID("Identity");
                string from;

                // In create mode a real identity key in currentNode loads that identity. Empty,
                // "0", "1" or "999" (mapped from "1") fall through to the state copy instead.
                if (currentNode != null && currentNode != "" && currentNode != "0" && currentNode != "1" && currentNode != "999")
                {
                    contactIdentity.Clear();
                    contactIdentity.IdentityKey = Int32.Parse(currentNode);
                    contactIdentity.Load();
                }
                else
                {
                    from = (string)GetStateValue(STATE_VARIABLE_FROM);

                    // From is "Identity" only when the Identity InitView overload stored that
                    // name; otherwise the Identity component keeps what earlier calls left in it.
                    if (from == "Identity")
                    {
                        IContactIdentity newIdentity = (IContactIdentity)GetStateValue(STATE_VARIABLE_IDENTITY);

                        contactIdentity.LastName = newIdentity.LastName;
                        contactIdentity.FirstName = newIdentity.FirstName;
                        contactIdentity.MiddleName = newIdentity.MiddleName;
                        contactIdentity.Title = newIdentity.Title;

                        // Contacts are appended rather than replaced, so an identity component
                        // that already holds contacts ends up with both sets.
                        foreach (IContact contact in newIdentity.Contacts)
                        {
                            contactIdentity.Contacts.Add(contact);
                        }
                    }
                }
            }

            // Clearing InfoViewer removes the edit box's link to a viewer. The null check covers
            // pages that have no such box.
            if (!this.CurrentUser.HasAccess(SecurityItem.UpdateWebUserAccessPermission))
            {
                EditBox ebWebUser = (EditBox)FindControl("ebWebUser");

                if (ebWebUser != null)
                    ebWebUser.InfoViewer = "";
            }
            
            return res;
        }

        /// <summary>
        /// Save handler. It copies a known identity key onto the contact, checks the page and the
        /// email rules, and then either saves directly or, with the CASS Certification license,
        /// checks the address first. A failed address check does not save; it asks the user and
        /// leaves the decision to OnConfirmInCorrectAddress.
        /// </summary>
        public Result UpdateContact()
        {
            Result res = Welririx.Core.Result.Success;

            IContact contact = (IContact)CompList.GetByID("Contact");
            IContactIdentity contactIdentity = (IContactIdentity)CompList.GetByID("Identity");

            // An identity still marked New is not copied, so the contact keeps the identity link
            // it already has.
            if (contactIdentity.IdentityKey != (int)KnownIdentityKeys.New)
            {
                contact.Identity.IdentityKey = contactIdentity.IdentityKey;
            }

            // When page validation fails, res stays Success and nothing is saved.
            if (ValidatePageControls())
            {
                // Email is required if the correspondence delivery is email or both
                string corrDeliveryValue = this.GetControlValueContaining(CONTACT_CORR_DELIVERY_DropDownBox).ToString().ToLower();
                // ToLower makes the match case-insensitive, so "Email" and "BOTH" both require an
                // address.
                if (corrDeliveryValue == "email" || corrDeliveryValue == "both")
                {
                    if (contact.EMailAddress.Trim() == "")
                    {
                        string errorMessage = this.LoadLocalString("MissingEmail");
                        OpenMessageBox(errorMessage);

                        // return success to enable more error messages 
                        return res;
                    }
                }
                // Unlike the missing-email case, an invalid address returns a Warning result with
                // code -1 instead of opening a message box.
                if (!contact.IsEmailValid())
                {
                    string validationError = this.LoadLocalString("InvalidEmail");
                    return new Result("UpdateContactApplet.UpdateContact", -1, ResultSeverity.Warning, validationError);
                }

                if (CurrentUser.HasLicense("CASS Certification"))
                {
                    res = this.OnValidateContactAddress(contact);
                    if (!res.IsSuccess)
                    {
                        // res now holds the message box result instead of the validation failure;
                        // saving continues only if the user answers Yes.
                        res = OpenMessageBox(res.Description + "\n\nDo you still want to use entered address?", new EventDelegate(this.OnConfirmInCorrectAddress), new CmdShowMessageBox.MessageBoxButton[] { CmdShowMessageBox.MessageBoxButton.YesNo });
                    }
                    else
                    {
                        res = SaveChanges();
                    }
                }
                else
                {
                    res = SaveChanges();
                }
            }

            return res;
        }

        /// <summary>
        /// Commits according to method and the user's rights. Edit mode updates only a loaded
        /// contact and closes with "Replace". Create mode checks for duplicates, adds the contact
        /// only when the identity key is above 1, and closes with "Add". Without the needed access
        /// it shows a message and keeps the dialog open.
        /// </summary>
        private Result SaveChanges()
        {
            Result res = Welririx.Core.Result.Success;

            IContact contact = (IContact)CompList.GetByID("Contact");
            IContactIdentity contactIdentity = (IContactIdentity)CompList.GetByID("Identity");

            if (method.Equals("Open Contact Information"))
            {
                if (CurrentUser.HasAccess(SecurityItem.CommentUpdateAccess))
                {
                    // An unloaded contact skips Update and leaves res as Success, so the view
                    // still closes.
                    if (contact.IsLoaded)
                    {
                        res = contact.Update();
                    }

                    if (res.IsSuccess)
                    {
                        res = this.CloseModalView(true, currentNode, "Replace");
                    }
                }
                else
                {
                    string errorMessage = "";
                    ServerApplication.Strings.LoadLocalString(ref errorMessage, this, "CannotUpdateRecord");

                    OpenMessageBox(errorMessage);
                    return res;
                }
            }
            else if (method.Equals("Contact Information"))
            {
                if (CurrentUser.HasAccess(SecurityItem.CommentInsertAccess))
                {
                    // The page is checked a second time; if that check fails, nothing is added and
                    // the dialog stays open.
                    if (this.ValidatePageControls())
                    {
                        bool isDup = false;
                        int identityKey = 0;

                        // The duplicate check's result decides whether the view closes when no Add
                        // follows; when Add runs, its result replaces this one.
                        res = contact.CheckDuplicateContact(ref isDup, ref identityKey, contactIdentity);

                        if (!isDup)
                        {
                            // With an identity key of 0 or 1 no Add runs, yet the contact is still
                            // handed to the parent below.
                            if (contactIdentity.IdentityKey > 1) // identity key must be greater than 1
                            {
                                res = contact.Add();
                            }

                            // The contact is passed to the parent as ReturnedValue before res is
                            // checked, so this happens even when Add failed.
                            this.SaveStateValueToParent("ReturnedValue", contact);

                            if (res.IsSuccess)
                            {
                                res = this.CloseModalView(true, currentNode, "Add");
                            }
                        }
                        else
                        {
                            this.OpenMessageBox(this.LoadLocalString("DuplicateContact"));
                        }
                    }
                }
                else
                {
                    string errorMessage = "";
                    ServerApplication.Strings.LoadLocalString(ref errorMessage, this, "CannotAddRecord");

                    OpenMessageBox(errorMessage);
                    return res;
                }
            }

            return res;
        }

        /// <summary>
        /// Callback for the Yes/No box. It saves only when the first argument reads "Yes"; a No or
        /// an empty argument list returns Success and leaves the dialog open.
        /// </summary>
        public Result OnConfirmInCorrectAddress(params object[] objYesNo)
        {
            Result res = Welririx.Core.Result.Success;

            if (objYesNo.Length > 0 && Welririx.Core.Converter.CastToString(objYesNo[0]).Equals("Yes"))
            {
                return SaveChanges();
            }

            return res;
        }

        /// <summary>
        /// Builds a CASS helper from a new setup on each call and checks the contact; a non-success
        /// result makes UpdateContact ask the user.
        /// </summary>
        private Result OnValidateContactAddress(IContact contact)
        {
            Result res = Welririx.Core.Result.Success;
            
            CASSSetup cassSetup = new CASSSetup();
            CASSValidation.CASSHelper cassHelper = new CASSValidation.CASSHelper(cassSetup);

            res = cassHelper.ValidateContact(contact, "Contact");

            return res;
        }

        /// <summary>
        /// Cancel handler. For an unsaved contact it deletes any web user already created, then
        /// closes the view only if that cleanup succeeded, so a failed delete keeps the dialog
        /// open. When no Contact component is returned it does nothing.
        /// </summary>
        public Result CancelChanges()
        {
            Result res = Welririx.Core.Result.Success;

            IContact contact = (IContact)CompList.GetByID("Contact");
            if (contact != null)
            {
                // A key below 1000 (1, or a temporary key the identity editor handed out) means the
                // contact was never stored, so a web user created meanwhile would be orphaned and is
                // deleted.
                if (contact.ContactKey < 1000)
                {
                    // New contact was not saved, check if web user was saved
                    if (contact.WebUser.WebUserKey > 1)
                    {
                        IWebUser webuser = (IWebUser)this.NewComponent("Welririx.DynamicPortal.WebUser", this.CurrentUser.UserInfo);

                        if (webuser != null)
                        {
                            webuser.WebUserKey = contact.WebUser.WebUserKey;
                            // The delete runs only when the load succeeded and found a row, so a
                            // web user that is already gone is skipped.
                            res = webuser.LoadByKey();
                            if (res.IsSuccess && !res.IsNoDataFound)
                                res = webuser.Delete();
                        }
                    }
                }

                if (res.IsSuccess)
                    res = this.CloseModalView();
            }

            return res;
        }
        /// <summary>
        /// Switches the phone boxes to the foreign format by queuing mask changes and a MaxLength
        /// of 18 for fax, pager and mobile. UncheckForeign resets only the masks.
        /// </summary>
        public Result CheckForeign()
        {
            Result res = Welririx.Core.Result.Success;

            Page.AddCommand(new CmdSetControlAttribute("EDayPhone", "MaskFormat", "####################"));
            Page.AddCommand(new CmdSetControlAttribute("EEveningPhone", "MaskFormat", "####################"));
            Page.AddCommand(new CmdSetControlAttribute("EFax", "MaskFormat", "##################"));
            Page.AddCommand(new CmdSetControlAttribute("EPager", "MaskFormat", "##################"));
            Page.AddCommand(new CmdSetControlAttribute("EMobile", "MaskFormat", "##################"));
            Page.AddCommand(new CmdSetControlAttribute("EFax", "MaxLength", 18));
            Page.AddCommand(new CmdSetControlAttribute("EPager", "MaxLength", 18));
            Page.AddCommand(new CmdSetControlAttribute("EMobile", "MaxLength", 18));

            return res;
        }
        /// <summary>
        /// Builds the domestic mask from the configured culture's area, prefix, suffix and
        /// extension patterns, joined in that order, and applies it to all five phone boxes. The
        /// MaxLength values set by CheckForeign are left as they were.
        /// </summary>
        public Result UncheckForeign()
        {
            Result res = Welririx.Core.Result.Success;

            string mask = ServerApplication.SysConfig.Config.CultureInfo.PhoneAreaPattern
                + ServerApplication.SysConfig.Config.CultureInfo.PhonePrefixPattern
                + ServerApplication.SysConfig.Config.CultureInfo.PhoneSuffixPattern
                + ServerApplication.SysConfig.Config.CultureInfo.PhoneExtensionPattern;

            Page.AddCommand(new CmdSetControlAttribute("EDayPhone", "MaskFormat", mask));
            Page.AddCommand(new CmdSetControlAttribute("EEveningPhone", "MaskFormat", mask));
            Page.AddCommand(new CmdSetControlAttribute("EFax", "MaskFormat", mask));
            Page.AddCommand(new CmdSetControlAttribute("EPager", "MaskFormat", mask));
            Page.AddCommand(new CmdSetControlAttribute("EMobile", "MaskFormat", mask));

            return res;
        }

        /// <summary>
        /// Opens the contractor applet in create mode for this contact and passes the key as text.
        /// The call's result is dropped, so the handler returns Success, and ReturnFromChild
        /// ignores whatever comes back.
        /// </summary>
        public Result OnAssociateContractor()
        {
            Result res = Welririx.Core.Result.Success;

            IContact contact = (IContact)CompList.GetByID("Contact");

            this.CallChildApplet("UpdateContractorApplet", new EventDelegate(this.ReturnFromChild), new object[] { "Create Contractor", contact.ContactKey.ToString() });
            return res;
        }
        public Result ReturnFromChild(params object[] parameters)
        {
            return Welririx.Core.Result.Success;
        }

        /// <summary>
        /// Opens the web user viewer only when the contact has a web user key above 1; otherwise it
        /// returns Success without any message.
        /// </summary>
        public Result OnWebUserViewer()
        {
            Result res = Welririx.Core.Result.Success;
            
            IContact contact = (IContact)CompList.GetByID("Contact");
            if (contact != null && contact.WebUser.WebUserKey > 1)
            {
                res = this.CallChildApplet("Welririx.DynamicPortal.WebUserViewerApplet", new EventDelegate(this.ReturnFromWebUserViewer),
                    new object[] { contact.WebUser.WebUserKey });
            }

            return res;
        }

        /// <summary>
        /// Refuses when a web user already exists or the email is blank. Otherwise it passes the
        /// contact key, the email, and the first and last names read from the page controls to the
        /// create applet.
        /// </summary>
        public Result OnCreateWebUser()
        {
            Result res = Welririx.Core.Result.Success;

            IContact contact = (IContact)CompList.GetByID("Contact");
            if (contact != null)
            {
                if (contact.WebUser.WebUserKey > 1)
                {
                    res = this.OpenMessageBox("Web user account already existed.");
                }
                else if (contact.EMailAddress.Trim() == "")
                {
                    res = this.OpenMessageBox("Enter an email address for the contact.");
                }
                else
                {
                    res = this.CallChildApplet("Welririx.DynamicPortal.CreateWebUserApplet", new EventDelegate(this.ReturnFromNewWebUser), 
                        new object[] { contact.ContactKey, contact.EMailAddress, (string)GetControlValContaining("EFirstName"), (string)GetControlValContaining("ELastName") });
                }
            }

            return res;
        }

        /// <summary>
        /// Expects the new web user key as an int in the first argument; an empty array or a key of
        /// 0 or 1 changes nothing. For a contact whose key is 1 or lower, the key is only set on
        /// the component, and CancelChanges uses it later to delete the web user if the dialog is
        /// cancelled.
        /// </summary>
        public Result ReturnFromNewWebUser(params object[] obj)
        {
            Result res = Welririx.Core.Result.Success;

            int webUserKey = 0;
            if (obj.Length > 0)
            {
                webUserKey = (int)obj[0];
            }

            if (webUserKey > 1)
            {
                IContact contact = (IContact)this.CompList.GetByID("Contact");

                if (contact != null)
                {
                    contact.WebUser.WebUserKey = webUserKey;
                    // A stored contact is updated at once so that the new link is not lost if the
                    // dialog is cancelled.
                    if (contact.ContactKey > 1)  // Update right away if the contact already exists
                    {
                        res = contact.Update();
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Reloads the web user after the viewer closes. The key is saved across Clear so the new
        /// data comes from the same record, and the Clear and load results are combined with +=.
        /// </summary>
        public Result ReturnFromWebUserViewer(params object[] obj)
        {
            Result res = Welririx.Core.Result.Success;

            IContact contact = (IContact)CompList.GetByID("Contact");
            if (contact != null)
            {
                int webUserKey = contact.WebUser.WebUserKey;
                res = contact.WebUser.Clear();

                contact.WebUser.WebUserKey = webUserKey;
                res += contact.WebUser.LoadByKey();
            }

            return res;
        }
    }
}
