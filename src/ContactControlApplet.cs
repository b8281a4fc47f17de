/*
 * Binds a contact editor view to one contact record and its identity, keeps both registered in
 * CompList, and reports the result to the parent applet through PrimaryKey. The init calls load
 * the contact through LoadContact and store layout and search flags, which SaveStateSettings and
 * RetrieveStateSettings carry between requests. On validation, dirty contact data is either
 * updated in place or matched against the database. A single match is loaded; otherwise the
 * contact lookup applet opens, and its callback, SearchClosed or FinishEdit, loads the chosen key.
 * Validated contacts and their current DBA name are published as context messages when the system
 * configuration enables it, and other handlers set owner and tenant flags, switch phone masks and
 * swap to a DataMiner info panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.XPath; 

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Business.Enhancements;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Resources;
using SC=Welririx.Core.ServerApplication;
#pragma warning disable 0168
namespace Welririx.Resources
{
	/// <summary>
	/// PrimaryKey holds either an int contact key or, when the caller passed in a contact object,
	/// that object. The isObject field records which form applies, and every load path sets
	/// PrimaryKey to match it.
	/// </summary>
	public class ContactControlApplet : ContainedVisualApplet
	{
		#region Data members
		/// <summary>
		/// PageUrl overwrites this on every read, so the initializer value never reaches a caller.
		/// </summary>
		protected string		_PAGEURL 					= "ContactControl_Basic.ascx";
		/// <summary>
		/// This is both the CompList id of the shown contact and a state key that
		/// CleanUpStateSettings clears.
		/// </summary>
		protected static string _CTRLID_CONTACT 			= "Contact";
		protected static string _CTRLID_CONTACT_ID 			= "Identity";
		protected static string _CTRLID_IDENTITY			= "CONTACT_CTRL_CONTACTIDENTITY";
		private   static string _CNTCT_MONIKER 				= "Welririx.Resources.Contact";
		private   static string _CNTCT_ID_MONIKER 			= "Welririx.Resources.ContactIdentity";
		private   bool 			required 					= false;
		private   bool 			disabledCanEdit 			= false;
														  	
		private   bool			isObject					= false;
							   	
		private   bool			m_ClosedSearch				= false;
		/// <summary>
		/// PageUrl uses this to pick the view: CallCentre_AU and Compact each have their own view,
		/// and any other value, including this default, gives the basic view.
		/// </summary>
		protected string		m_strContactType			= "Normal";
		/// <summary>
		/// Each of these four settings holds "Leave", "True" or some other text. For "Leave",
		/// InitialLoad keeps the group box's own setting; for "True" it sets true; for anything
		/// else it sets false. The header is the exception: it is only ever turned off.
		/// </summary>
		private   string		m_strCanMinimize			= "Leave";
		private   string		m_strFollowsRightEdge		= "Leave";
		private   string		m_strFollowsBottomEdge		= "Leave";
		private   string		m_strHasHeader		= "Leave";
		/// <summary>
		/// Client id of the container that hosts this applet; SwapView uses it to replace that
		/// container's view.
		/// </summary>
		private   string		m_strCallersUCCID			= "";
		/// <summary>
		/// While this is 1, OnValidate searches or updates when the contact data is dirty.
		/// FinishEdit sets it to 0 once the lookup applet hands control back.
		/// </summary>
		private   int			needSearch					= 1;
																	
		private   enum ErrorCodes									
		{
			INVALIDCode = 1
		}

		#region skipClose
		/// <summary>
		/// These become the first two arguments to the lookup applet. The CRM family and validation
		/// searches force skip on and close off.
		/// </summary>
		private   bool			showSkip					= false;
		private   bool			showClose					= true;
		#endregion skipClose

		#region Owner/Tenant
		/* BEGIN ADD Owner/Tenant */
		string cbOwnerID				= "CB_Owner";
		/// <summary>
		/// Ids of the owner and tenant check boxes; GetContactDetails and GetOwnerStatus prefix
		/// them with ControlDecorator before setting them.
		/// </summary>
		string cbTenantID				= "CB_Tenant";
		/* END ADD Owner/Tenant */
		#endregion Owner/Tenant

		protected override string PageUrl
		{
			get
			{ 
				// The field is set afresh on every read, from this instance's type and enabled
				// state.
				_PAGEURL = "ContactControl_Basic.ascx";
				// Example: type Compact with ContactControlEnabled saved as false gives the
				// BasicRO view, because the read-only check runs last and overrides the type.
				if (m_strContactType == "CallCentre_AU")
				{
					_PAGEURL = "ContactControl_CallCentreAU.ascx";
				}
				else if (m_strContactType == "Compact")
				{
					_PAGEURL = "ContactControl_Compact.ascx";
				}
				// A missing enabled flag counts as enabled; only a saved false switches to the
				// read-only view.
				if (GetStateValue("ContactControlEnabled") != null && !( (bool)GetStateValue("ContactControlEnabled")))
				{
					_PAGEURL = "ContactControl_BasicRO.ascx";
				}
				return PagePath + "/" + _PAGEURL; 
			}
		}
		#endregion Data Members

		#region Applet State Operations
		protected override Result SetDefaultValues()
		{
			Result rslt															= base.SetDefaultValues();
			// The value goes into applet state through the IsLicensed property, so the property's
			// getter finds a value on later reads.
			IsLicensed															= false;
			// Registers the contact and identity components under their ids. Most later callers
			// fetch them with CompList.GetByID and cast the result directly.
			CompList.Add(_CNTCT_MONIKER, _CTRLID_CONTACT);
			CompList.Add(_CNTCT_ID_MONIKER, _CTRLID_CONTACT_ID);
			m_ClosedSearch														= false;
			return rslt;
		}
		


		protected override Result RetrieveStateSettings()
		{
			Result rslt = base.RetrieveStateSettings();
			if (rslt.IsSuccess)
			{
				// The keys read here must match those written in SaveStateSettings. The plain
				// casts on searchclosed and m_strCallersUCCID expect those values to have been
				// saved.
				m_ClosedSearch = (bool)GetStateValue("searchclosed");
				m_strCallersUCCID = (string)GetStateValue("m_strCallersUCCID");
				isObject =  GetStateValue<bool>	("isObject");
				required =  GetStateValue<bool>	("required");
				disabledCanEdit =  GetStateValue<bool>	("disabledCanEdit");
				showSkip =  GetStateValue<bool>	("showSkip");
				showClose = GetStateValue<bool>	("showClose");
				m_strContactType =  GetStateValue<string>	("m_strContactType");
				m_strCanMinimize =  GetStateValue<string>	("m_strCanMinimize");
				m_strFollowsBottomEdge =  GetStateValue<string>	("m_strFollowsBottomEdge");
				m_strFollowsRightEdge =  GetStateValue<string>	("m_strFollowsRightEdge");
				m_strHasHeader =  GetStateValue<string>	("m_strHasHeader");
			}
			return rslt;
		}

		protected override void SaveStateSettings(bool final)
		{
			// After the base save, each field that RetrieveStateSettings reads back is written
			// under the same key.
			base.SaveStateSettings(final);
		
			SaveStateValue("searchclosed", m_ClosedSearch);
			SaveStateValue("m_strCallersUCCID", m_strCallersUCCID);			
			SaveStateValue("isObject", isObject);
			SaveStateValue("required", required);
			SaveStateValue("disabledCanEdit", disabledCanEdit);
			SaveStateValue("showSkip", showSkip);
			SaveStateValue("showClose", showClose);
			SaveStateValue("m_strContactType", m_strContactType);
			SaveStateValue("m_strCanMinimize", m_strCanMinimize);
			SaveStateValue("m_strFollowsBottomEdge", m_strFollowsBottomEdge);
			SaveStateValue("m_strFollowsRightEdge", m_strFollowsRightEdge);
			SaveStateValue("m_strHasHeader", m_strHasHeader);
		}

		protected override void CleanUpStateSettings()
		{
			// Clears every key this applet writes. That includes the IsLicensed flag, the enabled
			// flag saved by the five-argument InitViewEx, and the Contact and
			// CONTACT_CTRL_CONTACTIDENTITY entries.
			base.CleanUpStateSettings();
			ClearStateValue("IsLicensed");
			ClearStateValue("m_strCallersUCCID");
			ClearStateValue(_CTRLID_CONTACT);
			ClearStateValue(_CTRLID_IDENTITY);
			ClearStateValue("searchclosed");
			ClearStateValue("isObject");
			ClearStateValue("required");
			ClearStateValue("disabledCanEdit");
			ClearStateValue("showSkip");
			ClearStateValue("showClose");
			ClearStateValue("m_strContactType");
			ClearStateValue("ContactControlEnabled");
			ClearStateValue("m_strCanMinimize");
			ClearStateValue("m_strFollowsBottomEdge");
			ClearStateValue("m_strFollowsRightEdge");
			ClearStateValue("m_strHasHeader");
		}
		#endregion Applet State Operations

		#region Init Methods
		public override Result InitViewEx(object key, UserControlContainer ucc)
		{
			Result rslt 										= Result.Success;
			// Only a container whose type name contains ContactControl is asked, by reflection
			// through MethodSet, for its view type and the four layout overrides. Other containers
			// leave these fields as they were.
			if (ucc.GetType().FullName.IndexOf("ContactControl") > -1)
			{
				m_strContactType								= MethodSet.GetObjectProperty(ucc, "Type").ToString();
				m_strCanMinimize								= MethodSet.GetObjectProperty(ucc, "CanMinimizeOverideApplet").ToString();
				m_strFollowsBottomEdge							= MethodSet.GetObjectProperty(ucc, "FollowsBottomEdgeOverideApplet").ToString();
				m_strFollowsRightEdge							= MethodSet.GetObjectProperty(ucc, "FollowsRightEdgeOverideApplet").ToString();
				m_strHasHeader									= MethodSet.GetObjectProperty(ucc, "HasHeader").ToString();
			}
			// Unlike the string-id overloads, this one records the caller's client id even when no
			// key is given.
			required											= ucc.Required;
			disabledCanEdit 									= ucc.DisabledCanEdit;
			m_strCallersUCCID 									= ucc.ClientID;
			// A null key skips loading, so the view opens with whatever contact CompList already
			// holds.
			if (key != null)
			{
				rslt 											= LoadContact(key);
			}
			// As in the string-id overloads below, the base init is skipped when the load fails.
			if (rslt.IsSuccess)
				rslt											= base.InitViewEx(key, ucc);
			return rslt;
		}


		/// <summary>
		/// Saves the enabled flag first so PageUrl can choose the read-only view, then hands off to
		/// the four-argument overload.
		/// </summary>
		public Result InitViewEx(object key, string id, bool Required, bool DisabledCanEdit, bool bEnabled)
		{
			SaveStateValue("ContactControlEnabled", bEnabled);
			return InitViewEx(key, id, Required, DisabledCanEdit);
		}

		/// <summary>
		/// The caller id is stored only when a key is given; with a null key, m_strCallersUCCID
		/// keeps its earlier value.
		/// </summary>
		public Result InitViewEx(object key, string id, bool Required, bool DisabledCanEdit)
		{
			Result rslt 										= Result.Success;
			required											= Required;
			disabledCanEdit 									= DisabledCanEdit;
			if (key != null)
			{
				m_strCallersUCCID 								= id;
				rslt 											= LoadContact(key);
			}
			if (rslt.IsSuccess)
				rslt											= base.InitViewEx(key, id);
			return rslt;
		}




		/// <summary>
		/// Works like the four-argument overload, but also sets the skip and close flags that are
		/// later passed to the lookup applet.
		/// </summary>
		public Result InitViewEx(object key, string id, bool Required, bool DisabledCanEdit, bool skip, bool close)
		{
			Result rslt											= Result.Success;
			required											= Required;
			disabledCanEdit										= DisabledCanEdit;

			#region Skip Close
			showSkip											= skip;
			showClose											= close;
			#endregion Skip Close

			if (key != null)
			{
				m_strCallersUCCID								= id;
				rslt 											= LoadContact(key);
			}
			if (rslt.IsSuccess)
				rslt											= base.InitViewEx(key, id);
			return rslt;
		}

		#endregion Init Methods

		#region Run Time Methods
		protected override Result InitialLoad()
		{
			Result rslt = Result.Success;
			// Points the DataMiner tab pane at the current contact. An int PrimaryKey is used as
			// it is; a contact object gives its ContactKey.
			TabPane i_objTabPane = (TabPane)FindControl(ControlDecorator + "tpContactDM");
			if (i_objTabPane != null)
			{
				if (PrimaryKey is int)
					i_objTabPane.ReferenceValue = PrimaryKey;
				else if (PrimaryKey is IContact)
					i_objTabPane.ReferenceValue = ((IContact)PrimaryKey).ContactKey;
			}

			// The group box is looked up only when at least one layout override is something other
			// than Leave.
			if 
				(
				m_strCanMinimize != "Leave" 		||
				m_strFollowsBottomEdge != "Leave" 	||
				m_strFollowsRightEdge != "Leave"	||
				m_strHasHeader != "Leave"
				)
			{
				GroupBox contactGroup = (GroupBox)FindControl(ControlDecorator + "GroupBox123");
				if (contactGroup != null)
				{
					// Example: CanMinimize "True" gives true, "False" or "No" gives false, and
					// "Leave" keeps the control's own value.
					if (m_strCanMinimize != "Leave")
						contactGroup.CanMinimize		= m_strCanMinimize == "True"		?	true	:	false	;
					if (m_strFollowsBottomEdge != "Leave")
						contactGroup.FollowsBottomEdge	= m_strFollowsBottomEdge == "True"	?	true	:	false	;
					if (m_strFollowsRightEdge != "Leave")
						contactGroup.FollowsRightEdge	= m_strFollowsRightEdge == "True"	?	true	:	false	;
					// Only a header value of "false", in any letter case, has an effect. The
					// header is hidden, and the name and address group boxes, if present, get a
					// top offset of 0px.
					if (m_strHasHeader.ToLower()=="false")
					{
						contactGroup.HasHeader = false;
						GroupBox nameGroup		= FindControl<GroupBox>(ControlDecorator + "GroupBox2");
						if (nameGroup != null)
						{
							nameGroup.Style[HtmlTextWriterStyle.Top] = "0px";
						}
						GroupBox addressGroup	= FindControl<GroupBox>(ControlDecorator + "GroupBox3");
						if (addressGroup != null)
						{
							addressGroup.Style[HtmlTextWriterStyle.Top] = "0px";
						}
					}
				}
			}

			// When the applet is required, the last-name box is marked as required on the client.
			if (required)
			{
				rslt += SetControlAttribute("ebLastName", "Required", "true");
			}

			// The count call reports how many DataMiner tabs exist for Contact under the parent's
			// moniker; with none, the info button is hidden. The method returns this count call's
			// result.
			int iDataMinerFound		= 0;
			DataMinerTab dmt		= new DataMinerTab();
			rslt					= dmt.CountDataMinerTab("Contact", ParentDelegate.Moniker, this, ref iDataMinerFound);
			if (iDataMinerFound == 0)
			{
				Welririx.UI.Web.Controls.Button btninfobutton = (Welririx.UI.Web.Controls.Button)FindControl(ControlDecorator + "infoButton");
				if (btninfobutton != null)
				{
					btninfobutton.Visible = false;
				}
			}

			return rslt;
		}

		/// <summary>
		/// Walks the agency tree depth first and stops at the first dirty node. Only components
		/// that implement IEnhancedComponent are checked for dirty fields, but the children of
		/// every component are visited.
		/// </summary>
		private bool HasDirtyAgencyComponents(IComponent comp)
		{
			if (comp is IEnhancedComponent && comp.UnderlyingDataStore.DirtyCount > 0)
			{
				return true;
			}
			// A null children array ends the walk at this node and counts as not dirty.
			IComponent[] children = comp.GetAgencyChildren(null);
			if (children != null)
			{
				foreach (IComponent child in children)
				{
					if (HasDirtyAgencyComponents(child))
					{
						return true;
					}
				}
			}
			return false;
		}
		#endregion Run Time Methods

		#region Delegate Methods

		//=========================================================================================
		public override Result OnValidate()
		{
			// Default validation: straight-through update allowed and no caller applet name.
			return OnValidate(true, true, "");
		}


		public Result OnValidate(string fromApplet)
		{
			return OnValidate(true, true, fromApplet);
		}
		

		public Result OnValidate(bool straightThroughUpdate, bool errorOnNoContactButData)
		{
			return OnValidate(straightThroughUpdate, errorOnNoContactButData, "");
		}

		/// <summary>
		/// Publishes context messages for a contact only when context publishing is on in the
		/// system configuration; otherwise it returns success without querying.
		/// </summary>
		private Result PublishValidateContactMessages(IContact c)
		{
			Result rslt = Result.Success;
			if (SC.SysConfig.IsContextPublishingEnabled)
			{
				//
				// Check if the contact client or reference value are blank.  If they are blank then no contact data should be
				// published (this case can occur when blanking out the mobile # which then runs the validate event in the contact control)
				// 
				if (!string.IsNullOrWhiteSpace(c.ReferenceValue1))
					PublishMessages(this, "ValidateContact", c, null);

				// Publish the business contact data, retrieve the dba name and publish it.
				IDbaNameCollection dbas		= SC.NewComponent<IDbaNameCollection>();
				// DBA names are filtered by the contact's identity and by date. The effective date
				// must be on or before today or null, and the expire date after today or null.
				DBOperativeCollection whr	= new DBOperativeCollection();
				whr.Add(new IDOperativeByCommonID("Resources", "DbaName.Identity", c.Identity.IdentityKey));
				const string MON			= "Resources";
				const string effectiveDateId	= "DbaName.EffectiveDate";
				DBOperativeCollection effectiveByToday	= new DBOperativeCollection();
				effectiveByToday.Add(new IDOperativeByCommonID(MON, effectiveDateId, ComparisonOperator.LessThanOrEqualTo,	SC.GetDateToday()));
				effectiveByToday.Add(new IDOperativeByCommonID(MON, effectiveDateId, ComparisonOperator.IsNull));
				DBOperativeCollection notExpired		= new DBOperativeCollection();
				const string expireDateId				= "DbaName.ExpireDate";
				notExpired.Add(new IDOperativeByCommonID(MON, expireDateId, ComparisonOperator.GreaterThan,					SC.GetDateToday()));
				notExpired.Add(new IDOperativeByCommonID(MON, expireDateId, ComparisonOperator.IsNull));
				whr.Add(new IDOpNestCollection(effectiveByToday, Concatinator.And, Concatinator.None));
				whr.Add(new IDOpNestCollection(notExpired, Concatinator.And, Concatinator.None));
				// The load result is added to rslt, so a failed load blocks the business message
				// but is still returned.
				rslt								+= dbas.Load(whr);
				IDbaName dba = null;
				// Picks the first primary DBA name, or the first one loaded if none is primary.
				// Example: A, B(primary), C gives B; A, C gives A.
				if (rslt.IsSuccess && dbas.Count > 0)
				{
					foreach (IDbaName d in dbas)
					{
						if (d.IsPrimary)
						{
							dba = d;
							break;
						}
						if (dba == null)
						{
							dba		= d;
						}
					}
				}
				if (dba != null)
				{
					Dictionary<string, object> args = new Dictionary<string, object>();
					args.Add("DBAName", dba);
					PublishMessages(this, "ValidateContactBusiness", c, args);
				}
			}

			// A successful result that carries a warning becomes plain success, so warnings from
			// the DBA load do not reach the validation caller.
			if (rslt.IsSuccess && rslt.Severity == ResultSeverity.Warning)
				rslt						= Result.Success;

			return rslt;
		}

		/// <summary>
		/// Main validation path. The contact is updated or searched for only while needSearch is 1
		/// and the contact, its identity or any of their agency children hold dirty data.
		/// </summary>
		public Result OnValidate(bool straightThroughUpdate, bool errorOnNoContactButData, string fromApplet)
		{
			Result rslt = Result.Success;
			// Without access right 1582, validation is skipped and succeeds.
			if (!CurrentUser.HasAccess(1582))
				return rslt;
			// When page validation fails, the method returns code 1 at once. With a decorated
			// last-name box it is a warning and the message is attached to that box; otherwise it
			// is information only.
			if(!ValidatePageControls())
			{		 
				string msg = "";
				string Ctrl = GetDecoratedName("ebLastName");
				LoadLocalString(out msg, "SomeContactDataIsBad");
				if(Ctrl.Length > 0)
				{
					SetValidationMessage(Ctrl, msg);
					rslt = new Result(this, 1L, ResultSeverity.Warning, msg);
				}
				else
				{
					rslt = new Result(this, 1L, ResultSeverity.Information, msg);
				}
				return rslt;
			}
			IContact ctrlContact = (IContact)CompList.GetByID(_CTRLID_CONTACT);
			if (needSearch == 1)
			{
				// The dirty threshold depends on whether a record is saved. A saved contact or
				// identity (key above 1) counts as changed with one dirty field, an unsaved one
				// only with two. Example: a new identity with DirtyCount 1 is not dirty; with 2 it
				// is.
				if
					(
						ctrlContact.Identity.UnderlyingDataStore.DirtyCount > (ctrlContact.Identity.IdentityKey > 1 ? 0 : 1)	||
						HasDirtyAgencyComponents(ctrlContact.Identity)	||
						ctrlContact.UnderlyingDataStore.DirtyCount > (ctrlContact.ContactKey > 1 ? 0 : 1)						||
						HasDirtyAgencyComponents(ctrlContact)
					)
				{
					// A saved contact whose identity dirty count is exactly at its threshold is
					// updated in place and then reloaded. A changed identity, an unsaved contact,
					// or straightThroughUpdate false starts a search instead.
					if(straightThroughUpdate)
					{
						if(ctrlContact.ContactKey > 1)
						{
							if(ctrlContact.Identity.UnderlyingDataStore.DirtyCount == (ctrlContact.Identity.IdentityKey > 1 ? 0 : 1))
							{
								rslt = ctrlContact.updateContactInfo();
								if (rslt.IsSuccess)
								{
									rslt = LoadContact(ctrlContact.ContactKey);
								}
							}
							else
							{
								rslt = SearchContactFromValidation(fromApplet);
							}
						}
						else
						{
							rslt = SearchContactFromValidation(fromApplet);
						}
					}
					else
					{
						rslt = SearchContactFromValidation(fromApplet);
					}
				}
			}

			// Publishing happens only for a contact with a saved key, and only after a successful
			// update or search.
			if (rslt.IsSuccess && ctrlContact != null && ctrlContact.ContactKey > 1)
			{
				rslt += PublishValidateContactMessages(ctrlContact);
			}
			return rslt;
		}

		/// <summary>
		/// Finds a contact by the entered ID number. Failing that, it looks up the address whose
		/// Block equals the entered pager number. It then sets the owner and tenant check boxes and
		/// loads the contact it found.
		/// </summary>
		public void GetContactDetails()
		{
			// A key of 1 means no contact was found; it stays 1 when neither lookup finds one.
			int iContactKey			= 1;

			IContact contact		= (IContact)CompList.GetByID(_CTRLID_CONTACT);
			string idNumber			= contact.Identity.IDNumber;
			string block			= contact.PagerNumber;
			bool isOccupant = false;
			bool isOwner = false;

			IContactCollection cntlist									= (IContactCollection)NewComponent("Welririx.Resources.ContactCollection", CurrentUser);
			DBOperativeCollection whr									= new DBOperativeCollection();
			whr.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.IDNumber", ComparisonOperator.Equal, idNumber));
			cntlist.Load(whr);

			IContact con			= (IContact)NewComponent("Welririx.Resources.Contact", CurrentUser);
			// Only the first matching contact and that contact's first address link are used.
			if (cntlist.Count > 0)
			{
				con				= cntlist[0];
				iContactKey		= (int)con.PrimaryKey;

				Welririx.Property.IAddressContactLinkCollection aclist	= (Welririx.Property.IAddressContactLinkCollection)NewComponent("Welririx.Property.AddressContactLinkCollection", CurrentUser);			
				DBOperativeCollection linkWhere							= new DBOperativeCollection();
				linkWhere.Add(new IDOperativeByCommonID("Property", "AddressContactLink.Contact.ContactKey", ComparisonOperator.Equal, iContactKey));
				aclist.Load(linkWhere);

				Welririx.Property.IAddressContactLink acl					= (Welririx.Property.IAddressContactLink)NewComponent("Welririx.Property.AddressContactLink", CurrentUser); 
				if(aclist.Count > 0)
				{
					acl					= (Welririx.Property.IAddressContactLink)aclist[0];
					isOccupant			= acl.IsOccupant;
					isOwner				= acl.IsOwner;
				}
			}
			
			// This branch runs when the ID number matched nothing, or matched a contact whose key
			// is 1.
			if (iContactKey <= 1)
			{
				Welririx.Property.IAddress address	 					= (Welririx.Property.IAddress)NewComponent("Welririx.Property.Address", CurrentUser);
				DBOperativeCollection addressWhere 						= new DBOperativeCollection();
				addressWhere.Add(new IDOperativeByCommonID("Property", "Address.Block", ComparisonOperator.Equal, block));
				address.Load(addressWhere);
				int iAddressKey											= (int)address.PrimaryKey;

				Welririx.Property.IAddressContactLinkCollection aclist	= (Welririx.Property.IAddressContactLinkCollection)NewComponent("Welririx.Property.AddressContactLinkCollection", CurrentUser);			
				DBOperativeCollection linkWhere 						= new DBOperativeCollection();
				linkWhere.Add(new IDOperativeByCommonID("Property", "AddressContactLink.Address.AddressKey", ComparisonOperator.Equal, iAddressKey));
				aclist.Load(linkWhere);

				Welririx.Property.IAddressContactLink acl					= (Welririx.Property.IAddressContactLink)NewComponent("Welririx.Property.AddressContactLink", CurrentUser); 	
				if (aclist.Count > 0)
				{
					acl					= (Welririx.Property.IAddressContactLink)aclist[0];
					iContactKey			= acl.Contact.ContactKey;
					isOccupant			= acl.IsOccupant;
					isOwner				= acl.IsOwner;
				}
			}


			// Both flags stay false when no address link is found.
			SetControlValue(ControlDecorator + cbOwnerID, isOwner);
			SetControlValue(ControlDecorator + cbTenantID, isOccupant);

			LoadContact(iContactKey);
		}

		/// <summary>
		/// Sets the owner and tenant check boxes from the first address link of the given contact
		/// key, or clears both when there is none.
		/// </summary>
		public void GetOwnerStatus(int cntKey)
		{
			bool isOccupant = false;
			bool isOwner = false;
			Welririx.Property.IAddressContactLinkCollection aclist = (Welririx.Property.IAddressContactLinkCollection)NewComponent("Welririx.Property.AddressContactLinkCollection", CurrentUser);
			DBOperativeCollection linkWhere = new DBOperativeCollection();
			linkWhere.Add(new IDOperativeByCommonID("Property", "AddressContactLink.Contact.ContactKey", ComparisonOperator.Equal, cntKey));
			aclist.Load(linkWhere);

			Welririx.Property.IAddressContactLink acl = (Welririx.Property.IAddressContactLink)NewComponent("Welririx.Property.AddressContactLink", CurrentUser);
			if (aclist.Count > 0)
			{
				acl = (Welririx.Property.IAddressContactLink)aclist[0];
				isOccupant = acl.IsOccupant;
				isOwner = acl.IsOwner;
			}

			SetControlValue(ControlDecorator + cbOwnerID, isOwner);
			SetControlValue(ControlDecorator + cbTenantID, isOccupant);
		}
		
		/// <summary>
		/// Accepts the key as a string, int, decimal or contact object and turns it into an int.
		/// Example: "42", 42 and 42m all give 42. A decimal whose text has a fraction part, such as
		/// 42.5m, makes int.Parse throw.
		/// </summary>
		public virtual Result LoadContact(object key)
		{
			Result rslt						= Result.Success;
			int contactKey					= 0;
			// isObject is reset on every call and records whether PrimaryKey must be reported as
			// the contact object rather than as its int key.
			isObject						= false;
			if (key is string)
				contactKey					= int.Parse((string)key);
			else if (key is int)
				contactKey					= (int)key;
			else if(key is decimal)
			{
			    contactKey					= int.Parse(key.ToString());
			} 
			else if (key is IContact)
			{
				contactKey					= ((IContact)key).ContactKey;
				isObject					= true;
			}
			else
			{
				// Any other key type shows a localised message box and returns NoDataFound without
				// touching the shown contact.
				string msg					= "";
				ServerApplication.Strings.LoadLocalString(out msg, this, "CheckKeysType");
				OpenMessageBox(msg);
				rslt						= Result.NoDataFound;
				return rslt;
			}
			// Without access right 1580, the shown contact is emptied and success is returned, so
			// the caller gets no data.
			if (!CurrentUser.HasAccess(1580))
			{
				IContact ctrlContact		= ((IContact)CompList.GetByID(_CTRLID_CONTACT));
				ctrlContact.Clear();
				return rslt;
			}
			// A contact object with key 1 is unsaved. It is not loaded from the database: it becomes
			// the shown contact, and PrimaryKey becomes 1.
			if(isObject && contactKey == 1)
			{
				IContact ctrlContact		= ((IContact)CompList.GetByID(_CTRLID_CONTACT));
				ctrlContact.Clear();
				ctrlContact					= (IContact)key;
				CompList.Add(ctrlContact, _CTRLID_CONTACT);
				PrimaryKey					= 1;
			}
			else
			{
				// Reuses the registered contact after clearing it and its agency children, or
				// creates and registers a new one if none exists.
				IContact ctrlContact		= (CompList.GetByID(_CTRLID_CONTACT)) as IContact;
				if(ctrlContact == null)
				{				
					ctrlContact				= (IContact)NewComponent(_CNTCT_MONIKER, CurrentUser);
					CompList.Add(ctrlContact, _CTRLID_CONTACT);
				}
				else
				{	
					ctrlContact.Clear();
					ctrlContact.ClearAgencyChildren();
				}
				ctrlContact.ContactKey		= contactKey;
				rslt= ctrlContact.Load();
				// A not-found load can still count as success, so its code is checked as well; the
				// identity is loaded only for a record that was really found.
				if (rslt.IsSuccess && rslt.Code != (long)WarningNumber.NoDataFound)
				{					
					IContactIdentity ctrlContactIdentity	= (CompList.GetByID(_CTRLID_CONTACT_ID)) as IContactIdentity;

					if(ctrlContactIdentity == null)
					{
						ctrlContactIdentity					= (IContactIdentity)NewComponent(_CNTCT_ID_MONIKER, CurrentUser);
						CompList.Add(ctrlContactIdentity, _CTRLID_CONTACT_ID);
					}
					else
					{	
						ctrlContactIdentity.Clear();
						ctrlContactIdentity.ClearAgencyChildren();
					}
					// The identity component is reloaded from the key the loaded contact carries,
					// which keeps the two components in step.
					ctrlContactIdentity.IdentityKey				= ctrlContact.Identity.IdentityKey;
					ctrlContactIdentity.Load();

					if(isObject)
					{
						PrimaryKey								= ctrlContact;
					}
					else
						PrimaryKey								= contactKey;
				}
				else
				{
					// When nothing is found, a caller that passed an object gets that object back,
					// while an int caller gets the reset foreign key value.
					if(isObject)
					{
						PrimaryKey								= ctrlContact;
					}
					else
						PrimaryKey								= (int)ApplicationConstants.ResetForeignKey;
				}				
			}
			return rslt;
		}
		
		//=========================================================================================

		public Result SearchContact()
		{
			return SearchContact(null);
		}

		/// <summary>
		/// Builds an equality or Like condition for each non-empty field of the shown contact and
		/// runs one query. Exactly one row loads that contact directly. Zero rows, several rows or
		/// a failed query open the lookup applet with SearchClosed as its callback. With every
		/// field empty, nothing runs and success is returned.
		/// </summary>
		public Result SearchContact(EventDelegate validationDelegate)
		{
			Result 			rslt 							= Result.Success;
			EventDelegate	del								= SearchClosed;
			IContact contact								= (IContact)CompList.GetByID(_CTRLID_CONTACT);
			DBOperativeCollection where						= new DBOperativeCollection();

			#region Create Contact DBOperativeCollection
			if (contact.Identity.LastName != "")
				where.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.LastName", GetCO(contact.Identity.LastName), contact.Identity.LastName));
			if (contact.Identity.FirstName != "")
				where.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.FirstName", GetCO(contact.Identity.FirstName), contact.Identity.FirstName));
			if (contact.City != "")
				where.Add(new IDOperativeByCommonID("Resources", "Contact.City", GetCO(contact.City), contact.City));
			if (contact.State != "")
				where.Add(new IDOperativeByCommonID("Resources", "Contact.State", GetCO(contact.State), contact.State));
			if (contact.PostalCode != "")
				where.Add(new IDOperativeByCommonID("Resources", "Contact.PostalCode", GetCO(contact.PostalCode), contact.PostalCode));
			if (contact.AddressLine1 != "")
				where.Add(new IDOperativeByCommonID("Resources", "Contact.AddressLine1", GetCO(contact.AddressLine1), contact.AddressLine1));
			if (contact.AddressLine2 != "")
				where.Add(new IDOperativeByCommonID("Resources", "Contact.AddressLine2", GetCO(contact.AddressLine2), contact.AddressLine2));
			if (contact.DayPhone != "")
			{	
				contact.DayPhone							= contact.DayPhone;
				where.Add(new IDOperativeByCommonID("Resources", "Contact.DayPhone", GetCO(contact.DayPhone), contact.DayPhone));
			}
			if (contact.EveningPhone != "")
			{
				contact.EveningPhone						= contact.EveningPhone;
				where.Add(new IDOperativeByCommonID("Resources", "Contact.EveningPhone", GetCO(contact.EveningPhone), contact.EveningPhone));
			}
			if (contact.EMailAddress != "")
			{
				where.Add(new IDOperativeByCommonID("Resources", "Contact.EMailAddress", GetCO(contact.EMailAddress), contact.EMailAddress));
			}
			if (contact.ContactType.Code != "")
			{
				where.Add(new IDOperativeByCommonID("Resources", "Contact.ContactType.Code", GetCO(contact.ContactType.Code), contact.ContactType.Code));
			}
			#endregion Create Contact DBOperativeCollection
			if (where.Count > 0)
			{                
				DBOperativeCollection cols					= new DBOperativeCollection();
				// Selects the contact key and the last and first names; only the CNTCTKEY column
				// is read back.
				cols.Add(new IDOperativeByCommonID("Resources", "Contact"));
				cols.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.LastName"));
				cols.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.FirstName"));
				SqlBuilder		sql				= new SqlBuilder(Context.CurrentUser.GetProvider());
				DataSetPager	dsp				= null;
				if (sql != null)
					sql.InitializeQuery();
				#region Construct SqlBuilder
				if (sql != null && rslt.IsSuccess && cols != null)
					sql.SetAllSelectColumns(cols);
				if (sql != null && rslt.IsSuccess && where != null)
					sql.SetAllWhereOperatives(where);
				#endregion Construct SqlBuilder
				#region SQL Handling
				bool showSearchCntLookUp					= true;
				string	criteria;

				if (rslt.IsSuccess)
					rslt									= sql.ExecuteSql(out dsp, out criteria);
				// Example: a last name "Sm%" that matches one row loads that contact, while three
				// matching rows leave showSearchCntLookUp true and open the lookup.
				if ( rslt.IsSuccess && !rslt.IsNoDataFound && dsp.Tables[0].Rows.Count == 1)
				{
					showSearchCntLookUp						= false;
					object key								= dsp.Tables[0].Rows[0]["CNTCTKEY"];
					rslt									+= LoadContact(key);
					// When publishing is on, a fresh contact is loaded from PrimaryKey in
					// whichever form it has and then published; a null PrimaryKey uses key 1.
					if (rslt.IsSuccess 	&& ServerApplication.SysConfig.IsContextPublishingEnabled)
					{
						IContact c = NewComponent<IContact>();
						if (PrimaryKey != null)
							c.ContactKey					= PrimaryKey is IContact ? ((IContact)PrimaryKey).ContactKey : (int)PrimaryKey;
						else
							c.ContactKey                    = 1;
						rslt								= c.Load();
						rslt += PublishValidateContactMessages(c);
					}
				}
				if (showSearchCntLookUp)
				{
					// Parents in the CRM family always get the skip button and no close button in
					// the lookup.
					string familyName						= Welririx.Core.Business.Moniker.GetFamilyName(ParentDelegate.Moniker);
					if (familyName.Equals("CRM"))
					{
							showSkip						= true;
							showClose						= false;
					}                
					// The lookup receives a table copy of the entered fields, not the component
					// itself.
					Hashtable hash							= CopyContact(contact);
					rslt									= CallChildApplet("Welririx.Resources.ContactLookUpApplet", del, new object [] {showSkip, showClose, hash});
				}
				#endregion SQL Handling
			}
			return rslt;
		}
		/// <summary>
		/// Called from the contact control.
		/// Clears the current keys, searches for contacts matching the entered data and loads
		/// the contact when exactly one is found; otherwise opens the contact lookup applet.
		/// 
		///  * fromApplet = the name of the applet that calls this method; it is passed on to the lookup applet
		///  * fromApplet can be left empty
		/// </summary>
		/// <param name="fromApplet"></param>
		/// <returns></returns>
		/// 
		public Result SearchContactFromValidation(string fromApplet)
		{
			// First marks the shown contact and identity as unsaved (key 1), so the entered data
			// is searched for rather than staying tied to an earlier record. An empty search
			// therefore leaves PrimaryKey at 1.
			Result rslt													= Result.Success;
			IContact contact											= (IContact)CompList.GetByID(_CTRLID_CONTACT);
			contact.ContactKey											= 1;
			contact.Identity.IdentityKey								= 1;
			PrimaryKey													= 1;
			DBOperativeCollection where									= new DBOperativeCollection();

			#region Create Contact DBOperativeCollection
			// Uses more fields than SearchContact: middle name, title, and the fax, mobile and
			// pager numbers as well.
			if (contact.Identity.LastName != "")
				where.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.LastName", GetCO(contact.Identity.LastName), contact.Identity.LastName));
			if (contact.Identity.FirstName != "")
				where.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.FirstName", GetCO(contact.Identity.FirstName), contact.Identity.FirstName));
			if (contact.Identity.MiddleName != "")
				where.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.MiddleName", GetCO(contact.Identity.MiddleName), contact.Identity.MiddleName));
			if (contact.Identity.Title != "")
				where.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.Title", GetCO(contact.Identity.Title), contact.Identity.Title));
			if (contact.City != "")
				where.Add(new IDOperativeByCommonID("Resources", "Contact.City", GetCO(contact.City), contact.City));
			if (contact.State != "")
				where.Add(new IDOperativeByCommonID("Resources", "Contact.State", GetCO(contact.State), contact.State));
			if (contact.PostalCode != "")
				where.Add(new IDOperativeByCommonID("Resources", "Contact.PostalCode", GetCO(contact.PostalCode), contact.PostalCode));
			if (contact.AddressLine1 != "")
				where.Add(new IDOperativeByCommonID("Resources", "Contact.AddressLine1", GetCO(contact.AddressLine1), contact.AddressLine1));
			if (contact.AddressLine2 != "")
				where.Add(new IDOperativeByCommonID("Resources", "Contact.AddressLine2", GetCO(contact.AddressLine2), contact.AddressLine2));
			if (contact.DayPhone != "")
			{	
				contact.DayPhone										= contact.DayPhone;
				where.Add(new IDOperativeByCommonID("Resources", "Contact.DayPhone", GetCO(contact.DayPhone), contact.DayPhone));
			}
			if (contact.EveningPhone != "")
			{
				contact.EveningPhone									= contact.EveningPhone;
				where.Add(new IDOperativeByCommonID("Resources", "Contact.EveningPhone", GetCO(contact.EveningPhone), contact.EveningPhone));
			}
			if (contact.EMailAddress != "")
			{
				where.Add(new IDOperativeByCommonID("Resources", "Contact.EMailAddress", GetCO(contact.EMailAddress), contact.EMailAddress));
			}
			if (contact.ContactType.Code != "")
			{
				where.Add(new IDOperativeByCommonID("Resources", "Contact.ContactType.Code", GetCO(contact.ContactType.Code), contact.ContactType.Code));
			}
			if (contact.FaxNumber != "")
			{
				where.Add(new IDOperativeByCommonID("Resources", "Contact.FaxNumber", GetCO(contact.FaxNumber), contact.FaxNumber));
			}
			if (contact.MobileNumber != "")
			{
				where.Add(new IDOperativeByCommonID("Resources", "Contact.MobileNumber", GetCO(contact.MobileNumber), contact.MobileNumber));
			}
			if (contact.PagerNumber != "")
			{
				where.Add(new IDOperativeByCommonID("Resources", "Contact.PagerNumber", GetCO(contact.PagerNumber),contact.PagerNumber));
			}
			#endregion Create Contact DBOperativeCollection
			if (where.Count > 0)
			{ 
				// Only the contact key column is selected.
				DBOperativeCollection cols = new DBOperativeCollection();
				cols.Add(new IDOperativeByCommonID("Resources", "Contact"));
				SqlBuilder sql = new SqlBuilder(Context.CurrentUser.GetProvider());
				DataSetPager dsp = null;
				if (sql != null)
					sql.InitializeQuery();
				if (sql != null && rslt.IsSuccess && cols != null)
					sql.SetAllSelectColumns(cols);
				if (sql != null && rslt.IsSuccess && where != null)
					sql.SetAllWhereOperatives(where);

				bool showSearchCntLookUp								= true;
				string	criteria;

				if (rslt.IsSuccess)
					rslt												= sql.ExecuteSql(out dsp, out criteria);
				if (rslt.IsSuccess && !rslt.IsNoDataFound && dsp.Tables[0].Rows.Count == 1)
				{
					showSearchCntLookUp								= false;
					object key											= dsp.Tables[0].Rows[0]["CNTCTKEY"];
					rslt												+= LoadContact(key);
				}
				// When the lookup opens, FinishEdit becomes the callback and fromApplet is passed
				// as a fourth argument. Two warnings with code 1274994 are added, one of them
				// localised, so the OnValidate caller sees that no contact is loaded yet.
				if (showSearchCntLookUp)
				{
					Hashtable hash							= CopyContact(contact);

					showSkip								= true;
					showClose								= false;

					rslt									= CallChildApplet("Welririx.Resources.ContactLookUpApplet", new EventDelegate(FinishEdit), new object [] {showSkip, showClose, hash, fromApplet});
					string msg = "";

					ServerApplication.Strings.LoadLocalString(out msg, this, "NoContactRecordLoaded"); 

					rslt									+= new Result(1274994L, ResultSeverity.Warning, msg);
					rslt									+= new Result(1274994L, ResultSeverity.Warning, "No contact record loaded - opening search page.");
				}                
			}
			return rslt;
		}
		
		//=========================================================================================

		
		public Result SearchContactPopup()
		{
			// Opens the lookup applet without querying first.
			return SearchContactPopup(null);
		}

        /// <summary>
        /// Stores the flag and queues a page command that sets the Required attribute of the
        /// last-name box on the client.
        /// </summary>
        public Result SetRequired( bool isRequired) 
		{
			Result rslt									= Result.Success;
			required									= isRequired;
			CmdSetControlAttribute cscm					= new CmdSetControlAttribute(ControlDecorator + "ebLastName", "Required", isRequired);
			if (cscm != null)
			{
				rslt									+= Page.AddCommand(cscm);
			}
			return rslt;
		}
		
		/// <summary>
		/// Always opens the lookup applet, with the given callback or, failing that, SearchClosed.
		/// The argument array differs from SearchContact's: IsLicensed is third and the field copy
		/// fourth.
		/// </summary>
		public Result SearchContactPopup(EventDelegate validationDelegate)
		{                                 
			Result rslt									= Result.Success;
			IContact contact							= (IContact)CompList.GetByID(_CTRLID_CONTACT);
			bool needPopup								= true;

			if (needPopup)
			{
				string familyName						= Welririx.Core.Business.Moniker.GetFamilyName(ParentDelegate.Moniker);

				if (familyName.Equals("CRM"))
				{
						showSkip						= true;
						showClose						= false;
				}                
				Hashtable hash							= CopyContact(contact);
				rslt									= CallChildApplet("Welririx.Resources.ContactLookUpApplet", validationDelegate ?? new EventDelegate(SearchClosed), new object [] {showSkip, showClose, IsLicensed, hash});
			}                
			return rslt;
		}

		//=========================================================================================

		static void AddIsLicensedQuery(DBOperativeCollection where) 
		{
			// Collects expiry tests for the identity's own contractor licences and for those of
			// its licensees. Each pairs an IsNull test with an on-or-after-now test on the same
			// column, and all are appended to where as one nested group.
			DBOperativeCollection nested											= new DBOperativeCollection();

			nested.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.ContractorLicenses.ExpireDate", ComparisonOperator.IsNull));
			nested.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.ContractorLicenses.ExpireDate", ComparisonOperator.GreaterThanOrEqualTo, DateTime.Now));
			nested.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.Licensees.Licensee.ContractorLicenses.ExpireDate", ComparisonOperator.IsNull));
			nested.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.Licensees.Licensee.ContractorLicenses.ExpireDate", ComparisonOperator.GreaterThanOrEqualTo, DateTime.Now));

			where.Add(new IDOpNestCollection(nested, Concatinator.And, Concatinator.None));
		}

		/// <summary>
		/// Example: "Sm%" gives Like and "Smith" gives Equal; only a percent sign switches to Like.
		/// </summary>
		private ComparisonOperator GetCO(string str)
		{
			ComparisonOperator co = ComparisonOperator.Equal;

			if (str.Contains("%"))
			{
				co = ComparisonOperator.Like;
			}

			return co;
		}

		//=========================================================================================
		
		public Result OnDisplayInfoViewer()
		{
			Result rslt										= Result.Success;
			IContact contact								= (IContact)CompList.GetByID(_CTRLID_CONTACT);
			// Only a saved identity (key above 1) can be opened. Its key is passed as a string,
			// and BackFromUpdate is the callback.
			if (contact.Identity.IdentityKey > 1)
			{
				rslt										= CallChildApplet("Welririx.Resources.UpdateIdentityApplet", new EventDelegate(BackFromUpdate), new object [] {contact.Identity.IdentityKey.ToString()});
			}
			return rslt;
		}
		
		//=========================================================================================

		public Result BackFromUpdate(params object [] args)
		{
			IContact c										= (IContact)CompList.GetByID(_CTRLID_CONTACT);
			// After the identity editor closes, a saved contact is reloaded so its changes show;
			// an unsaved contact is left as it is.
			if( c.ContactKey > 1)
			{
				c.LoadByKey();
			}
			return	Result.Success;
		}
		
		//=========================================================================================

		public Result SearchClosed(params object [] obj)
		{
			// Callback of the lookup applet. The first argument may be a string key, a GridState
			// with a selected key, an int or a contact; any other type, or no argument, loads
			// nothing.
			Result rslt									= Result.Success;
			int contactKey = 0;
			#region Run Time Parameters
			// A key that cannot be parsed leaves contactKey at 0, so nothing is loaded and success is
			// returned.
			if(obj.Length > 0)
			{
				if(obj[0] is string)
				{
					try
					{
						contactKey					= int.Parse((string)obj[0]);
					}
					catch (Exception ex)
					{
					}
				}
				else if (obj[0] is GridState)
				{
					GridState p				= (GridState)obj[0];
					if (p.SelectedKey != null)
					{
						try
						{
							contactKey		= int.Parse((string)p.SelectedKey);
						}
						catch (Exception ex)
						{
						}
					}
				}
				else if(obj[0] is int)
				{
					contactKey		= (int)obj[0];
				}
				else if(obj[0] is IContact)
				{
					contactKey		= ((IContact)obj[0]).ContactKey;
				}
				#endregion Run Time Parameters
				// A key of 1 or below means no saved contact, so nothing is loaded. Example: "57"
				// loads contact 57, while "abc" or "1" loads nothing.
				if (contactKey > 1)
				{
					IContact contact								= (IContact)CompList.GetByID(_CTRLID_CONTACT);
					contact.ContactKey								= contactKey;
					rslt											= contact.Load();
					if (rslt.IsSuccess)			// Contact Loaded - Load Contact Identity
					{
						IContactIdentity ctrlContactIdentity		= (IContactIdentity)CompList.GetByID(_CTRLID_CONTACT_ID);
						ctrlContactIdentity.IdentityKey				= contact.Identity.IdentityKey;
						ctrlContactIdentity.Load();
						// The publish result is not added to rslt, so publishing never turns a
						// successful load into a failure.
						PublishValidateContactMessages(contact);
						if (isObject)
							PrimaryKey								= contact;
						else
							PrimaryKey								= contact.ContactKey;
					}
				}
			}
			return rslt;
		}


		/// <summary>
		/// A null contact gives an empty table. Keys are plain field names, and ContactType holds
		/// only its code.
		/// </summary>
		public static Hashtable CopyContact(IContact c)
		{
			Hashtable hash								= new Hashtable();
			if (c != null)
			{
				hash.Add("Title", c.Identity.Title);
				hash.Add("LastName", c.Identity.LastName);
				hash.Add("FirstName", c.Identity.FirstName);
				hash.Add("MiddleName", c.Identity.MiddleName);
				hash.Add("Foreign", c.Foreign);
				hash.Add("AddressLine1", c.AddressLine1);
				hash.Add("AddressLine2", c.AddressLine2);
				hash.Add("City", c.City);
				hash.Add("State", c.State);
				hash.Add("PostalCode", c.PostalCode);
				hash.Add("Country", c.Country);
				hash.Add("DayPhone", c.DayPhone);
				hash.Add("EveningPhone", c.EveningPhone);
				hash.Add("FaxNumber", c.FaxNumber);
				hash.Add("PagerNumber", c.PagerNumber);
				hash.Add("PagerPIN", c.PagerPIN);
				hash.Add("MobileNumber", c.MobileNumber);
				hash.Add("EMailAddress", c.EMailAddress);
				hash.Add("ContactType", c.ContactType.Code);
				hash.Add("CorrespondenceDelivery", c.CorrespondenceDelivery);
			}
			return hash;
		}

		/// <summary>
		/// Removes brackets and dashes, then trims the ends. Example: "(02) 555-1234" gives "02
		/// 5551234", and both "" and "0" give "".
		/// </summary>
		private string phoneToString(string phone)
		{
			string phone_prepared = "";
			if (phone != "" && phone != "0")
			{
				phone_prepared = phone;
				phone_prepared = phone_prepared.Replace("(", "");
				phone_prepared = phone_prepared.Replace(")", "");
				phone_prepared = phone_prepared.Replace("-", "");
			}
			return phone_prepared.Trim();
		}
		/// <summary>
		/// 1   Expect a Contact Key to be returned by the ContactLookupApplet, but if none is returned
		///     then set the the primary key to 1. This allows the Country to be set.                     
		///     
		/// 2   If the flow of validation control is passed to the ContactLookupApplet, set needSearch to
		///     zero, thus preventing the ContactControl from re-running the search.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		/// 
		/// 
		public Result FinishEdit(params object [] obj)
		{
			//
			// Set needSearch to zero so the ContactControl does not re-run the search.
			// 
			Result rslt												= Result.Success;
			needSearch												= 0;
			if(obj.Length > 0)
			{
				// Any other argument type leaves the key at 0, which the next steps treat as no
				// selection and turn into 1. A string that is not a number makes int.Parse throw.
				int contactKey = 0;
				if(obj[0] is int)
					contactKey										= (int)obj[0];
				else if(obj[0] is string)
					contactKey										= int.Parse((string)obj[0]);
				else if(obj[0] is IContact)
					contactKey										= ((IContact)obj[0]).ContactKey;

				//
				// If the applet returns -1 then the Contact has not been added to the database, but
				// the Contact Control details have been transferred to the parent handler. Otherwise
				// need to execute the logic below.
				// 
				if( contactKey != -1)
				{
					if( contactKey <= 1)
					{
						//
						// No contact has been selected in the list view.
						//
						if (contactKey != -99)
							contactKey								= 1;
						// -99 passes through unchanged, while 0 or any other key up to 1 becomes
						// 1. An object caller gets the shown contact carrying that key; an int
						// caller gets the key itself.
						if(isObject)
						{
							IContact contact						= (IContact)CompList.GetByID(_CTRLID_CONTACT);
							contact.ContactKey						= contactKey;
							PrimaryKey								= contact;
						}
						else
							PrimaryKey								= contactKey;
					}
					else
					{
							// A selected key loads that contact. Unlike SearchClosed, this path
							// does not reload the identity component.
							IContact contact						= (IContact)CompList.GetByID(_CTRLID_CONTACT);
							contact.ContactKey						= contactKey;
							rslt									= contact.Load();
							if(isObject)
								PrimaryKey							= contact;
							else
								PrimaryKey							= contactKey;
					}
					// The parent's Continue delegate runs for every key except -1.
					CallParentDelegate("Continue");
				}
			}
			return rslt;
		}		
		
		//=========================================================================================


		
		public Result CheckForeign()
		{
			Result rslt					= Result.Success;
			// Foreign numbers get plain digit masks. The day and evening masks are longer than the
			// fax, pager and mobile ones, whose length matches their MaxLength of 18.
			Page.AddCommand(
				new CmdSetControlAttribute(ControlDecorator + "ebDayPhone", "MaskFormat", 
				"####################"));
			Page.AddCommand(
				new CmdSetControlAttribute(ControlDecorator + "ebEvePhone", "MaskFormat", 
				"####################"));
			Page.AddCommand(
				new CmdSetControlAttribute(ControlDecorator + "ebFax", "MaskFormat", 
				"##################"));
			Page.AddCommand(
				new CmdSetControlAttribute(ControlDecorator + "ebPager", "MaskFormat", 
				"##################"));
			Page.AddCommand(
				new CmdSetControlAttribute(ControlDecorator + "ebMobile", "MaskFormat", 
				"##################"));
			Page.AddCommand(
				new CmdSetControlAttribute(ControlDecorator + "ebFax", "MaxLength", 
				18));
			Page.AddCommand(
				new CmdSetControlAttribute(ControlDecorator + "ebPager", "MaxLength", 
				18));
			Page.AddCommand(
				new CmdSetControlAttribute(ControlDecorator + "ebMobile", "MaxLength", 
				18));

			return rslt;
		}



		public Result UncheckForeign()
		{
			// The local mask joins the culture's area, prefix, suffix and extension patterns in
			// that order. The MaxLength values set by CheckForeign are not reset here.
			string maskformat			= ServerApplication.SysConfig.Config.CultureInfo.PhoneAreaPattern
											+ ServerApplication.SysConfig.Config.CultureInfo.PhonePrefixPattern
											+ ServerApplication.SysConfig.Config.CultureInfo.PhoneSuffixPattern
											+ ServerApplication.SysConfig.Config.CultureInfo.PhoneExtensionPattern;
										
			Result rslt					= Result.Success;
			Page.AddCommand(
				new CmdSetControlAttribute(ControlDecorator + "ebDayPhone", "MaskFormat", 
				maskformat));
			Page.AddCommand(
				new CmdSetControlAttribute(ControlDecorator + "ebEvePhone", "MaskFormat", 
				maskformat));
			Page.AddCommand(
				new CmdSetControlAttribute(ControlDecorator + "ebFax", "MaskFormat", 
				maskformat));
			Page.AddCommand(
				new CmdSetControlAttribute(ControlDecorator + "ebPager", "MaskFormat", 
				maskformat));
			Page.AddCommand(
				new CmdSetControlAttribute(ControlDecorator + "ebMobile", "MaskFormat", 
				maskformat));
			return rslt;
		}
		
		//=========================================================================================
		
		public	bool IsLicensed
		{
			get
			{
				// Backed by applet state and read with a plain cast; SetDefaultValues writes false
				// so a value exists before the first read.
				return (bool)GetStateValue("IsLicensed");
			}
			set
			{
				SaveStateValue("IsLicensed", value);
			}
		}
		#endregion Delegate Methods


		/// <summary>
		/// This applet never allows contact management edits.
		/// </summary>
		public override bool AllowContManagementEdit
		{
			get
			{
				return false;
			}
		}
		#region NewToDataMiner
		/// <summary>
		/// For a saved contact, swaps the host container to the keyed info panel, titles it "Last,
		/// First" and builds its DataMiner tab. Code 30801 from that build is shown as a message
		/// and turned into success. An unsaved contact with a name entered opens the lookup with
		/// GotKeyForDataMiner as the callback.
		/// </summary>
		public Result Rule_DetailPress()
		{
			Result rslt = Result.Success;
			IContact cntCtrl = (IContact)CompList.GetByID(_CTRLID_CONTACT);
			string message = "";
			if ( cntCtrl != null)
			{
				if ( cntCtrl.ContactKey > 1 )
				{
					SwapView(m_strCallersUCCID, PagePath + "/PanelContactKeyedInfo.ascx");
					string fullName = cntCtrl.Identity.LastName + ", " + cntCtrl.Identity.FirstName;
					string[] replaceParam = { fullName };
					ServerApplication.Strings.LoadLocalString(out message, this, "ContactString", replaceParam);
					CmdSetGroupTitle setGroupTitle	= new CmdSetGroupTitle(ControlDecorator + "gbInfoPanel554", message);
					Page.AddCommand(setGroupTitle);
				
					DataMinerTab dmt				= new DataMinerTab();
					rslt							= dmt.CreateDataMinerTab(ControlDecorator + "tpContactDM", "Contact", ParentDelegate.Moniker, Page, this);
					if (rslt.Code == 30801)
					{
						ServerApplication.Strings.LoadLocalString(out message, this, "VisibleDataminer");
						OpenMessageBox(message);
						rslt						= Result.Success;
					}
				}
				else
				{
					// With both names empty, the user is asked for search criteria and nothing
					// else happens.
					if ( cntCtrl.Identity.LastName == "" && cntCtrl.Identity.FirstName == "" )
					{
						ServerApplication.Strings.LoadLocalString(out message, this, "SupplyContactCriteria");
						OpenMessageBox(message);
						return rslt;
					}
					EventDelegate searchContactDelegate = new EventDelegate(GotKeyForDataMiner);
					rslt = SearchContactPopup(searchContactDelegate);
				}
			}
			else
			{	
				// With no contact registered, the message goes to the undecorated ebLastName id.
				ServerApplication.Strings.LoadLocalString(out message, this, "SupplyContactCriteria");
				rslt = Page.AddCommand(new CmdSetValidationMsg("ebLastName", message));
			}
			return rslt;
		}
		
		public Result Rule_ReturntoFields()
		{
			Result rslt = Result.Success;
			// PageUrl is recomputed here, so the restored view reflects the current type and
			// enabled flag.
			SwapView(m_strCallersUCCID, PageUrl);
			return rslt;
		}

		/// <summary>
		/// Loads the picked contact through SearchClosed, then shows the keyed info panel as
		/// Rule_DetailPress does, but without the 30801 handling.
		/// </summary>
		public Result GotKeyForDataMiner(params object[] args)
		{
			Result rslt = Result.Success;
			IContact cntCtrl = (IContact)CompList.GetByID(_CTRLID_CONTACT);
			string message = "";
			rslt = SearchClosed(args);
			if (rslt.IsSuccess && cntCtrl.ContactKey > 1 )
			{
				SwapView(m_strCallersUCCID, PagePath + "/PanelContactKeyedInfo.ascx");
				string fullName = cntCtrl.Identity.LastName + ", " + cntCtrl.Identity.FirstName;
				string[] replaceParam = { fullName };
				ServerApplication.Strings.LoadLocalString(out message, this, "ContactString", replaceParam);
				CmdSetGroupTitle setGroupTitle	= new CmdSetGroupTitle(ControlDecorator + "gbInfoPanel554", message);
				Page.AddCommand(setGroupTitle);
				
				DataMinerTab dmt				= new DataMinerTab();
				rslt							= dmt.CreateDataMinerTab(ControlDecorator + "tpContactDM", "Contact", ParentDelegate.Moniker, Page, this);
			}
			return rslt;
		}

		#endregion NewToDataMiner
	}
}
