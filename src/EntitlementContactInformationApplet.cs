/*
 * Drives a modal page for editing one entitlement contact. SetDefaultValues creates the contact
 * component and registers it in CompList under the EntitlementContact ID. InitView loads that
 * component by key, or copies it from the caller's contact, and opens the page; InitialLoad and
 * most handlers fetch it from CompList again. The Verify and Expire sections each switch between a
 * single action link and a details view with a dated label plus Modify/Clear links, and child
 * applets hand chosen dates back through OnClose callbacks. Save validates the entitlement type,
 * updates or adds the contact, and closes the view passing the contact back.
 */
namespace Welririx.Resources
{
	#region Using Directives

	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Core.Messaging;
	using Welririx.Core.State;
	using Welririx.Core.Validation;
	using Welririx.Billing;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	#endregion Using Directives

	/// <summary>
	/// Applet for EntitlementContactInformation.aspx
	/// </summary>
	public class EntitlementContactInformationApplet : ChildVisualApplet
	{
		/// <summary>
		/// Contains the result code integer constants for the applet
		/// </summary>
		public struct ResultCodesApplet
		{
			#region Internal Result Codes

			/// <summary>
			/// Component reference is null
			/// </summary>
			public const long NULLComponent = 0;
			/// <summary>
			/// A control is not found
			/// </summary>
			public const long NOTFOUNDControl		= 1;
			/// <summary>
			/// State reference is null
			/// </summary>
			public const long NULLState				= 2;
			/// <summary>
			/// An error occurred while loading
			/// </summary>
			public const long FAILEDLoad			= 3;

			#endregion Internal Result Codes
		}

		#region Components Accessible From Anywhere
		// Identifier for EntitlementContact component
		private const string m_ENTITLEMENTCONTACT						= "EntitlementContact";

		// Moniker for creating EntitlementContact component
		private const string m_ENTITLEMENTCONTACTMoniker				= "Welririx.Billing.EntitlementContact";

		// Moniker for creating EntitlementType component
		private const string m_ENTITLEMENTTYPEMoniker					= "Welririx.Billing.EntitlementType";
		#endregion Components Accessible From Anywhere

		#region Accessible Page Controls
		/// <summary>
		/// Relative page address; PageUrl appends it to PagePath to build the URL that InitView
		/// opens.
		/// </summary>
		private const string m_ENTITLEMENTCONTACTINFORMATIONPage		= "/EntitlementContactInformation.aspx";

		#region Verification Label Controls
		/// <summary>
		/// Verify section IDs: the first is the single "verify" link shown by default, and the
		/// other three form the details view (dated label, Modify, Clear). Every ID is passed
		/// through GetDecoratedName before use.
		/// </summary>
		private const string m_VERIFYENTITLEMENTNUMBERLabel				= "lblVerifyEntitlementNumber";
		private const string m_ENTITLEMENTNUMBERVERIFIEDONLabel			= "lblEntitlementNumberVerifiedOn";
		private const string m_MODIFYENTITLEMENTNUMBERLabel				= "lblModifyEntitlementNumber";
		private const string m_CLEARENTITLEMENTNUMBERLabel				= "lblClearEntitlementNumber";
		#endregion Verification Label Controls

		#region Expiry Label Controls
		/// <summary>
		/// Expire section IDs, split the same way: lblExpire is the default link, and the other
		/// three make up the details view.
		/// </summary>
		private const string m_EXPIRELabel								= "lblExpire";
		private const string m_EXPIREDONLabel							= "lblExpiredOn";
		private const string m_MODIFYEXPIRELabel						= "lblModifyExpire";
		private const string m_CLEAREXPIRELabel							= "lblClearExpire";
		#endregion Expiry Label Controls

		/// <summary>
		/// Edit boxes that are disabled for users lacking access 34597. The type box's value is
		/// also what ValidateEntitlementContactInputs looks up on save.
		/// </summary>
		private const string m_ENTITLEMENTTYPEEditBox					= "ebEntitlementType";
		private const string m_ENTITLEMENTNUMBEREditBox					= "ebEntitlementNumber";
		private const string m_ENTITLEMENTEFFECTIVEDATEEditBox			= "ebEffectiveDate";
		#endregion Accessible Page Controls

