/*
 * Backs the contact detail panel shown from ContactInfo.ascx, keeping a contact component under
 * the ID "Info" and its identity under "Identity". SetDefaultValues registers both components.
 * InitViewEx then loads the contact from a string or int key, or, when the panel sits in a
 * container control, through LoadContact, which also accepts a contact object and records the
 * primary key and a snapshot of the fields. The snapshot, the container's client ID and its flags
 * are carried between requests by SaveStateSettings and RetrieveStateSettings. InitialLoad adjusts
 * the phone masks for foreign contacts and fills the correspondence delivery box, and
 * OnDisplayInfoViewer hands the identity to an update applet and reloads the contact when it
 * returns.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System;
using System.Collections;

namespace Welririx.Resources
{
	public class ContactInfoApplet : BrowserDetailApplet
	{
		/// <summary>
		/// Component-list IDs. "Info" is also used as a state key, which CleanUpStateSettings
		/// clears.
		/// </summary>
		protected static string _CTRLID_CONTACT = "Info";
		/// <summary>
		/// Type monikers that SetDefaultValues creates under the two IDs; every GetByID cast in
		/// this class needs them registered first.
		/// </summary>
		private static string _CNTCT_MONIKER = "Welririx.Resources.Contact";
		private static string _CNTCTID_MONIKER = "Welririx.Resources.ContactIdentity";
		protected static string _CTRLID_CONTACTID = "Identity";

		/// <summary>
		/// Key parsed by the id-based InitViewEx; it is not saved to state.
		/// </summary>
		private int contKey;
		/// <summary>
		/// Settings read from a ContactControl container in the container-based InitViewEx; of
		/// these four, only m_strContactType is saved to state.
		/// </summary>
		private string m_strContactType = "Normal";
		private string m_strCanMinimize = "Leave";
		private string m_strFollowsRightEdge = "Leave";
		private string m_strFollowsBottomEdge = "Leave";
		/// <summary>
		/// Client ID of the calling container, carried across requests in state.
		/// </summary>
		private string m_strCallersUCCID;
		private bool hardrequired;
		private bool disabledCanEdit;
		private string m_CorrespondenceDeliveryEditBox = "ebCorrespondenceDelivery";
		/// <summary>
		/// True when LoadContact received an IContact rather than a key; it decides whether
		/// PrimaryKey holds the loaded component or an int.
		/// </summary>
		private bool isObject;
		/// <summary>
		/// Table of field name to value built by CopyContact after a load, saved to and restored
		/// from state.
		/// </summary>
		private Hashtable copyData;

		private bool isInfoViewer = false;

        public Result OnDisplayInfoViewer()
        {
            // Passes the identity key as a string; BackFromUpdate runs when the child applet
            // returns.
            IContact viewContact = (IContact)CompList.GetByID(_CTRLID_CONTACT);
            Result res = CallChildApplet("Welririx.Resources.UpdateIdentityApplet", new EventDelegate(this.BackFromUpdate),
                new object[] { viewContact.Identity.IdentityKey.ToString() });
            return res;
        }        

		public Result BackFromUpdate(params object[] args)
		{
			// Reload contact after update
			IContact viewContact = (IContact)CompList.GetByID(_CTRLID_CONTACT);
			// Keys 0 and 1 are not reloaded; 1 is also the key LoadContact treats as a passed-in
			// contact that supplies defaults.
			if (viewContact.ContactKey > 1)
				viewContact.LoadByKey();
            return Result.Success;
		}


		/// <summary>
		/// Turns the key into an int, then either clears the contact when access is denied,
		/// snapshots a passed-in contact with key 1, or loads by key. Example: "42" gives intKey 42
		/// and isObject false, so a successful load sets PrimaryKey to 42; an IContact with key 42
		/// sets PrimaryKey to the loaded component instead.
		/// </summary>
		public virtual Result LoadContact(object key)
		{
            Result myResult = Result.Success;
			int intKey = 0;

			// determine if the key is a string, an int or a contact and get the contact key from it
			
			// default isobject to false
			this.isObject = false;
            
			if (key is string)
			{
				// A non-numeric string makes int.Parse throw FormatException rather than reaching
				// the message branch below.
				intKey = int.Parse((string)key);				
			}
			else if (key is int)
			{
				intKey = ((int) key);
			}
			else if (key is IContact)
			{
				intKey = ((IContact)key).ContactKey;
				this.isObject = true;
			}
			else
			{
				// should never get here but if we have to deal with an error...
				string msg = "";
				ServerApplication.Strings.LoadLocalString(ref msg, this, "CheckKeysType");
				OpenMessageBox(msg);
				myResult = Result.NoDataFound;
				return myResult;
			}

			// Without this permission the contact is cleared and success is returned, leaving
			// PrimaryKey and copyData as they were.
			if (!CurrentUser.HasAccess(1580))
			{
				IContact emptyContact = (IContact)CompList.GetByID(_CTRLID_CONTACT);
				emptyContact.Clear();
				return myResult;
			}


			// A contact object with key 1 is used only as a source of defaults: its values are
			// snapshotted and no load takes place.
			if (this.isObject && (intKey == 1))
			{
				IContact passedContact = (IContact)CompList.GetByID(_CTRLID_CONTACT);
				passedContact.Clear();
				// initialize the "defaults" from the passed in data object
				passedContact = (IContact)key;
				copyData = CopyContact(passedContact);
				return myResult;
			}


            IContact c = (IContact)CompList.GetByID(_CTRLID_CONTACT);
            CompList.Add(c, _CTRLID_CONTACT);
            c.ContactKey = intKey;
            myResult = c.Load();
            // A load can succeed yet carry the NoDataFound warning code; that case takes the else
            // branch below.
            if (myResult.IsSuccess && myResult.Code != (long)WarningNumber.NoDataFound)
            {
                IContactIdentity identity = (IContactIdentity)CompList.GetByID(_CTRLID_CONTACTID);
                identity.IdentityKey = c.Identity.IdentityKey;
                identity.Load();
				// Only store the key if the key is a contact
				if (this.isObject)
				{
					PrimaryKey = c;
				}
				else
				{
                PrimaryKey = intKey;
            }
			}
			else
			{
				// Only store the key if the key is a contact
				if (this.isObject)
				{
					PrimaryKey = c;
				}
				else
				{
					// For an int or string key whose load failed or found nothing, the primary key
					// gets the reset value.
					PrimaryKey = (int)ApplicationConstants.ResetForeignKey;
				}
			}

			// Runs whether or not the load found data, so copyData mirrors whatever the component
			// now holds.
			copyData = CopyContact(c);

            return myResult;
		}

		/// <summary>
		/// Returns an empty table for null; otherwise 20 entries keyed by field name, with
		/// ContactType stored as its Code.
		/// </summary>
		private Hashtable CopyContact(IContact c)
		{
			Hashtable data = new Hashtable();

			if (c != null)
			{
				data.Add("Title", c.Identity.Title);
				data.Add("LastName", c.Identity.LastName);
				data.Add("FirstName", c.Identity.FirstName);
				data.Add("MiddleName", c.Identity.MiddleName);
				data.Add("Foreign", c.Foreign);
				data.Add("AddressLine1", c.AddressLine1);
				data.Add("AddressLine2", c.AddressLine2);
				data.Add("City", c.City);
				data.Add("State", c.State);
				data.Add("PostalCode", c.PostalCode);
				data.Add("Country", c.Country);
				data.Add("DayPhone", c.DayPhone);
				data.Add("EveningPhone", c.EveningPhone);
				data.Add("FaxNumber", c.FaxNumber);
				data.Add("PagerNumber", c.PagerNumber);
				data.Add("PagerPIN", c.PagerPIN);
				data.Add("MobileNumber", c.MobileNumber);
				data.Add("EMailAddress", c.EMailAddress);
				data.Add("ContactType", c.ContactType.Code);
				data.Add("CorrespondenceDelivery", c.CorrespondenceDelivery);
			}
			return data;
		}

		#region Overridden from VisualApplet

		protected override string PageUrl
		{
			get { return this.PagePath + "/ContactInfo.ascx"; }
		}

		/// <summary>
		/// Registers the two components after the base defaults; this must happen before any method
		/// fetches them by ID.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result res = base.SetDefaultValues();

			CompList.Add(_CNTCT_MONIKER, _CTRLID_CONTACT);
			CompList.Add(_CNTCTID_MONIKER, _CTRLID_CONTACTID);
			return res;
		}

		/// <summary>
		/// Restore state moniker values
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			// Keys must match those written in SaveStateSettings, e.g. hardrequired travels under
			// "required".
			Result res = base.RetrieveStateSettings();
			if (res.IsSuccess)
			{
				m_strCallersUCCID = (string)GetStateValue("m_strCallersUCCID");
				copyData = (Hashtable)GetStateValue("copyData");
				isObject = (bool)GetStateValue("isObject");
				hardrequired = (bool)GetStateValue("required");
				disabledCanEdit = (bool)GetStateValue("disabledCanEdit");
				m_strContactType = (string)GetStateValue("m_strContactType");
			}
			return res;
		}

		/// <summary>
		/// Save off state moniker values
		/// </summary>
		/// <param name="final"></param>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);

			this.SaveStateValue("m_strCallersUCCID", m_strCallersUCCID);
			this.SaveStateValue("copyData", copyData);
			this.SaveStateValue("isObject", isObject);
			this.SaveStateValue("required", hardrequired);
			this.SaveStateValue("disabledCanEdit", disabledCanEdit);
			this.SaveStateValue("m_strContactType", m_strContactType);
		}

		/// <summary>
		/// Clear state moniker values
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue("m_strCallersUCCID");
			ClearStateValue(_CTRLID_CONTACT);
			ClearStateValue("searchclosed");
			ClearStateValue("copyData");
			ClearStateValue("isObject");
			ClearStateValue("required");
			ClearStateValue("disabledCanEdit");
			ClearStateValue("showSkip");
			ClearStateValue("showClose");
			ClearStateValue("m_strContactType");
		}

		/// <summary>
		/// Loads a contact straight from a string or int key. A null key skips loading and goes
		/// directly to the base initialization, and only the base call's result is returned.
		/// </summary>
		public override Result InitViewEx(object key, string id)
		{
			Result myResult = Result.Success;

			// Get our key.  Can come in as string or int
			string msg = "";
			if (key != null)
			{
				if (key is string)
				{
					contKey = int.Parse((string)key);
				}
				else if (key is int)
				{
					contKey = (int)key;
				}
				else
				{
					// should never get here but if we have to deal with an error..
					ServerApplication.Strings.LoadLocalString(ref msg, this, "CheckKeysType");
					OpenMessageBox(msg);
					myResult = Result.NoDataFound;
					return myResult;
				}

				// initialize the key for the contact
				IContact c = (IContact)CompList.GetByID(_CTRLID_CONTACT);
				// If Clear fails, Load is skipped and the failed result sends the primary key to
				// the reset value below.
				myResult = c.Clear();
				if (myResult.IsSuccess)
				{
					c.ContactKey = contKey;
					myResult = c.Load();
				}

				if (myResult.IsSuccess && myResult.Code != (long)WarningNumber.NoDataFound)
				{
					PrimaryKey = contKey;
				}
				else
				{
					PrimaryKey = (int)ApplicationConstants.ResetForeignKey;
				}
			}
			myResult = base.InitViewEx(key, id);
			return myResult;
		}

		/// <summary>
		/// Reads settings from the container before loading, so the type and flags are set even
		/// when key is null.
		/// </summary>
		public override Result InitViewEx(object key, UserControlContainer ucc)
		{
			Result myResult = Result.Success;
			if (ucc.GetType().FullName.IndexOf("ContactControl") > -1)	// lets only load it from this
			{
				m_strContactType = MethodSet.GetObjectProperty(ucc, "Type").ToString();
				m_strCanMinimize = MethodSet.GetObjectProperty(ucc, "CanMinimizeOverideApplet").ToString();
				m_strFollowsBottomEdge = MethodSet.GetObjectProperty(ucc, "FollowsBottomEdgeOverideApplet").ToString();
				m_strFollowsRightEdge = MethodSet.GetObjectProperty(ucc, "FollowsRightEdgeOverideApplet").ToString();
			}

			// These two flags are taken from every container, not only ContactControl ones.
			hardrequired = ucc.Required;
			disabledCanEdit = ucc.DisabledCanEdit;
			m_strCallersUCCID = ucc.ClientID;	// store this so we can finish the close
			if (key != null)
			{
			myResult = this.LoadContact(key);
			}
			// The base init is skipped when LoadContact failed, so its failure reaches the caller.
			if (myResult.IsSuccess)
				myResult = base.InitViewEx(key, ucc);
			return myResult;
		}

		/// <summary>
		/// Performs no field checks; every state is accepted.
		/// </summary>
		public override Result OnValidate()
		{
			Result res = Result.Success;
			return res;
		}

		protected override Result InitialLoad()
		{
			Result res = Result.Success;

			res = base.InitialLoad();

			// Masks and the delivery box are adjusted only when the base load succeeded.
			if (res.IsSuccess)
			{
				IContact contact = (IContact)CompList.GetByID(_CTRLID_CONTACT);

				if (contact.Foreign)
				{
					// reset the mask because foreign codes are phone numbers
					Page.AddCommand(new CmdSetControlAttribute(this.ControlDecorator + "dayphone", "MaskFormat", "####################"));
					Page.AddCommand(new CmdSetControlAttribute(this.ControlDecorator + "eveningphone", "MaskFormat", "####################"));
					// Fax, pager and mobile get a shorter mask than the two phone fields.
					Page.AddCommand(new CmdSetControlAttribute(this.ControlDecorator + "fax", "MaskFormat", "###############"));
					Page.AddCommand(new CmdSetControlAttribute(this.ControlDecorator + "pager", "MaskFormat", "###############"));
					Page.AddCommand(new CmdSetControlAttribute(this.ControlDecorator + "mobile", "MaskFormat", "###############"));


				}


				string deliveryName = NullDefault.StringDefault;
                // Enum.Parse accepts a member name or a numeric string, so a stored value of 2
                // becomes the name of the member with value 2 before it is written out.
                deliveryName = Convert.ToString((CorrespondenceDelivery)Enum.Parse(typeof(CorrespondenceDelivery),contact.CorrespondenceDelivery.ToString()));
                
				if (res.IsSuccess)
				{
					// Writes the delivery name into the control named by
					// m_CorrespondenceDeliveryEditBox and folds that result into res.
					res += this.SetControlValueContaining(m_CorrespondenceDeliveryEditBox, deliveryName);					
				}
			}

			return res;
		}

		#endregion
	}
}
