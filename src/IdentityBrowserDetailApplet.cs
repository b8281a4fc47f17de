using Welririx.Billing;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System;
using System.Data;
using System.Web.UI;

namespace Welririx.Resources
{
	/// <summary>
	/// Provides the Class structure for the IdentityBrowserDetailApplet
	/// </summary>
	public class IdentityBrowserDetailApplet : BrowserDetailApplet
	{
		#region Member Variables
				private const string    m_ENTITLEMENTMoniker            = "Welririx.Billing.EntitlementContact";
				private const string    m_ENTITLEMENTSMoniker           = "Welririx.Billing.EntitlementContactCollection";
				private const string    M_ENTITLEMENTCONTACT            = "EntitlementContact";

		// The caller's view ID (UCCID), saved in InitViewEx; the rules swap back to it
		private string                  m_strCallersUCCID      = "";
		#endregion

		#region Member Functions
				/// <summary>
				/// Performs operations necessary to Load the Entitlement page 
				/// </summary>
				/// <returns>A Result object indicating the success/failure of the call</returns>
				protected override Result InitialLoad()
				{
						// InitialLoad's result is overwritten by the data-mining count below, so
						// any failure from the duplicates grid refresh is never reported; only the
						// count result and the base load result are combined.
						Result res = Result.Success;
						RefreshDuplicatesGrid();
						
						int count   = 0;
						DataMinerTab tab = new DataMinerTab();

						// The count comes back through the ref argument; it stays 0 when nothing
						// is found, and that hides the info button.
						res     = tab.CountDataMinerTab("Identity", ParentDelegate.Moniker, this, ref count);
						
						if(count == 0)
						{
								Button infobutton = (Button)FindControl(this.ControlDecorator + "infoButton");
								if(infobutton != null)
								{
										infobutton.Visible = false;
								}
						}
						//assign the contactidentity id to the datamining tab
						TabPane tp = (TabPane)FindControl(this.ControlDecorator + "tpContactDM");
						if (tp != null)
						{
								// The tab is keyed by this applet's PrimaryKey, which InitViewEx
								// sets to 1 when the identity did not load.
								tp.ReferenceValue = PrimaryKey;
						}
						// The base load runs last, after the grid, button and tab are prepared,
						// and its result is added to the count result.
						res += base.InitialLoad();
						return res;
				}
				
				/// <summary>
				/// Builds the alias/duplicate grid by hand from the identity component, one row per
				/// explicit duplicate, plus one row for the primary if there is one.
				/// </summary>
				private Result RefreshDuplicatesGrid()
				{
						Result res = Result.Success;
						// The grid is looked up by its bare ID, without ControlDecorator, so a
						// layout without "_gridDuplicates" skips the whole refresh without raising
						// an error.
						Grid grid = FindControl("_gridDuplicates") as Grid;
						if(grid != null)
						{
								GridState gridState = grid.State;
								
								IContactIdentity contactIdentity = (IContactIdentity)CompList.GetByID("Identity");

								string aliasString = LoadLocalString("AliasGridText");
								string duplicateString = LoadLocalString("DuplicateGridText");
								string isPrimaryTrueString = LoadLocalString("IsPrimaryTrueGridText");
								string isPrimaryFalseString = LoadLocalString("IsPrimaryFalseGridText");
								
								DataTable dt = new DataTable();
								// The column order must match the object arrays built below,
								// because rows are added by position, not by name.
								dt.Columns.Add("_gcKey");
								dt.Columns.Add("gcIdentityKey");
								dt.Columns.Add("gcLastName");
								dt.Columns.Add("gcFirstName");
								dt.Columns.Add("gcMiddleInitial");
								dt.Columns.Add("gcRelationship");
								dt.Columns.Add("gcIsPrimary");

								//Add the Alias/Duplicate rows to the datasource
								foreach (IIdentityDuplicate identityDuplicate in contactIdentity.ExplicitDuplicates)
								{
										// Each duplicate row shows the duplicate's contact and is
										// always marked as not primary.
										object[] objArray = new object[] { 
												identityDuplicate.IdentityDuplicateKey, 
												identityDuplicate.DuplicateContact.IdentityKey, 
												identityDuplicate.DuplicateContact.LastName,
												identityDuplicate.DuplicateContact.FirstName,
												identityDuplicate.DuplicateContact.MiddleName, 
												identityDuplicate.IsAlias ? aliasString : duplicateString,
												isPrimaryFalseString
										};
										dt.Rows.Add(objArray);
								}
								{
										//Add the Primary if necessary
										IIdentityDuplicate identityDuplicate = contactIdentity.SingleExplicitPrimaryDuplicate;
										{
												// A null-record placeholder counts the same as no
												// primary, so the grid then lists only the
												// duplicates.
												if(identityDuplicate != null && !identityDuplicate.IsNullRec)
												{
														// This row shows the primary's contact rather than
														// the duplicate's, and it is the only row marked as
														// primary.
														object[] objArray = new object[] { 
																identityDuplicate.IdentityDuplicateKey, 
																identityDuplicate.PrimaryContact.IdentityKey, 
																identityDuplicate.PrimaryContact.LastName,
																identityDuplicate.PrimaryContact.FirstName,
																identityDuplicate.PrimaryContact.MiddleName, 
																identityDuplicate.IsAlias ? aliasString : duplicateString,
																isPrimaryTrueString
														};
														// The primary row is added after the duplicates, so
														// it appears last in the table.
														dt.Rows.Add(objArray);
												}

												//Fill the datasource
												gridState.AddData(dt, false);
										}
								}
						}
						return res;
				}
				protected override string PageUrl
				{
						// Page layout that Rule_ReturntoFields swaps back to.
						get { return PagePath + "/IdentityBrowserDetailPanel.ascx"; }
				}
				