		#region Child Applets
		/// <summary>
		/// The rebate history child applet is called without a close callback and receives only the
		/// identity key.
		/// </summary>
		private const string m_MANAGEREBATEHISTORYApplet				= "Welririx.Billing.ManageRebateHistoryApplet";

		/// <summary>
		/// These two child applets return their choice through OnCloseVerifyModifyEntitlementNumber
		/// and OnCloseExpire, with the chosen date always at index 0.
		/// </summary>
		private const string m_ACCOUNTCONTACTSVERIFYENTITLEMENTApplet	= "Welririx.Billing.AccountContactsVerifyEntitlementApplet";
		private const string m_ACCOUNTCONTACTSEXPIREREASONApplet		= "Welririx.Billing.AccountContactsExpireReasonApplet";
		#endregion Child Applets

		#region Page Size
		/// <summary>
		/// Width and height passed to OpenModalWindow in InitView.
		/// </summary>
		private const int m_PAGEWIDTH		= 675;
		private const int m_PAGEHEIGHT		= 367;
		#endregion Page Size

		#region Local Resources
		/// <summary>
		/// Keys into the applet's local string resources. VerifiedOn is formatted with one argument
		/// (the date); ExpiredOn is formatted with two (the date and the expire reason code).
		/// </summary>
		private const string m_PAGETITLE					= "PageTitle";
		private const string m_VERIFIEDON					= "VerifiedOn";
		private const string m_EXPIREDON					= "ExpiredOn";
		/// <summary>
		/// Message shown against the entitlement type edit box when the typed code finds no
		/// entitlement type.
		/// </summary>
		private const string m_INVALIDENTITLEMENTTYPE		= "INVALIDEntitlementType";
		#endregion Local Resources

		#region local constants

		// URL for loading the entitlement contact information page
	    protected override string PageUrl
        {
          get
          {
            // Builds the page address from PagePath followed by the relative page name.
            return PagePath + m_ENTITLEMENTCONTACTINFORMATIONPage;
          }
        }

        #endregion local constants

		#region Default Values
		/// <summary>
		/// Sets the Billing EntitlementContact default values. 
		/// </summary>
		/// <remarks>
		/// This method sets the EntitlementContact defaults.
		/// </remarks>
		/// <returns>A result object.</returns>
		protected override Result SetDefaultValues()
		{
			Result l_result = Result.Success;

			// The base defaults run first, and the contact component is created only if they
			// succeed, so a base failure leaves CompList without the EntitlementContact entry.
			l_result += base.SetDefaultValues();

			if(l_result.IsSuccess)
			{
				// Creates a fresh contact for the current user; the as-cast yields null if the
				// moniker does not produce an IEntitlementContact, which is reported below as
				// NULLComponent.
				IEntitlementContact l_objEntitlementContact = NewComponent(m_ENTITLEMENTCONTACTMoniker, CurrentUser) as IEntitlementContact;				
				if(l_objEntitlementContact != null)
				{
					// Registers the component under the shared ID; every later method finds it
					// with CompList.GetByID(m_ENTITLEMENTCONTACT).
					CompList.Add(l_objEntitlementContact, m_ENTITLEMENTCONTACT);																
				}
				else
				{
					l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Internal, "NULL EntitlementContact component in SetDefaultValues().");
				}
			}			
			
			return l_result;
		}

		#endregion Default Values

		#region CleanUp

		/// <summary>
		/// Method used to clean up.
		/// </summary>
		protected override void CleanUpStateSettings() 
		{
			// Call BASE method FIRST !!!
			base.CleanUpStateSettings();
		}

		#endregion CleanUp