				#region State Settings

				/// <summary>
				/// Instantiates new components for this applet, and adds it to this applet's CompList
				/// </summary>
				/// <returns>A Result object indicating the success/failure of the call</returns>
				protected override Result SetDefaultValues()
				{
						Result res = base.SetDefaultValues();

						// Both components must be registered under these IDs, because the other
						// methods fetch them by "Identity" and M_ENTITLEMENTCONTACT.
						CompList.Add(NewComponent("Welririx.Resources.ContactIdentity"), "Identity");

						IEntitlementContact entitlementContact = this.NewComponent(m_ENTITLEMENTMoniker, this.CurrentUser) as IEntitlementContact;
						if (entitlementContact != null)
						{
								CompList.Add(entitlementContact, M_ENTITLEMENTCONTACT);
						}
						else
						{
								// If the entitlement component cannot be created, that is reported
								// as fatal, but the identity component stays registered.
								res += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Fatal, "EntitlementContact component is Null in SetDefaultValues().");
						}
						return res;
				}

				/// <summary>
				/// Retrieve necessary state settings from cache
				/// </summary>
				/// <returns>A Result object indicating the success/failure of the call</returns>
				protected override Result RetrieveStateSettings()
				{
						//Call base RetrieveStateSettings
						Result res = base.RetrieveStateSettings();

						// retrieve the Caller's UCCID value
						m_strCallersUCCID  = (string) GetStateValue("m_strCallersUCCID");
						
						return res;
				}

				/// <summary>
				/// Save any necessary state settings into cache
				/// </summary>
				/// <param name="final">Indicates whether the state values should 
				/// be saved in a temporary cache or a final cache</param>
				protected override void SaveStateSettings(bool final)
				{
						// we need to save the ID key
						this.SaveStateValue("m_strCallersUCCID", m_strCallersUCCID);

						//call base SaveStateSettings
						base.SaveStateSettings(final);
				}

				/// <summary>
				/// Cleanup any state settings from cache
				/// </summary>
				protected override void CleanUpStateSettings()
				{       
						// Uses the same key string as the save and retrieve steps; a rename must
						// change all three.
						this.ClearStateValue("m_strCallersUCCID");

						//call base CleanUpStateSettings
						base.CleanUpStateSettings();
				}

				#endregion State Settings

				#region InitViewEx

				/// <summary>
				/// Used for receiving initial contact information
				/// </summary>
				/// <param name="key">Object identifies the caller - Variable values are expected for each caller</param>
				/// <param name="id">UCCID of the caller AppletModel</param>
				/// <returns></returns>
				public override Result InitViewEx(object key, string id)
				{
						// The key may arrive as a string or as an int, depending on the caller. A
						// string that is not a number makes int.Parse throw rather than return a
						// failure result.
						Result result = Result.Success;
						if (key != null)
						{
								// can be int PrimaryKey if called from where we don't specify (like parcel browser)
						// can be string PrimaryKey if called from EntitlementContactView from owners control on the parcel screen
								int iPrimaryKey = 0;
								if (key is string)
								{
										iPrimaryKey = int.Parse((string)key);
								}
								else if (key is int)
								{
										iPrimaryKey = (int)key;
								}
								else
								{
										// Any other key type shows a localized message and stops
										// before the identity is loaded.
										string strMessage = "";
										Strings.LoadLocalString(ref strMessage, this, "CheckKeysType");
										OpenMessageBox(strMessage);
										result = Result.NoDataFound;
										return result;
								}

								//Get the Contact Identity object
								IContactIdentity contactIdentity = CompList.GetByID("Identity") as IContactIdentity;

								//If we haven't encountered a fatal error
								result = contactIdentity.Clear();
								// The load is attempted only when clearing the identity component
								// succeeded.
								if (result.IsSuccess)
								{
										//Set the primary key to the contact identity object based on the list primary key
										contactIdentity.IdentityKey = iPrimaryKey;
										result = contactIdentity.Load();
								}

								//Set the BrowserApplet primary key based on what happened on load
								if (result.IsSuccess && result.Code != (long)WarningNumber.NoDataFound) 
								{
										// A load that succeeds but returns NoDataFound is treated
										// like a failure, and the primary key falls back to 1.
										this.PrimaryKey = iPrimaryKey;
								}
								else 
								{
										this.PrimaryKey = (int)ApplicationConstants.ResetForeignKey;
								}

								//Next, call your parent InitViewEx method
								result = base.InitViewEx(key, id);

								//After the parent InitView, auto-refresh the tabs so they show updated data values for the component loaded
								if (result.IsSuccess)
								{
										// Hook in Contact Security Patch to prevent access to Entitlement Contact information
										if(CurrentUser.HasAccess(34595))
										{
												// The entitlement record is fetched only for users
												// who hold this access right; other users get the
												// entitlement group box hidden instead.
												result += this.GetEntitlementRecord(contactIdentity.IdentityKey);
										}
										else
										{
												// This group box must exist.  Web developer has responsibility to have this GroupBox with entitlement information 
												object objFoundCtl = FindControl("gbEntitlement");
												if (objFoundCtl != null)
												{
														// All entitlement controls are hidden first, and the
														// box itself is hidden only if that step succeeded.
														GroupBox gbEntitlement = (GroupBox)objFoundCtl;
					
														// Make invisible
														result += DetermineVisibilityOfEntitlementContactControls(null, gbEntitlement, false);
						
														// Set visibility on group box
														if (result.IsSuccess)
														{
																gbEntitlement.Visible = false;
														}
												}
												else
												{
														// A layout without "gbEntitlement" makes the view
														// fatal for users who lack the access right.
														result = result + new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Fatal, "NOT FOUND Entitlement group box in InitViewEx().");
												}
										}
								}

								//Save off the callers UCCID - to be used later if the Applet needs to call ReturnToCaller
								m_strCallersUCCID = id;
						}