		#region View Methods
		/// <summary>
		/// Initializes the Contact.  Called from the child applet, which contains view.
		/// </summary>
		/// <returns>A result object.</returns>
		public Result InitView(IEntitlementContact p_objEntitlementContact)
		{
			Result l_result = Result.Success;

			// Relies on SetDefaultValues having registered the component; without it, InitView
			// returns NULLComponent and no window is opened.
			IEntitlementContact l_objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;			
			if(l_objEntitlementContact != null)
			{
				// Adds the component back under the same ID before it is loaded or copied into.
				CompList.Add(l_objEntitlementContact, m_ENTITLEMENTCONTACT);

				// A key above 1 is treated as a stored contact and reloaded from the data layer; a
				// key of 1 or less means the caller's unsaved values are copied instead.
				if(p_objEntitlementContact.EntitlementContactKey > 1)
				{
					l_objEntitlementContact.EntitlementContactKey = p_objEntitlementContact.EntitlementContactKey;
					l_result += l_objEntitlementContact.LoadByKey();				
				}
				else
				{
					// Copies the caller's contact into the registered component, so the page edits
					// that component and the caller's object is not changed.
					l_result += l_objEntitlementContact.CopyFrom(p_objEntitlementContact);
				}
			}
			else
			{
				l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Internal, "NULL EntitlementContact component in InitView().");
			}

			if(l_result.IsSuccess)
			{
				// The modal window opens only if the component was found and the load or copy
				// succeeded; the title comes from the PageTitle local string.
				l_result += OpenModalWindow(PageUrl, m_PAGEWIDTH, m_PAGEHEIGHT, ServerApplication.Strings.LoadLocalString(m_PAGETITLE, this));
			}

			return l_result;
		}

		#endregion View Methods

		#region VisualApplet Methods

		/// <summary> 
		/// Performs initial loading of components and configures the 
		/// applet and view components.
		/// </summary> 
		/// <returns>A result object indicating success or failure.</returns>
		protected override Result InitialLoad()
		{
			Result l_result = Result.Success;

			// The base load runs first, and nothing is rendered if it fails.
			l_result += base.InitialLoad();			

			if(l_result.IsSuccess)
			{
				IEntitlementContact l_objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;				
				if(l_objEntitlementContact != null)
				{
					// Renders saved state when the contact has an identity key above 1 or either
					// date differs from the null default. Otherwise both sections start in their
					// default state with only the action links showing.
					if(l_objEntitlementContact.Identity.IdentityKey > 1 || l_objEntitlementContact.VerifiedDate != NullDefault.DateTimeDefault ||
						l_objEntitlementContact.ExpireDate != NullDefault.DateTimeDefault)
					{
						l_result += RenderEntitlementControls(l_objEntitlementContact);					
					}
					else
					{
						// Flags (true, false) show the default link and hide the details labels;
						// the empty text is ignored because details are off.
						l_result += ManageVerifyControlsVisibility(true, false, NullDefault.StringDefault, l_objEntitlementContact);																		
						l_result += ManageExpireControlsVisibility(true, false, NullDefault.StringDefault);						
					}					
				}
				else
				{
					l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Internal, "NULL EntitlementContact component in InitialLoad().");
				}
			}
			return l_result;
		}
		#endregion VisualApplet Methods


		#region Event Handlers

		/// <summary>
		/// Event handler for Clear link on "Entitlement Number" section.
		/// </summary>
		/// <returns></returns>
		public Result OnClickClearEntitlementNumber()
		{
			Result l_result = Result.Success;

			// Clearing affects only the in-memory contact; nothing is stored until Save runs
			// Update or Add.
			IEntitlementContact l_objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
			if(l_objEntitlementContact != null)
			{
				// Resetting to the null default date is what InitialLoad and
				// RenderEntitlementControls read as "not verified".
				l_objEntitlementContact.VerifiedDate = NullDefault.DateTimeDefault;

				// Returns the Verify section to its default link. This also re-applies the
				// rebate-link and access rules inside ManageVerifyControlsVisibility.
				l_result += ManageVerifyControlsVisibility(true, false, NullDefault.StringDefault, l_objEntitlementContact);
			}
			else
			{
				l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Internal, "NULL EntitlementContact component in OnClickClearEntitlementNumber().");
			}

			return l_result;
		}

		/// <summary>
		/// Event handler for Clear link on "Expire" section.
		/// </summary>
		/// <returns></returns>
		public Result OnClickClearExpire()
		{
			Result l_result = Result.Success;

			IEntitlementContact l_objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
			if(l_objEntitlementContact != null)
			{
				// Both the date and the reason code are reset, because RenderEntitlementControls
				// formats the expired text from the two together.
				l_objEntitlementContact.ExpireDate = NullDefault.DateTimeDefault;
				l_objEntitlementContact.EntitlementExpireReason.Code = NullDefault.StringDefault;

				l_result += ManageExpireControlsVisibility(true, false, NullDefault.StringDefault);
			}
			else
			{
				l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Internal, "NULL EntitlementContact component in OnClickClearExpire().");
			}

			return l_result;
		}


		/// <summary>
		/// The Event Handler for the Entitlement Type popUp button.
		/// </summary>
		/// <returns>A result object.</returns>
		public Result OnClickEntitlementTypePopup()
		{
			Result l_result = Result.Success;
			
			// The grid selection from the search window comes back through
			// OnCloseEntitlementTypePopup as the first callback argument.
			l_result += OpenGenericSearchWindow(new EventDelegate(OnCloseEntitlementTypePopup), true, true);
			
			return l_result;
		}


		/// <summary>
		/// The Event Handler for the Expire link, under Expire section.
		/// </summary>
		/// <returns>A result object.</returns>
		public Result OnClickExpire()
		{
			Result l_result = Result.Success;
			
			IEntitlementContact l_objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
			if(l_objEntitlementContact != null)
			{				
				// Passes key, current expire date and reason code in that order; OnCloseExpire
				// reads the returned date at index 0 and the reason code at index 1.
				l_result += CallChildApplet(m_ACCOUNTCONTACTSEXPIREREASONApplet, new EventDelegate(OnCloseExpire), new object[]{l_objEntitlementContact.EntitlementContactKey, l_objEntitlementContact.ExpireDate, l_objEntitlementContact.EntitlementExpireReason.Code});
			}
			else
			{
				l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Internal, "NULL EntitlementContact component in OnClickEntitlementTypePopup().");
			}
			
			return l_result;
		}


		/// <summary>
		/// The Event Handler for the ShowRebateHistory link.
		/// </summary>
		/// <returns>A result object.</returns>
		public Result OnClickShowRebateHistory()
		{
			Result l_result = Result.Success;

			IEntitlementContact l_objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
			if(l_objEntitlementContact != null)
			{
				// The identity key, not the contact key, is what the rebate history applet
				// receives.
				l_result += CallChildApplet(m_MANAGEREBATEHISTORYApplet, null, new object[]{l_objEntitlementContact.Identity.IdentityKey});				
			}
			else
			{
				l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Internal, "NULL EntitlementContact component in OnClickShowRebateHistory().");
			}
			
			return l_result;
		}

		/// <summary>
		/// The Event Handler for the Verify/Modify Entitlement Number link.
		/// </summary>
		/// <returns>A result object.</returns>
		public Result OnClickVerifyModifyEntitlementNumber()
		{
			Result l_result = Result.Success;
			
			IEntitlementContact l_objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
			if(l_objEntitlementContact != null)
			{				
				// Passes the contact key and the current verified date;
				// OnCloseVerifyModifyEntitlementNumber reads the chosen date back at index 0.
				l_result += CallChildApplet(m_ACCOUNTCONTACTSVERIFYENTITLEMENTApplet, new EventDelegate(OnCloseVerifyModifyEntitlementNumber), new object[]{l_objEntitlementContact.EntitlementContactKey, l_objEntitlementContact.VerifiedDate});
			}
			else
			{
				l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Internal, "NULL EntitlementContact component in OnClickVerifyModifyEntitlementNumber().");
			}
			return l_result;
		}

		/// <summary>
		/// Callback method for close of the choose entitlement type popup.
		/// </summary>
		/// <param name="p_objValues"></param>
		/// <returns></returns>
		public Result OnCloseEntitlementTypePopup(params object[] p_objValues)
		{
			Result l_result = Result.Success;

			// An empty or missing argument list is treated as a cancelled popup, and the contact
			// stays unchanged.
			if(p_objValues != null && p_objValues.Length > 0)
			{
				GridState l_objGState = p_objValues[0] as GridState;

				IEntitlementContact l_objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as  IEntitlementContact;
				if(l_objEntitlementContact != null)
				{
					// Takes the first selected row: cell 0 is cast to the type key and cell 1 to
					// the type code. OnSaveClick later re-validates the code typed in the edit
					// box, which overwrites both values.
					l_objEntitlementContact.EntitlementType.EntitlementTypeKey =  Converter.CastToInt(l_objGState.SelectedRows[0].Cells[0].Value);
					l_objEntitlementContact.EntitlementType.Code =  Converter.CastToString(l_objGState.SelectedRows[0].Cells[1].Value);
				}
				else
				{
					l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Internal, "NULL EntitlementContact component in OnCloseEntitlementTypePopup().");
				}
			}
			return l_result;
		}

		/// <summary>
		/// Callback method for close of the choose expire reason popup.
		/// </summary>
		/// <param name="p_objValues"></param>
		/// <returns></returns>
		public Result OnCloseExpire(params object[] p_objValues)
		{
			Result l_result = Result.Success;

			// An empty argument list means the child closed without a choice, so the contact and
			// the labels stay unchanged.
			if(p_objValues.Length > 0)
			{
				IEntitlementContact l_objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
				if(l_objEntitlementContact != null)
				{					
					// Index 0 is unboxed directly to DateTime and index 1 is read as the reason
					// code. Both go onto the contact first and then into the ExpiredOn text.
					l_objEntitlementContact.ExpireDate = (DateTime)p_objValues[0];
					l_objEntitlementContact.EntitlementExpireReason.Code = Converter.CastToString(p_objValues[1]);

					string l_sExpiredOnText = NullDefault.StringDefault;					
					// For example, a chosen date and reason "X" produce the ExpiredOn resource
					// formatted with the short date and "X". The labels switch to details only if
					// this load succeeds.
					l_result += LoadLocalString(ref l_sExpiredOnText, m_EXPIREDON, new string[]{((DateTime)p_objValues[0]).ToShortDateString(),
																							   Converter.CastToString(p_objValues[1])});								

					if(l_result.IsSuccess)
					{
						l_result += ManageExpireControlsVisibility(false, true, l_sExpiredOnText);
					}
				}
				else
				{
					l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Internal, "NULL EntitlementContact component in OnCloseExpire().");
				}
			}
			return l_result;
		}


		/// <summary>
		/// Callback method for close of the verification of entitlement number.
		/// </summary>
		/// <param name="p_objValues"></param>
		/// <returns></returns>
		public Result OnCloseVerifyModifyEntitlementNumber(params object[] p_objValues)
		{
			Result l_result = Result.Success;

			// As in OnCloseExpire, an empty argument list leaves the verified date untouched.
			if(p_objValues.Length > 0)
			{
				IEntitlementContact l_objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
				if(l_objEntitlementContact != null)
				{					
					// The returned date is stored before the label text is built, so the contact
					// keeps it even if loading the VerifiedOn string fails.
					l_objEntitlementContact.VerifiedDate = (DateTime)p_objValues[0];

					string l_sVerifyText = NullDefault.StringDefault;
					// The VerifiedOn resource is formatted with the short date string; it is shown
					// only when this load succeeds.
					l_result += LoadLocalString(ref l_sVerifyText, m_VERIFIEDON, new string[]{((DateTime)p_objValues[0]).ToShortDateString()});			

					if(l_result.IsSuccess)
					{
						// (false, true) hides the Verify link and shows the dated label with
						// Modify and Clear, subject to the access check.
						l_result += ManageVerifyControlsVisibility(false, true, l_sVerifyText, l_objEntitlementContact);					
					}
				}
				else
				{
					l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Internal, "NULL EntitlementContact component in OnCloseVerifyModifyEntitlementNumber().");
				}
			}
			return l_result;
		}
		

		/// <summary>
		/// Event handler for the Save button.
		/// </summary>
		/// <returns>A result object.</returns>
		public Result OnSaveClick()
		{	
			Result l_result = Result.Success;
			bool l_bIsValid = NullDefault.BoolDefault;

			// Page control validation must pass before the contact is even fetched; on failure the
			// handler returns Success without saving or closing.
			if(ValidatePageControls())
			{	
				IEntitlementContact l_objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
				if(l_objEntitlementContact != null)
				{
                    // Re-reads the entitlement type from the edit box and, when it is valid,
                    // copies its key and code onto the contact.
                    l_result += ValidateEntitlementContactInputs(l_objEntitlementContact, out l_bIsValid);
					if(l_bIsValid)
					{
						// An existing contact (key above 1) is updated. A new one is added only
						// when it has an identity key above 1; when both keys are 1 or less,
						// nothing is written.
						if(l_objEntitlementContact.EntitlementContactKey > 1)
						{
							l_result += l_objEntitlementContact.Update();
						}
						else if(l_objEntitlementContact.Identity.IdentityKey > 1)
						{
							l_result += l_objEntitlementContact.Add();
						}

						// The view closes whenever every step so far succeeded, including the case
						// where neither Update nor Add ran.
						if(l_result.IsSuccess)
						{
							// The saved contact is handed back to the opener as the modal result.
							l_result += CloseModalView(new object[]{l_objEntitlementContact});
						}	
					}
				}
				else
				{
					l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Internal, "NULL EntitlementContact component in OnSaveClick().");
				}
			}
			return l_result;
		}

		#endregion Event Handlers
		
		#region Private and Protected Methods

		/// <summary>
		/// Writes a message box message to the client
		/// </summary>
		/// <param name="p_strMsgID">The message id</param>
		/// <param name="p_strControlID">The control to anchor the error to, or an empty string if a general message. Element's name must match control's ID</param>
		/// <returns>A Result Object</returns>
		private Result DisplayMessage(string p_strMsgID, string p_strControlID)
		{
			Result l_result = Result.Success;
			// Starts with the message ID as the text, so the ref load has a fallback value to
			// overwrite.
			string l_strMsg = p_strMsgID;
			
			l_result += ServerApplication.Strings.LoadLocalString(ref l_strMsg, this, p_strMsgID);

			if (l_result.IsSuccess)
			{
				// An empty control ID opens an error message box; any other value attaches the
				// message as a validation message on that control.
				if (p_strControlID.Equals(NullDefault.StringDefault))
				{
					l_result += OpenMessageBox(l_strMsg, CmdShowMessageBox.MessageBoxType.Error);
				}
				else
				{
					l_result += Page.AddCommand(new CmdSetValidationMsg(p_strControlID, l_strMsg));
				}

				// Adds a FAILEDLoad entry on top of any display failure, so callers see both
				// results.
				if (!l_result.IsSuccess)
				{
					l_result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Internal, "Display Message failed in DisplayMessage.");
				}
			}
			else
			{
				l_result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Internal, "Unable to read resource file in DisplayMessage.");
			}
			
			return l_result;
		}

		/// <summary>
		/// This method manages the so called 'Expire Controls' under Expire section.
		/// </summary>
		/// <param name="p_bDefaultControl">Flag whether the controls are to be displayed or not.</param>
		/// <param name="p_bControlDetails">Flag whether the details are to displayed or not.</param>
		/// <param name="p_sLabelText">The text to displayed in the controls.</param>
		/// <returns>A result object.</returns>
		private Result ManageExpireControlsVisibility(bool p_bDefaultControl, bool p_bControlDetails, string p_sLabelText)
		{			
			Result l_result = Result.Success;
					
			// Each visibility change is queued as a page command rather than applied directly; the
			// four Add results are combined into one.
			l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXPIRELabel), 
				"Visible", p_bDefaultControl));

			l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXPIREDONLabel), 
				"Visible", p_bControlDetails));

			l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_MODIFYEXPIRELabel), 
				"Visible", p_bControlDetails));

			l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_CLEAREXPIRELabel), 
				"Visible", p_bControlDetails));

			// The details label receives its text only when details are shown and every visibility
			// command queued successfully.
			if(l_result.IsSuccess)
			{
				if(p_bControlDetails)
				{
					l_result += Page.AddCommand(new CmdSetControlValue(GetDecoratedName(m_EXPIREDONLabel), p_sLabelText));
				}
			}

			// Users without access 34597 lose the Expire, Modify and Clear links whatever the
			// flags say, while the dated label keeps the visibility set above.
			if(l_result.IsSuccess && !CurrentUser.HasAccess(34597))
			{		
				l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXPIRELabel), 
					"Visible", false));

				l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_MODIFYEXPIRELabel), 
					"Visible", false));

				l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_CLEAREXPIRELabel), 
					"Visible", false));
			}			

			return l_result;
		}

		/// <summary>
		/// This method manages the so called 'Verify Controls' under Entitlement Number section.
		/// </summary>
		/// <param name="p_bDefaultControl">Flag whether the controls are to be displayed or not.</param>
		/// <param name="p_bControlDetails">Flag whether the details are to displayed or not.</param>
		/// <param name="p_sLabelText">The text to displayed in the controls.</param>
		/// <returns>A result object.</returns>
		private Result ManageVerifyControlsVisibility(bool p_bDefaultControl, bool p_bControlDetails, string p_sLabelText, IEntitlementContact p_objEntitlementContact)
		{			
			Result l_result = Result.Success;			

			// Same pattern as the Expire section: p_bDefaultControl drives the Verify link, and
			// p_bControlDetails drives the dated label and the Modify/Clear links.
			l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_VERIFYENTITLEMENTNUMBERLabel), 
				"Visible", p_bDefaultControl));

			l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_ENTITLEMENTNUMBERVERIFIEDONLabel), 
				"Visible", p_bControlDetails));

			l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_MODIFYENTITLEMENTNUMBERLabel), 
				"Visible", p_bControlDetails));

			l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_CLEARENTITLEMENTNUMBERLabel), 
				"Visible", p_bControlDetails));
				
			if(l_result.IsSuccess)
			{
				if(p_bControlDetails)
				{
					l_result += Page.AddCommand(new CmdSetControlValue(GetDecoratedName(m_ENTITLEMENTNUMBERVERIFIEDONLabel), p_sLabelText));
				}
			}

			// The rebate history link is hidden for a contact whose key is 1 or less, so history
			// is offered only for saved contacts. It is never explicitly shown here.
			if(p_objEntitlementContact.EntitlementContactKey <=1 )
			{
				l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("lblShowRebateHistory"), 
					"Visible", false));
			}

			// Without access 34597, the three edit boxes are disabled and the Verify, Modify and
			// Clear links are hidden; the dated label is left as set above.
			if(l_result.IsSuccess && !CurrentUser.HasAccess(34597))
			{				
				l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_ENTITLEMENTNUMBEREditBox), 
					"enabled", false));

				l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_ENTITLEMENTTYPEEditBox), 
					"enabled", false));

				l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_ENTITLEMENTEFFECTIVEDATEEditBox), 
					"enabled", false));

				l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_VERIFYENTITLEMENTNUMBERLabel), 
					"Visible", false));

				l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_MODIFYENTITLEMENTNUMBERLabel), 
					"Visible", false));

				l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_CLEARENTITLEMENTNUMBERLabel), 
					"Visible", false));
			}			

			return l_result;
		}

		/// <summary>
		/// This method renders the controls for an existing Entitlement contact.
		/// </summary>
		/// <param name="p_objEntitlementContact"></param>
		/// <returns></returns>
		private Result RenderEntitlementControls(IEntitlementContact p_objEntitlementContact)
		{
			Result l_result = Result.Success;

			// A verified date other than the null default selects the details view, with text
			// built from the VerifiedOn resource.
			if(p_objEntitlementContact.VerifiedDate != NullDefault.DateTimeDefault)
			{
				string l_sVerifyText = NullDefault.StringDefault;
				l_result += LoadLocalString(ref l_sVerifyText, m_VERIFIEDON, new string[]{p_objEntitlementContact.VerifiedDate.ToShortDateString()});

				l_result += RenderPageControls(true, "Verify", l_sVerifyText, p_objEntitlementContact);
			}
			else
			{
				l_result += RenderPageControls(false, "Verify", NullDefault.StringDefault, p_objEntitlementContact);
			}

			// The Expire section is rendered only if the Verify section succeeded.
			if(l_result.IsSuccess)
			{
				if(p_objEntitlementContact.ExpireDate != NullDefault.DateTimeDefault)
				{
					string l_sExpireText = NullDefault.StringDefault;
					l_result += LoadLocalString(ref l_sExpireText, m_EXPIREDON, new string[]{p_objEntitlementContact.ExpireDate.ToShortDateString(),
																								   p_objEntitlementContact.EntitlementExpireReason.Code});					
					
					l_result += RenderPageControls(true, "Expire", l_sExpireText, p_objEntitlementContact);
				}
				else
				{
					l_result += RenderPageControls(false, "Expire", NullDefault.StringDefault, p_objEntitlementContact);
				}
			}

			return l_result;
		}

		/// <summary>
		/// This method renders controls under Verify and Expire sections.
		/// </summary>
		/// <param name="p_bShowLabelDetails"></param>
		/// <param name="p_sDisplayType"></param>
		/// <param name="p_sLabelText"></param>
		/// <param name="p_objEntitlementContact"></param>
		/// <returns></returns>
		private Result RenderPageControls(bool p_bShowLabelDetails, string p_sDisplayType, string p_sLabelText, IEntitlementContact p_objEntitlementContact)
		{			
			Result l_result = Result.Success;

			// With details off, only "Verify" and "Expire" are recognised; any other display type
			// queues nothing.
			if(!p_bShowLabelDetails)
			{
				if(p_sDisplayType == "Verify")
				{
					l_result += ManageVerifyControlsVisibility(true, false, NullDefault.StringDefault, p_objEntitlementContact);
				}
				else if(p_sDisplayType == "Expire")
				{
					l_result += ManageExpireControlsVisibility(true, false, NullDefault.StringDefault);
				}				
			}
			else
			{
				// With details on, "Verify" goes to the Verify section, and any other string is
				// treated as the Expire section.
				if(p_sDisplayType == "Verify")
				{
					l_result += ManageVerifyControlsVisibility(false, true, p_sLabelText, p_objEntitlementContact);							
				}
				else
				{
					l_result += ManageExpireControlsVisibility(false, true, p_sLabelText);				
				}
			}

			return l_result;
		}
	
		/// <summary>
		/// This method validates the Entitlement Type of the Entitlement Contact.
		/// </summary>
		/// <returns></returns>
		private Result ValidateEntitlementContactInputs(IEntitlementContact p_objEntitlementContact, out bool p_bIsValid)
		{
			Result l_result = Result.Success;
			// The out flag starts at the null default and is set true only after a matching
			// entitlement type is found.
			p_bIsValid = NullDefault.BoolDefault;		

			IEntitlementType l_objEntitlementType = NewComponent(m_ENTITLEMENTTYPEMoniker, CurrentUser) as IEntitlementType;
			if(l_objEntitlementType != null)
			{
				// Looks up the type by the code currently in the edit box, not by the type chosen
				// earlier in the popup.
				l_objEntitlementType.Code = Converter.CastToString(GetControlValueContaining(m_ENTITLEMENTTYPEEditBox));

				l_result += l_objEntitlementType.GetEntitlementType();
				// A lookup that succeeds but returns no data is still invalid. Only an actual
				// match copies the key and code onto the contact.
				if(l_result.IsSuccess && !l_result.IsNoDataFound)
				{
					p_bIsValid = true;
					p_objEntitlementContact.EntitlementType.EntitlementTypeKey = l_objEntitlementType.EntitlementTypeKey;
					p_objEntitlementContact.EntitlementType.Code = l_objEntitlementType.Code;					
				}
				else
				{
					// Shows the INVALIDEntitlementType message attached to the type edit box, so
					// the user is told which field to correct.
					p_bIsValid = false;
					l_result += DisplayMessage(m_INVALIDENTITLEMENTTYPE, GetDecoratedName(m_ENTITLEMENTTYPEEditBox));
				}
			}
			else
			{
				l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Internal, "NULL EntitlementType component in ValidateEntitlementContactInputs");
			}
			
			return l_result;
		}


		#endregion Private and Protected Methods
	}
}