						return result;
				}
				#endregion InitViewEx
		
				#region EVENT HANDLERS

				/// <summary>
				/// No validation is done here; this always succeeds.
				/// </summary>
				public override Result OnValidate()
				{
						Result res = Result.Success;

						return res;
				}
		 
				/// <returns>A Result object indicating the success/failure of the call</returns>
				public Result OpenInfoViewer()
				{
						Result res = Result.Success;
			 
						// Assumes the identity component's PrimaryKey is boxed as an int; the cast
						// throws otherwise.
						int identityKey = (int)CompList.GetByID("Identity").PrimaryKey;

						res = CallChildApplet("Welririx.Resources.UpdateIdentityApplet", new EventDelegate(ReturnFromChild), new object[]{identityKey.ToString()});
						return res;
				}

				/// <summary>
				/// Open the viewer for the Contact, to display the Contact's details.
				/// </summary>
				/// <param name="key">the Identity Contacts key</param>
				public virtual Result OnContactZoom(int key)
				{
						Result result = Result.Success;

						//Call UpdateContact applet
						result = this.CallChildApplet(
								"Welririx.Resources.UpdateContactApplet", 
								new EventDelegate(this.ReturnFromChild), 
								new object[]{key.ToString()}
								);

						return result;
				}

				/// <summary>
				/// Open the viewer for the Identity, zooming in on a different Component.
				/// </summary>
				/// <param name="key">the Identity Contacts key</param>
				public virtual Result OnIdentityZoom(int key) 
				{
						Result result = Result.Success;

						//Call IdentityZoom applet
						result = this.OpenApplet(
								"Welririx.Core.IdentityBrowserApplet",
								new object[] {
												key
										}
								);

						return result;
				}

				#endregion EVENT HANDLERS

				/// <summary>
				/// Handles return events from a child applet
				/// </summary>
				/// <param name="parameters">Array of objects: 
				/// the first object is the return value
				/// </param>
				/// <returns>A Result object indicating the success/failure of the call</returns>
				public Result ReturnFromChild(params object[] parameters)
				{
						// The returned value is read and then cleared so a later return does not
						// see it again; the value itself is not used.
						object returnValue = GetStateValue("ReturnedValue");
			 
						// Clear the returned value
						ClearStateValue("ReturnedValue");
			 
						Result res = Result.Success;
						
						//Get the Contact Identity object
						IContactIdentity contactIdentity = CompList.GetByID("Identity") as IContactIdentity;

						//Refresh the Contact information detail page, with new information returned
						res = contactIdentity.Load();

						// This section prevents the Contact browser's Duplicates grid from going blank when 
						// returning from a child applet (either the Contact or Identity Zoom).
						GridState gridState = GetControlValueContaining("gdContact") as GridState;
						// The grid state is refreshed only if a control containing "gdContact" is
						// present.
						if (gridState != null)
						{
								res += gridState.Refresh(true);
						}
						
						//Notify the parent
						this.CallParentDelegate("OnReturnFromViewLink");
						return res;
				}

				#region RULES

				/// <summary>
				/// This function displays the Entitlement Contact History Child applet
				/// </summary>
				/// <returns>A Result object indicating the success/failure of the call</returns>
				///<rule category="1000" type="ClickEvent">
				/// ** Action Message ** </rule>
				public Result OnClickShowRebateHistory()
				{
						Result res = Result.Success;
						
						IEntitlementContact objEntitlementContact = CompList.GetByID(M_ENTITLEMENTCONTACT) as IEntitlementContact;
						// The child applet receives the identity key of the copied entitlement
						// record, not the key of the loaded identity.
						if(objEntitlementContact != null)
						{
								// Call child applet using the IdentityKey for the EntitlementContact in CompList
								res += CallChildApplet("Welririx.Billing.ManageRebateHistoryApplet", null, new object[]{objEntitlementContact.Identity.IdentityKey});
						}
						else
						{
								res += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Fatal, "EntitlementContact component is Null in OnClickShowRebateHistory().");
						}
						return res;		
				}

				/// <returns>A Result object indicating the success/failure of the call</returns>
				///<rule category="1000" type="Rule">
				/// ** Action Message ** </rule>
				public Result Rule_DetailPress()
				{
						Result res = Result.Success;     
						
						IContactIdentity contactIdentity  = (IContactIdentity)CompList.GetByID("Identity");		  

						string strMessage = "";

						//mark changes on this panel based on the state of the component.
						if (contactIdentity != null)
						{
								// Swaps to the keyed-info panel under the caller's view ID, which
								// InitViewEx saved.
								this.SwapView(m_strCallersUCCID, this.PagePath + "/PanelContactKeyedInfo.ascx");
					 
								string strTitle = contactIdentity.LastName + ", " + contactIdentity.FirstName;
								Strings.LoadLocalString(ref strMessage, this, "ContactString", strTitle);

								Page.AddCommand(new CmdSetGroupTitle(ControlDecorator + "gbInfoPanel554", strMessage));
					 
								DataMinerTab tab = new DataMinerTab();
								res     = tab.CreateDataMinerTab(ControlDecorator + "tpContactDM", "Identity", ParentDelegate.Moniker, this.Page, this);
								
								// Result code 30801 from creating the data-mining tab is
								// downgraded to a message box, and the rule then reports success.
								if (res.Code == 30801)
								{
										Strings.LoadLocalString(ref strMessage, this, "VisibleDataminer");
										OpenMessageBox(strMessage);
										res = Result.Success;
								}
						}

						return res;
				}

				/// <summary>
				///  The user wishes to see  full Identity it , so we are swaping the view and loading the Contact Identity Browser
				/// </summary>
				/// <returns>A Result object indicating the success/failure of the call</returns>
				public Result Rule_ReturntoFields()
				{
						Result res = Result.Success;

						// Return to original view (CallerUCCID is the view of the original applet
						SwapView(m_strCallersUCCID, this.PageUrl);
						return res;
				}

				#endregion RULES
				
				/// <summary>
				/// Retrieve the Entitlement record to populate the fields in the Entitlement Group Box
				/// </summary>
				/// <param name="p_iIdentityKey">Identity Key for the desired Entitlement Contact record to be retrieved</param>
				/// <returns>A Result object indicating the success/failure of the call</returns>
				private Result GetEntitlementRecord(int p_iIdentityKey)
				{
						Result res = Result.Success;

						// Attempt to find Entitlement record based on Identity.Key
						IEntitlementContactCollection objContactEntitlementCol = this.NewComponent(m_ENTITLEMENTSMoniker, this.CurrentUser) as IEntitlementContactCollection;
						IEntitlementContact objEntitlementContact = CompList.GetByID(M_ENTITLEMENTCONTACT) as IEntitlementContact;
			
						if(objContactEntitlementCol != null && objEntitlementContact != null)
						{
								res += objContactEntitlementCol.LoadEntitlementContacts(p_iIdentityKey);

								if(res.IsSuccess)
								{
										// If there is a Entitlement Record, initialize and display
										if(objContactEntitlementCol.Count > 0)
										{
												// The component in CompList takes the values of the first entitlement record found
												res += objEntitlementContact.CopyFrom(objContactEntitlementCol[0]);
												if (res.IsSuccess)
												{
														// trying to copy a useless Null "EntitlementTypeRecord" that doesn't have any set fields
														res += objEntitlementContact.EntitlementType.CopyFrom(((objContactEntitlementCol[0]) as IEntitlementContact).EntitlementType);
												}
										}
										if(res.IsSuccess) 
										{
												// Go get the controls in the "Entitlement" group box; and set from CompList.EntitlementContact 
												res += RenderEntitlementControls(objEntitlementContact);												
										}
								}
						}
						else
						{
								res += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Fatal, "NULL EntitlementContact or EntitlementContactCollection in GetEntitlementRecord().");
						}
						return res;
				}

				/// <summary>
				/// Render the Entitlement Controls in "Entitlement" group box
				/// </summary>
				/// <param name="p_objEntitlementContact">EntitlementContact object based on Identity.Key search criteria used to identify the correct EntitlementContact record to be tethered to the Identity datasource</param>
				/// <returns>A Result object indicating the success/failure of the call</returns>
				private Result RenderEntitlementControls(IEntitlementContact p_objEntitlementContact)
				{
						Result res = Result.Success;
						bool bVisible = NullDefault.BoolDefault;

						//this must exist to test for the Entitlement selected Hyperlink
						GroupBox gbEntitlementContact = new GroupBox();

						// This section must exist with EntitlementInfo on Contact.
						// Visible will be false so that "NO ENTITLEMENT RECORD" can be shown
						object objFoundCtl = FindControl("gbEntitlement");
						if (objFoundCtl != null)
						{
								// Cast object to a GroupBox
								gbEntitlementContact = (GroupBox)objFoundCtl;
				
								// Keys of 1 or less count as "no entitlement record", so the same
								// rule is used in the visibility method.
								if(p_objEntitlementContact.EntitlementContactKey > 1)
								{
										bVisible = true;
								}

								res += DetermineVisibilityOfEntitlementContactControls(p_objEntitlementContact, gbEntitlementContact, bVisible);
						}
						else
						{
								res += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Fatal, "NOT FOUND Entitlement group box in RenderEntitlementControls().");
						}

						return res;
				}

				/// <summary>
				/// Method determines if the Entitlement controls should be visible or not
				/// </summary>
				/// <param name="p_objEntitlementContact">EntitlementContact object</param>
				/// <param name="p_gbEntitlementContact">Group Box that contains Entitlement controls</param>
				/// <param name="p_bVisible">boolean value to determine if controls are visibe</param>
				/// <returns>A Result object indicating the success/failure of the call</returns>
				private Result DetermineVisibilityOfEntitlementContactControls(IEntitlementContact p_objEntitlementContact, GroupBox p_gbEntitlementContact, bool p_bVisible)
				{
						Result res = Result.Success;
				
						// Determine if the fields are visible on the "Entitlement" group box
						if(p_bVisible == false)
						{
								// update the Entitlement group box
								foreach (Control objControl in p_gbEntitlementContact.Controls)
								{
										// A Real Contact Browser has too never find "EntitlementContactKey" <= 1; 
										// Match Display to general criteria consistent with rest of Entitlement behavior
										// This works for the Connection to PartnerLink Hyperlink to zoom into Entitlement of Contact
										if (p_objEntitlementContact == null || p_objEntitlementContact.EntitlementContactKey <= 1)
										{
												if (objControl is EditBox)
												{
														// turn off visibility
														((EditBox)objControl).Visible = p_bVisible;
												} 
												else if (objControl is Label)
												{
														// The no-record text is shown only when a component
														// was supplied, so users without access never see
														// it.
														if(objControl.ID.Contains("lblNoRecord") && p_objEntitlementContact != null)
														{
																// turn on visibility
																((Label)objControl).Visible = true;
																string strMessage = Strings.LoadLocalString("NOEntitlementRecord", this);
																((Label)objControl).Text = strMessage;
														}
														else
														{
																// turn off visibility
																((Label)objControl).Visible = p_bVisible;
														}
												}
										}
								}
						}
						else
						{
								// update the Entitlement group box
								foreach (Control objControl in p_gbEntitlementContact.Controls)
								{
										// Any edit box that is neither the number nor the type box
										// gets the effective date, so new edit boxes in this group
										// need their own branch.
										if (objControl is EditBox)
										{
												// set visibility
												((EditBox)objControl).Visible = p_bVisible;

												// set each labelbox value as necessary
												if(objControl.ID.Contains("ebEntitlementNumber"))
												{
														((EditBox)objControl).Text = Converter.CastToString(p_objEntitlementContact.EntitlementNumber);
												}
												else if(objControl.ID.Contains("ebEntitlementType"))
												{
														((EditBox)objControl).Text = p_objEntitlementContact.EntitlementType.Code;
												}
												else
												{
														((EditBox)objControl).Text = Converter.CastToString(p_objEntitlementContact.EffectiveDate.ToShortDateString());
												}
										}
										else if (objControl is Label)
										{
												// These labels stay as they were when the date
												// equals the null default.
												if(objControl.ID.Contains("lblEntitlementNumberVerifiedOn") && p_objEntitlementContact.VerifiedDate != NullDefault.DateTimeDefault)
												{
														string strMessage = NullDefault.StringDefault;

														// The date is formatted with the server culture's
														// short date pattern.
														res += LoadLocalString(ref strMessage, "VerifiedOn", p_objEntitlementContact.VerifiedDate.ToShortDateString());
														if(res.IsSuccess)
														{
																// turn on visibility
																((Label)objControl).Visible = p_bVisible;
																((Label)objControl).Text = strMessage;
														}
												}
												else if(objControl.ID.Contains("lblExpiredOn") && p_objEntitlementContact.ExpireDate != NullDefault.DateTimeDefault)
												{
														string strMessage = NullDefault.StringDefault;

														res += LoadLocalString(ref strMessage, "ExpiredOn", p_objEntitlementContact.ExpireDate.ToShortDateString(), p_objEntitlementContact.EntitlementExpireReason.Code);
														if(res.IsSuccess)
														{
																// turn on visibility
																((Label)objControl).Visible = p_bVisible;
																((Label)objControl).Text = strMessage;
														}
												}
												else if(objControl.ID.Contains("lblNoRecord"))
												{
														// turn off visibility
														((Label)objControl).Visible = false;
												}
										}
								}
						}
						return res;
				}
		#endregion Member Functions
		
		#region Constructor

				/// <summary>
				/// Initializes a new instance of the IdentityBrowserDetailApplet
				/// </summary>
				public IdentityBrowserDetailApplet()
				{
				}

		#endregion Constructor
		
		#region ResultCode Structure
				/// <summary>
				/// Contains result codes
				/// </summary>
				public struct ResultCodesApplet
				{
						/// <summary>
						/// Entitlement component is null
						/// </summary>
						public const long NULLComponent = 0;
						/// <summary>
						/// Entitlement group box not found
						/// </summary>
						public const long NOTFOUNDControl 	= 1;
				}
		#endregion ResultCode Structure
	}
}
