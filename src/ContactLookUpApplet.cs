/*
 * Runs a modal contact search: one of the InitView overloads fills the bound Contact and Identity
 * components and opens the search page. On first load, InitialLoad records which page controls
 * bind to which components. PerformSearch then turns those bound values into query filters, loads
 * matching contacts into the ContactList grid, and falls back to a last-name-only query when
 * nothing matches. Button handlers either close the modal with a chosen contact key or open update
 * applets, whose return through BackFromUpdate reruns the search. The caller's record, caller
 * name, licensed flag and bound-component map live in applet state, set in SetDefaultValues and
 * InitView and cleared in CleanUpStateSettings.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Exceptions;
using Welririx.Core.Business;
using static Welririx.Core.ServerApplication;
using Welririx.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.State;
using Welririx.UI.Validation;
using Welririx.UI.PageValidation;
using Welririx.UI.Web.Validation;
using Welririx.UI.Interfaces;
using Welririx.Search;
using Welririx.Core.Extensions;
using Welririx.Core.Searching;
using System.Linq;
using Welririx.Core.Data.Paging;

namespace Welririx.Resources
{
	/// <summary>
	/// Search-and-pick applet for contacts, built on InfoViewerApplet's component list, state store
	/// and modal-window calls.
	/// </summary>
	public class ContactLookUpApplet : InfoViewerApplet
	{
		/// <summary>
		/// Undecorated grid ID; most lookups pass it through GetDecoratedName first, but
		/// GetSelectFromGrid uses it as is.
		/// </summary>
		private const string CONTROL_GRID_CONTACT_LIST = "ContactList";
		/// <summary>
		/// State key for the caller's hashtable, saved by the five-argument InitView, read by
		/// AddContact and cleared in CleanUpStateSettings.
		/// </summary>
		private const string STATE_VARIABLE_NEW_REC = "TheNewRec";
		/// <summary>
		/// CompList ID of the bound contact component; AddWheres also uses it as that component's
		/// bind prefix.
		/// </summary>
		private const string BOUND_CONTACT = "Contact";
		/// <summary>
		/// State key under which BoundComponents is stored.
		/// </summary>
		private const string boundComponentsId = "BoundComponents";

		private bool showSkip;
		private bool showClose = true;

		/// <summary>
		/// Maps a component ID such as "Identity" to the binds of the page controls tied to it. It
		/// is reset to an empty map in SetDefaultValues, filled in InitialLoad and read by
		/// AddComponentParameters.
		/// </summary>
		protected IDictionary<string, IList<string>> BoundComponents
		{
			get { return GetStateValue<IDictionary<string, IList<string>>>(boundComponentsId); }
			set { SaveStateValue(boundComponentsId, value); }
		}

		/// <summary>
		/// Kept in applet state so the value stored by an InitView overload is still there when
		/// InitialLoad runs.
		/// </summary>
		private bool _InitialSearchIncludesIsLicensed
		{
			// A missing state value reads as false.
			get { return (bool)(GetStateValue("_InitialSearchIncludesIsLicensed") ?? false); }
			set { SaveStateValue("_InitialSearchIncludesIsLicensed", value); }
		}

		protected override string PageUrl
		{
			// Same page that the InitView overloads open in the modal window.
			get { return PagePath + "/ContactSearch.aspx"; }
		}

		/// <param name="initialSearchIncludesIsLicensed">On initial search, should the search include only licensed contractors</param>
		public Result InitView(int iContactKey, bool initialSearchIncludesIsLicensed)
		{
			// Only the overloads that take this flag write it; the others leave whatever
			// SetDefaultValues or an earlier call stored.
			_InitialSearchIncludesIsLicensed = initialSearchIncludesIsLicensed;

			return InitView(iContactKey);
		}

		/// <summary>
		/// Prefills the search from an existing contact: city, state, postal code, both phones and
		/// e-mail, plus the identity's first and last name. Results are combined with +=, so a
		/// failed load is reported but the later steps still run.
		/// </summary>
		public Result InitView(int iContactKey)
		{
			Result retVal = Result.Success;

			retVal += OpenModalWindow(PagePath + "/ContactSearch.aspx", 900, 636, "Search Contact");

			// The contact is loaded first because its identity key is needed for the second load.
			IContact locateContact = (IContact)NewComponent("Welririx.Resources.Contact");
			locateContact.ContactKey = iContactKey;
			retVal += locateContact.LoadByKey();

			// Load the ContactIdentity
			IContactIdentity locateIdentity = (IContactIdentity)NewComponent("Welririx.Resources.ContactIdentity");
			locateIdentity.IdentityKey = locateContact.Identity.IdentityKey;
			retVal += locateIdentity.LoadByKey();

			// Only the listed fields are copied onto the page-bound components, so address lines,
			// middle name and the other fields keep their earlier values.
			IContact contact = (IContact)CompList.GetByID(BOUND_CONTACT);
			contact.City = locateContact.City;
			contact.State = locateContact.State;
			contact.PostalCode = locateContact.PostalCode;
			contact.DayPhone = locateContact.DayPhone;
			contact.EveningPhone = locateContact.EveningPhone;
			contact.EMailAddress = locateContact.EMailAddress;

			IContactIdentity identity = (IContactIdentity)CompList.GetByID("Identity");
			identity.LastName = locateIdentity.LastName;
			identity.FirstName = locateIdentity.FirstName;

			return retVal;
		}

		/// <summary>
		/// Stores the licensed flag, then delegates to the three-argument overload.
		/// </summary>
		public Result InitView(bool skip, bool close, bool initialSearchIncludesIsLicensed, Hashtable newRec)
		{
			_InitialSearchIncludesIsLicensed = initialSearchIncludesIsLicensed;

			return InitView(skip, close, newRec);
		}

		/// <summary>
		/// Chains down with straightThroughAdd false and an empty caller name.
		/// </summary>
		public Result InitView(bool skip, bool close, Hashtable newRec)
		{
			return InitView(skip, close, newRec, false);
		}

		public Result InitView(bool skip, bool close, Hashtable newRec, string fromApplet)
		{
			return InitView(skip, close, newRec, false, fromApplet);
		}

		public Result InitView(bool skip, bool close, Hashtable newRec, bool straightThroughAdd)
		{
			return InitView(skip, close, newRec, straightThroughAdd, "");
		}

		/// <summary>
		/// newRec must not be null, and its "Foreign" entry must hold a bool because unboxing a
		/// missing (null) entry to bool throws. If all three name parts are null, the method
		/// returns NoDataFound and opens no window. Otherwise it copies every field into freshly
		/// cleared Identity and Contact components and opens the search page.
		/// </summary>
		public Result InitView(bool skip, bool close, Hashtable newRec, bool straightThroughAdd, string fromApplet)
		{
			Result res = Result.Success;

			showSkip = skip;
			showClose = close;

			// InitialLoad compares this name with fixed caller names to decide whether to show the
			// Skip button.
			SaveStateValue("FromApplet", fromApplet);

			SaveStateValue(STATE_VARIABLE_NEW_REC, newRec);

			// Only null counts as missing; an empty string in any name part still lets the search
			// open.
			if (
				newRec["LastName"] == null &&
				newRec["FirstName"] == null &&
				newRec["MiddleName"] == null
				)
			{
				res = Result.NoDataFound;
			}
			else
			{
				IContactIdentity identity = (IContactIdentity)CompList.GetByID("Identity");
				IContact contact = (IContact)CompList.GetByID(BOUND_CONTACT);

				// Clearing first means keys missing from newRec end up null instead of keeping
				// values from a previous search.
				identity.Clear();
				identity.LastName = (string)newRec["LastName"];
				identity.FirstName = (string)newRec["FirstName"];
				identity.MiddleName = (string)newRec["MiddleName"];
				identity.Title = (string)newRec["Title"];

				contact.Clear();
				// The bound contact's Identity becomes the bound Identity component itself, so the
				// name written here is seen through both.
				contact.Identity = identity;
				contact.Foreign = (bool)newRec["Foreign"];
				contact.AddressLine1 = (string)newRec["AddressLine1"];
				contact.AddressLine2 = (string)newRec["AddressLine2"];
				contact.City = (string)newRec["City"];
				contact.State = (string)newRec["State"];
				contact.PostalCode = (string)newRec["PostalCode"];
				contact.Country = (string)newRec["Country"];
				contact.DayPhone = (string)newRec["DayPhone"];
				contact.EveningPhone = (string)newRec["EveningPhone"];
				contact.FaxNumber = (string)newRec["FaxNumber"];
				contact.PagerNumber = (string)newRec["PagerNumber"];
				contact.PagerPIN = (string)newRec["PagerPIN"];
				contact.MobileNumber = (string)newRec["MobileNumber"];
				contact.EMailAddress = (string)newRec["EMailAddress"];
				contact.ContactType.Code = (string)newRec["ContactType"];

				OpenModalWindow(PagePath + "/ContactSearch.aspx", 900, 636, "Search Contact");
			}

			return res;
		}

		/// <summary>
		/// Copies the name parts and a subset of contact fields from c without clearing first, then
		/// opens the window at a height of 466 instead of 636.
		/// </summary>
		public Result InitView(IContact c, DataTable dt)
		{
			Result retVal = Result.Success;

			IContactIdentity identity = (IContactIdentity)CompList.GetByID("Identity");
			IContact contact = (IContact)CompList.GetByID(BOUND_CONTACT);

			identity.LastName = c.Identity.LastName;
			identity.FirstName = c.Identity.FirstName;
			identity.MiddleName = c.Identity.MiddleName;
			identity.Title = c.Identity.Title;

			contact.AddressLine1 = c.AddressLine1;
			contact.City = c.City;
			contact.DayPhone = c.DayPhone;
			contact.PostalCode = c.PostalCode;
			contact.MobileNumber = c.MobileNumber;

			contact.ContactType.Code = c.ContactType.Code;

			// Writing the name into contact.Identity too keeps both places in step, whether or not
			// they point to the same object.
			contact.Identity.LastName = c.Identity.LastName;
			contact.Identity.FirstName = c.Identity.FirstName;
			contact.Identity.MiddleName = c.Identity.MiddleName;
			contact.Identity.Title = c.Identity.Title;

			OpenModalWindow(PagePath + "/ContactSearch.aspx", 900, 466, "Search Contact");

			return retVal;
		}

		/// <summary>
		/// Runs when the view first loads. It may reveal Skip, locks the licensed checkbox if
		/// requested, records the bound controls and runs the first search with the contractor
		/// filter off.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result res = Result.Success;


			string fromApplet = (string)this.GetStateValue("FromApplet");

			if (fromApplet == "TakeACallApplet" || fromApplet == "CallCentreApplet" || fromApplet == "Welririx.CRM.CustomerCallPopupApplet") // Need this to reenable the Skip button
			{
				var skipButton = FindControl("skipContact") as Button;
				if (skipButton != null)
				{
					skipButton.Visible = true;
				}
			}

			bool isLicensed = false;

			// A direct cast: a missing control gives null and is guarded, but a control of another
			// type would throw.
			var cbIsLicensed = (CheckBox) FindControl("_cbIsLicensed");
			if (_InitialSearchIncludesIsLicensed)
			{
				isLicensed = true;
				if (cbIsLicensed != null)
				{
					// Disabled and forced on, so later searches, which read this checkbox, keep
					// the licensed restriction.
					EnableControl(cbIsLicensed.ID, false);
					cbIsLicensed.Checked = true;
				}
			}

			// The item applet is used only for its helper, which fills BoundComponents from the
			// page's controls and passes each one to ExcludeControl.
			BrowserSearchApplet csia = new ContactSearchItemApplet();
			res += csia.AddBoundComponentsToList(Page, BoundComponents, ExcludeControl);

			res += PerformSearch(false, isLicensed);

			return res;
		}

		/// <summary>
		/// Exclusion test for AddBoundComponentsToList: it returns false (keep) only for EditBox
		/// controls and true for every other control.
		/// </summary>
		public bool ExcludeControl(Control control)
		{
			bool retVal = true;

			if (control is EditBox)
			{
				retVal = false;
			}


			return retVal;
		}

		/// <summary>
		/// Builds the grid's "create new" text and the "associate" text. Example: Smith / Ann / J
		/// at 12 Main St, Springfield, IL, 62701 with day phone 555-0100 gives "Create a new name
		/// of Smith, Ann J at 12 Main St, Springfield, IL, 62701 555-0100" and "Associate at 12
		/// Main St, Springfield, IL, 62701 555-0100".
		/// </summary>
		private static void CreateNewRecordText(IContactIdentity newIdentity, IContact newContact, out string newIdentityText, out string newContactText)
		{
			// First create the New Identity Text
			// Name, company or agent, address
			newIdentityText = null;

			// Nulls become empty and every part is trimmed, so the emptiness tests below see
			// whitespace-only values as empty.
			var lastName = (newIdentity.LastName ?? string.Empty).Trim();
			var firstName = (newIdentity.FirstName ?? string.Empty).Trim();
			var middleName = (newIdentity.MiddleName ?? string.Empty).Trim();

			var address1 = (newContact.AddressLine1 ?? string.Empty).Trim();
			var address2 = (newContact.AddressLine2 ?? string.Empty).Trim();
			var city = (newContact.City ?? string.Empty).Trim();
			var state = (newContact.State ?? string.Empty).Trim();
			var postalCode = (newContact.PostalCode ?? string.Empty).Trim();
			var country = (newContact.Country ?? string.Empty).Trim();
			var dayPhone = (newContact.DayPhone ?? string.Empty).Trim();
			var eveningPhone = (newContact.EveningPhone ?? string.Empty).Trim();
			var pagerNumber = (newContact.PagerNumber ?? string.Empty).Trim();
			var eMailAddress = (newContact.EMailAddress ?? string.Empty).Trim();

			string displayName;
			// No first name gives the last name alone (the middle name is dropped), no last name
			// gives "first middle", otherwise "last, first middle".
			if (firstName == string.Empty)
				displayName = string.Format("{0}", lastName, firstName, middleName);
			else if (lastName == string.Empty)
				displayName = string.Format("{1} {2}", lastName, firstName, middleName);
			else
				displayName = string.Format("{0}, {1} {2}", lastName, firstName, middleName);

			var displayAddress = address1;
			if (address2 != string.Empty)
				displayAddress += address2;
			if (city != string.Empty)
			{
				displayAddress += (", " + city);
				// State is only added when a city is present.
				if (state != string.Empty)
					displayAddress += (", " + state);
			}
			if (postalCode != string.Empty)
				displayAddress += (", " + postalCode);
			if (country != string.Empty)
				displayAddress += (", " + country);


			// Phone precedence is day, then evening, then pager, which may itself be empty.
			var phone = dayPhone != string.Empty ? dayPhone : (eveningPhone != string.Empty ? eveningPhone : pagerNumber);
			if (phone != string.Empty)
				displayAddress += (" " + phone);

			if (eMailAddress != string.Empty)
				displayAddress += (" " + eMailAddress);

			displayAddress = displayAddress.Trim();
			// The loop is needed because one Replace pass halves runs of spaces: four spaces
			// become two, then one.
			while (displayAddress.Contains("  "))
				displayAddress = displayAddress.Replace("  ", " ");

			if (displayAddress != string.Empty)
				newIdentityText = string.Format("Create a new name of {0} at {1}", displayName, displayAddress);
			else
				newIdentityText = string.Format("Create a new name of {0}", displayName, displayAddress);

			// The New Contact Text
			newContactText = null;
			// With no address at all, newContactText stays null; PopulateGrid turns that into an
			// empty string.
			if (displayAddress != string.Empty)
				newContactText = string.Format("Associate at {0}", displayAddress);
		}

		/// <summary>
		/// Adds a LIKE filter on "Contact." plus commonId, but only for values that are not null or
		/// blank.
		/// </summary>
		private void AddWhere(DBOperativeCollection myWhere, string value, string commonId)
		{
			// If value is not empty or null, then add the where.

			if (value != null && value.Trim() != string.Empty)
			{
				myWhere.Add(new IDOperativeByCommonID("Resources", "Contact." + commonId, ComparisonOperator.Like, value));
			}
		}

		/// <summary>
		/// Reads both checkboxes, so both controls must hold bool values or the casts throw.
		/// </summary>
		public Result PerformSearch()
		{
			bool isContractor = (bool)GetControlValue("_cbIsContractor");
			bool isLicensed = (bool)GetControlValue("_cbIsLicensed");
			return PerformSearch(isContractor, isLicensed);
		}

		/// <summary>
		/// Search pipeline: the grid's columns give the select list, the bound component values
		/// give the filters, and the loaded pager fills the grid.
		/// </summary>
		private Result PerformSearch(bool isContractor, bool isLicensed)
		{
			Result res = Result.Success;

			IContactIdentity identity = (IContactIdentity)CompList.GetByID("Identity");

			// A new collection is created for the current user on every search.
			IContactCollection contactCollection = (IContactCollection)NewComponent("Welririx.Resources.ContactCollection", base.CurrentUser);
			IContractorsLicense license = (IContractorsLicense)CompList.GetByID("License");

			// 1. Build the standard select operatives from the grid that is currently associated with the search.

			DBOperativeCollection selects = new DBOperativeCollection();

			GetSelectFromGrid(ref selects, CONTROL_GRID_CONTACT_LIST);

			// 2. Build the standard where params from the parent.

			var where = new DBOperativeCollection();
			// If building the filters fails, no load runs, contacts stays null and the grid is
			// left as it was.
			res = AddWheres(where, isContractor);

			// 3. Perform the search dynamically. Since the search is specific to Resources, a static version is not desirable.

			DataSetPager contacts = null;
			// The first query is also narrowed by the license type code on the bound License
			// component.
			if (res.IsSuccess)
				res = contactCollection.LoadContacts(selects, where, isLicensed, license.LicenseType.Code, ref contacts); // found license type

			// Extra loop: try by last name only
			bool displayNoResultsFound = false;
			// The fallback runs only when the full query succeeded with zero rows and a last name
			// is present. It drops every other criterion and the license type.
			if (res.IsSuccess && contacts != null && contacts.Tables[0].Rows.Count == 0 && identity.LastName != null && identity.LastName != string.Empty)
			{
				where = new DBOperativeCollection();
				AddWheresNameOnly(where, isContractor);
				res = contactCollection.LoadContacts(selects, where, isLicensed, null, ref contacts);

				if (res.IsSuccess && contacts.Tables[0].Rows.Count != 0)
					displayNoResultsFound = true;
			}
			// The "none found" label is shown only when the full criteria matched nothing but the
			// last-name fallback found rows; in every other case it is hidden.
			SetControlAttribute("_lbNoneFound", "IsVisible", "Visible", displayNoResultsFound);

			if (contacts != null)
			{
				// The current page is adjusted now, and the handler attached here repeats the
				// adjustment for every later page the pager loads.
				AddMiddleInitialToFirstName(contacts.Tables[0]);
				contacts.Tables[0].AfterPage += new EventHandler<PagerEventArgs>(AddMiddleInitialToFirstName);
			}

			// 4. Populate the grid.
			if (res.IsSuccess)
				res = PopulateGrid(contacts);

			return res;
		}

		/// <summary>
		/// Adapts the pager's AfterPage event to the table overload.
		/// </summary>
		private void AddMiddleInitialToFirstName(object sender, PagerEventArgs e)
		{
			AddMiddleInitialToFirstName((DataTablePager)e.Pager);
		}

		// Display middle initial in search results list
		private void AddMiddleInitialToFirstName(DataTablePager pager)
		{
			try
			{
				// Example: NAMEFIRST "Ann" with NAMEMID "J" becomes "Ann J"; rows with a null
				// middle name are left alone. Auto paging is switched back on in finally even if a
				// row edit throws.
				pager.DisableAutoPage();
				foreach (DataRow dr in pager.Rows)
				{
					if (dr["NAMEMID"] != DBNull.Value)
						dr["NAMEFIRST"] = string.Format("{0} {1}", dr["NAMEFIRST"], dr["NAMEMID"]);
				}
				pager.SetClean();
			}
			finally
			{
				pager.EnableAutoPage();
			}
		}

		/// <summary>
		/// Every column with a non-blank Bind becomes a select operative in the Resources module.
		/// The live Grid control is used when it exists, otherwise its saved GridState; if neither
		/// is found, selects stays empty.
		/// </summary>
		private void GetSelectFromGrid(ref DBOperativeCollection selects, string gridName)
		{
			string module = "Resources";
			Grid grid = FindControl<Grid>(gridName);
			if (grid != null)
			{
				foreach (GridColumn column in grid.Columns)
				{
					if (column.Bind.Trim().Length > 0)
						selects.Add(new IDOperativeByCommonID(module, column.Bind));
				}
			}
			else
			{
				GridState gridState = GetControlValueContaining<GridState>(gridName);
				if (gridState != null)
				{
					foreach (GridColumn column in gridState.Columns)
					{
						if (column.Bind.Trim().Length > 0)
							selects.Add(new IDOperativeByCommonID(module, column.Bind));
					}
				}
			}
		}

		/// <summary>
		/// Turns each bind recorded for componentId into a filter on where, using the component's
		/// current values. Any exception yields an Error result with code -1, and operatives
		/// already added stay in where.
		/// </summary>
		public Result AddComponentParameters(string componentId, string collectionBindPrefix, IDictionary<string, IList<string>> boundComponents, ref DBOperativeCollection where)
		{
			Result retVal = Result.Success;

			try
			{
				Component component = CompList.GetById<Component>(componentId);
				{
					IList<string> binds = null;
					string collectionBind = "";
					// A component with no recorded binds adds nothing.
					if (boundComponents.TryGetValue(componentId, out binds))
					{
						foreach (string bind in binds)
						{
							// replace the component part of the bind with the collection prefix
							collectionBind = Regex.Replace(bind, "^[^\\.]+(?=\\.)", collectionBindPrefix);
							// Example: bind "Identity.LastName" with prefix "Contact.Identity"
							// becomes "Contact.Identity.LastName", and the last segment "LastName"
							// is then looked up in the schema. A bind with no dot is left
							// unchanged.
							Match columnMatch = Regex.Match(collectionBind, "[^\\.]+$");
							SchemaTable schemaTable = component.GetTheSchemaTable();
							SchemaColumn column = schemaTable.Columns.GetByCommonId(Converter.CastToString(columnMatch));
							// Binds with no matching schema column are still passed on to
							// GetParam.
							if (column == null)
							{
								ComponentExtensions.GetParam(component, bind, collectionBind, where);
							}
							else
							{
								object value = component.GetDataValue(column.Name);
								// date values are not added as parameters
								if (!(value is DateTime))
									ComponentExtensions.GetParam(component, bind, collectionBind, where);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				retVal = new Result(-1L, ResultSeverity.Error, ex);
			}

			return retVal;
		}

		/// <summary>
		/// Each of the five components is mapped to its own collection prefix, and their results
		/// are combined with +=. Expiration operatives for identity and contact are always added.
		/// </summary>
		private Result AddWheres(DBOperativeCollection where, bool isContractor)
		{
			IContactCollection contactCollection = (IContactCollection)NewComponent("Welririx.Resources.ContactCollection", base.CurrentUser);

			Result res = Result.Success;
			res += AddComponentParameters(BOUND_CONTACT, BOUND_CONTACT, BoundComponents, ref where);
			res += AddComponentParameters("Identity", "Contact.Identity", BoundComponents, ref where);
			res += AddComponentParameters("License", "Contact.Identity.ContractorLicenses", BoundComponents, ref where);
			res += AddComponentParameters("DbaName", "Contact.Identity.DbaNames", BoundComponents, ref where);
			res += AddComponentParameters("Insurance", "Contact.Identity.ContractorInsurance", BoundComponents, ref where);

			// The contractor filter requires IsContractor to equal the character 'Y'.
			if (isContractor)
				where.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.IsContractor", Convert.ToChar("Y")));

			contactCollection.AddIdentityExpirationOperative(where);
			contactCollection.AddContactExpirationOperative(where);
			return res;
		}

		/// <summary>
		/// Shows the results and the "create new" text, either on the live Grid control or, when
		/// that is absent, on its saved GridState. That state must then exist, because it is
		/// written to without a null check.
		/// </summary>
		private Result PopulateGrid(DataSetPager dataSet)
		{
			Result retval = Result.Success;

			IContactIdentity identity = (IContactIdentity)CompList.GetByID("Identity");
			IContact contact = (IContact)CompList.GetByID(BOUND_CONTACT);

			string newContactText, newIdentityText;
			CreateNewRecordText(identity, contact, out newIdentityText, out newContactText);

			GridState state = null;
			var gridName = GetDecoratedName(CONTROL_GRID_CONTACT_LIST);

			Grid grid = (Grid)FindControl(gridName);
			if (grid != null)
			{
				// The rule IDs named here are the same as the handler methods AddContactId and
				// AddContact in this class.
				grid.CanAdd = false;
				grid.NewItemRuleId = "AddContactId";

				state = grid.State;
				grid.NewItemValue = newIdentityText;
				retval = grid.AddData(dataSet.Tables[0]);
				grid.MergeSetValue = newContactText ?? string.Empty;
				grid.MergeSetRuleId = "AddContact";
			}
			else
			{
				state = GetControlValue(gridName) as GridState;
				state.AddItemValue = newIdentityText;
				// Old rows are cleared before the new table is added, and the refresh then pushes
				// the replaced data to the grid.
				state.ClearData();
				retval = state.AddData(dataSet.Tables[0]);
				state.MergeSetValue = newContactText ?? string.Empty;
				state.Refresh(true);
			}
			// show Create a new name of XXX
			SetControlValueContaining("_lbAddNew", newIdentityText);

			return retval;
		}

		/// <summary>
		/// Filters on last name only (LIKE), plus the same expiration and contractor filters as
		/// AddWheres; it always returns Success.
		/// </summary>
		private Result AddWheresNameOnly(DBOperativeCollection where, bool isContractor)
		{
			Result retVal = Result.Success;

			IContactIdentity identity = (IContactIdentity)CompList.GetByID("Identity");
			IContactCollection contactCollection = (IContactCollection)NewComponent("Welririx.Resources.ContactCollection", base.CurrentUser);

			where.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.LastName", ComparisonOperator.Like, identity.LastName));

			contactCollection.AddIdentityExpirationOperative(where);
			contactCollection.AddContactExpirationOperative(where);

			if (isContractor)
				where.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.IsContractor", Convert.ToChar("Y")));

			return retVal;
		}

		/// <summary>
		/// Refreshes a passed grid.
		/// </summary>
		/// <param name="gridid">Name of the grid to be refreshed.</param>
		/// <returns>
		/// Result showing whether or not refresh was successful.
		/// </returns>
		public Result RefreshGrid(String gridid)
		{
			// An empty decorated name or a missing GridState leaves the result as Success and
			// nothing is refreshed.
			Result retVal = Result.Success;

			// use GridDecoratedId because the grids are defined in the contactsearch.aspx page and child applets
			string decoratedGridName = GetDecoratedName(gridid);
			if (decoratedGridName != null && decoratedGridName.Length > 0)
			{
				// historically, contactinq child applets populated contactsearch.aspx left table (client_client_list)
				// and contactinq and custresviols populated right table (complainant_complainant_list).
				// the refresh refreshes the table that contains the child applet that just got modified

				GridState gridstate = GetControlValue(decoratedGridName) as GridState;
				if (gridstate != null)
				{
					retVal = gridstate.Refresh(true);
				}
			}
			return retVal;
		}

		/// <summary>
		/// Runs only if the base defaults succeeded. It registers the five components whose IDs
		/// AddWheres and the InitView overloads look up, and resets the licensed flag, the caller
		/// name and the bound-component map.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result retVal = base.SetDefaultValues();

			if (retVal.IsSuccess)
			{
				PageValidationMode = PageValidationMode.None;
				_InitialSearchIncludesIsLicensed = false;

				CompList.Add("Welririx.Resources.Contact", BOUND_CONTACT);
				CompList.Add("Welririx.Resources.ContactIdentity", "Identity");

				SaveStateValue("FromApplet", "");

				CompList.Add(NewComponent("Welririx.Resources.ContractorInsurance"), "Insurance");
				CompList.Add(NewComponent("Welririx.Resources.ContractorsLicense"), "License");
				CompList.Add(NewComponent("Welririx.Resources.DbaName"), "DbaName");

				BoundComponents = new Dictionary<string, IList<string>>();
			}
			return retVal;
		}

		/// <summary>
		/// Clears the four state keys this class owns before the base cleanup runs.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			ClearStateValue(STATE_VARIABLE_NEW_REC);
			ClearStateValue("FromApplet");
			ClearStateValue("_InitialSearchIncludesIsLicensed");
			ClearStateValue(boundComponentsId);
			base.CleanUpStateSettings();
		}


		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
		}


		protected override Result RetrieveStateSettings()
		{
			Result res = base.RetrieveStateSettings();

			return res;
		}

		/// <summary>
		/// Blanks every control value whose key contains "eb" anywhere, not only at the start. The
		/// returned result is that of the last SetControlValue call.
		/// </summary>
		public virtual Result ClearForm()
		{
			Result result = Result.Success;

			IDictionaryEnumerator en = VContext.ControlValues.GetEnumerator();
			ArrayList al = new ArrayList();

			// Keys are collected first and written afterwards, so ControlValues is not written to
			// while it is being enumerated.
			while (en.MoveNext())
			{
				// add all edit box values to be removed in the arrayList
				if (en.Key.ToString().IndexOf("eb") != -1)
					al.Add(en.Key.ToString());
			}

			foreach (object obj in al)
				result = SetControlValue(obj.ToString(), "");

			return result;
		}

		#region Button Events
		/// <summary>
		/// Without the access right nothing happens and Success is returned. With an argument,
		/// obj[0] must be a numeric identity key string. Without one, the key comes from the
		/// selected grid row.
		/// </summary>
		public Result AddContact(params object[] obj)
		{
			Result result = Result.Success;

			if (CurrentUser.HasAccess(1577))
			{
				GridState objGridState = GetControlValue(GetDecoratedName(CONTROL_GRID_CONTACT_LIST)) as GridState;

				if (obj.Length > 0)
				{
					Hashtable newContact = (Hashtable)GetStateValue(STATE_VARIABLE_NEW_REC);
					IContact contact = (IContact)CompList.GetByID(BOUND_CONTACT);

					// The bound contact is copied into a hashtable that the update applet receives
					// as its fourth argument.
					newContact = ContactControlApplet.CopyContact(contact);

					// int.Parse throws if obj[0] is not a numeric string.
					int identityKey = int.Parse((string)obj[0]);
					contact.Identity.IdentityKey = identityKey;

					// dup to hold whether the contact found is a duplicate
					bool dup = false;
					// to hold the duplicate's identity key
					int duplicateIdentityKey = 0;

					// check for duplicate identities
					contact.CheckDuplicateContact(ref dup, ref duplicateIdentityKey);
					// The update applet opens only when no duplicate was found; otherwise only a
					// message is shown.
					if (!dup)
					{
						// open the update contact page so the user can check the data first
						result = CallChildApplet(
							"Welririx.Resources.UpdateContactApplet", // name of page to open
							new EventDelegate(BackFromUpdate),
							new object[] { 
							"Contact Information",                  // Title
							"1",                               //option to open updatecontactapplet
							int.Parse((string)obj[0]),             // Identity key
							newContact });    // Contact object hashtable

					}
					else
					{
						// duplicate  was found
						OpenMessageBox("A duplicate contact information was found.");
					}
				}
				else
				{

					// With no selected row, nothing opens and Success is returned.
					if (objGridState != null && objGridState.SelectedRows.Count > 0)
					{
						//Get the selected contact key for this new identity record
						IContact contact = (IContact)NewComponent("Welririx.Resources.Contact", base.CurrentUser);
						contact.ContactKey = int.Parse((string)objGridState.SelectedKey);
						contact.LoadByKey();
						int identityKey = contact.Identity.IdentityKey;

						// open the update contact page so the user can check the data first
						result = CallChildApplet(
							"Welririx.Resources.UpdateContactApplet", // name of page to open
							new EventDelegate(BackFromUpdate),
							new object[] { 
							"Contact Information",                  // Title
							Convert.ToString(identityKey) }); // identity key
					}
				}
			}

			return result;
		}

		public void SelectContact()
		{
			GridState objGridState = (GridState)GetControlValue(GetDecoratedName(CONTROL_GRID_CONTACT_LIST));
			// The direct cast throws if no GridState is stored. Keys below 2 are rejected, and
			// int.Parse throws on a non-numeric key.
			string contactKey = (string)objGridState.SelectedKey;

			// make sure selected row is not New Entry
			if (contactKey == null || int.Parse(contactKey) < 2)
			{
				OpenMessageBox("Select a contact.");
			}
			else
			{
				CloseModalView(true, contactKey);
			}
		}

		/// <summary>
		/// Closes the modal without returning a value.
		/// </summary>
		public Result QuitSearch()
		{
			Result result = Result.Success;
			CloseModalView(true);

			return result;
		}

		public Result ClearBOandContinue()
		{
			Result result = Result.Success;

			// clear all info from BO
			IContact contactBO = (IContact)CompList.GetByID(BOUND_CONTACT);
			contactBO.Clear();

			IContactIdentity contactIdentityBO = (IContactIdentity)CompList.GetByID("Identity");
			contactIdentityBO.Clear();

			// Returns "-99" to the caller after clearing the bound components. It is separate from
			// QuitSearch, which returns nothing.
			CloseModalView(true, "-99");
			return result;
		}


		/// <summary>
		/// Passes the current name parts, the license number and the contractor flag to the
		/// identity applet. The bound contact is added as a seventh argument only when it holds
		/// contact details, so the child receives six or seven arguments.
		/// </summary>
		public Result AddContactId(params object[] obj)
		{
			Result result = Result.Success;
			IContactIdentity identity = (IContactIdentity)CompList.GetByID("Identity");
			IContact contact = (IContact)CompList.GetByID(BOUND_CONTACT);

			if (CurrentUser.HasAccess(1577))
			{
				//Get the search criteria from the screen.
				String firstName = identity.FirstName;
				String lastName = identity.LastName;
				String middleName = identity.MiddleName;
				String title = identity.Title;
				String licnum = Convert.ToString(GetControlValue("ebContractorId"));
				bool isContractor = (bool)GetControlValue("_cbIsContractor");

				if (!HasContactInfo(contact))
					CallChildApplet("Welririx.Resources.UpdateIdentityApplet", new EventDelegate(BackFromUpdate), new object[] { firstName, lastName, middleName, title, licnum, isContractor });
				else
					CallChildApplet("Welririx.Resources.UpdateIdentityApplet", new EventDelegate(BackFromUpdate), new object[] { firstName, lastName, middleName, title, licnum, isContractor, contact });
			}
			return result;
		}

		/// <summary>
		/// True when any listed field holds non-whitespace text; country, fax number, pager PIN and
		/// the Foreign flag are not checked.
		/// </summary>
		bool HasContactInfo(IContact newContact)
		{
			return
				!string.IsNullOrWhiteSpace(newContact.ContactType.Code) ||
				!string.IsNullOrWhiteSpace(newContact.AddressLine1) ||
				!string.IsNullOrWhiteSpace(newContact.AddressLine2) ||
				!string.IsNullOrWhiteSpace(newContact.City) ||
				!string.IsNullOrWhiteSpace(newContact.State) ||
				!string.IsNullOrWhiteSpace(newContact.PostalCode) ||
				!string.IsNullOrWhiteSpace(newContact.DayPhone) ||
				!string.IsNullOrWhiteSpace(newContact.EveningPhone) ||
				!string.IsNullOrWhiteSpace(newContact.MobileNumber) ||
				!string.IsNullOrWhiteSpace(newContact.PagerNumber) ||
				!string.IsNullOrWhiteSpace(newContact.EMailAddress);
		}

		/// <summary>
		/// If page validation fails, nothing is saved and Success is returned. On a successful
		/// create the modal closes with the new key; otherwise the error description is shown.
		/// </summary>
		public Result Rule_SaveContact(params object[] obj)
		{
			Result result = Result.Success;
			IContact contact = (IContact)CompList.GetByID(BOUND_CONTACT);

			if (ValidatePageControls())
			{
				result = contact.CreateContact();
				if (result.IsSuccess)
					CloseModalView(true, contact.ContactKey.ToString());
				else
					OpenMessageBox(result.Description);
			}
			return result;
		}

		public Result UpdateContact(params Object[] args)
		{
			Result result = Result.Success;
			String contactKey = "";

			// With an argument, the matching grid row is selected unless the key is empty, "0" or
			// "1"; the update applet is still opened with that key either way.
			if (args.Length > 0)
			{
				contactKey = Convert.ToString(args[0]);
				GridState gridState = (GridState)GetControlValue(GetDecoratedName(CONTROL_GRID_CONTACT_LIST));
				if (gridState != null && contactKey != "" && contactKey != "0" && contactKey != "1")
					gridState.SelectRowByKey(Convert.ToInt32(contactKey), true);
			}
			else
			{

				// Without an argument, the selected row's key is used, and an empty key stops here
				// with a message.
				GridState objGridState = (GridState)GetControlValue(GetDecoratedName(CONTROL_GRID_CONTACT_LIST));
				if (objGridState != null)
				{
					contactKey = Convert.ToString(objGridState.SelectedKey);
					if (contactKey == "")
					{
						OpenMessageBox("Select a row from the grid.");
						return result;
					}
				}
			}


			// Call Update applet
			CallChildApplet("Welririx.Resources.UpdateContactApplet",
				new EventDelegate(BackFromUpdate),
				new object[] { "Open Contact Information", contactKey });


			return result;
		}

		/// <summary>
		/// Opens the contact in the update applet only when a key is passed; with no arguments
		/// nothing happens.
		/// </summary>
		public Result OpenContactViewer(params object[] args)
		{
			Result result = Result.Success;
			if (args.Length > 0)
			{
				String contactKey = Convert.ToString(args[0]);
				CallChildApplet("Welririx.Resources.UpdateContactApplet",
					new EventDelegate(BackFromUpdate),
					new object[] { contactKey });
			}
			return result;
		}

		/// <summary>
		/// The parameter, obj, contains information that is needed to refresh the screen after
		/// editing an identity record can return from a different applet and we end up here
		/// </summary>
		/// <param name="obj"></param>
		public Result BackFromUpdate(params object[] obj)
		{
			// The returned value is read and cleared so it does not carry over to the next child
			// return.
			GetStateValue("ReturnedValue");
			ClearStateValue("ReturnedValue");
			Result result = Result.Success;
			// get the current values of search criteria

			bool isContractor = (bool)GetControlValue("_cbIsContractor");
			bool isLicensed = (bool)GetControlValue("_cbIsLicensed");

			// The search is rerun with the current checkboxes so edits made in the child applet
			// show in the grid.
			result = PerformSearch(isContractor, isLicensed);

			// Based on the history of this module, the updateserviceApplet returns 3 objects back to this point
			if (((obj.GetLength(0) == 3) && (obj[2] is IContact)))
			{
				// Only a three-item return whose third item is an IContact closes the search,
				// handing that contact back to the caller.
				result = CloseModalView(obj[2]);
			}

			return result;
		}

		/// <summary>
		/// Returns the first control key ending with sName in enumeration order, or an empty string
		/// if none matches.
		/// </summary>
		private string GetControlName(string sName)
		{
			string sValue = "";
			// find the control whose key ends with the passed string
			IDictionaryEnumerator en = VContext.ControlValues.GetEnumerator();
			// have to make sure control values is not null
			if (en != null)
			{
				while (en.MoveNext())
				{
					if (en.Key.ToString().EndsWith(sName))
					{
						sValue = en.Key.ToString();
						break;
					}
				}
			}
			return sValue;
		}
		#endregion

		/// <summary>
		/// Replaces the phone masks with plain digit placeholders for foreign numbers; the commands
		/// are queued on the page.
		/// </summary>
		public Result CheckForeign()
		{
			Result res = Result.Success;

			// phone numbers are unlimited foreign
			Page.AddCommand(new CmdSetControlAttribute("ebDayPhone", "MaskFormat", "####################"));
			Page.AddCommand(new CmdSetControlAttribute("ebEveningPhone", "MaskFormat", "####################"));
			Page.AddCommand(new CmdSetControlAttribute("ebMobilePhone", "MaskFormat", "###############"));

			return res;
		}

		public Result UncheckForeign()
		{
			// The domestic mask is the concatenation of the four phone patterns from the
			// configured culture.
			string PhoneNumberMask = Welririx.Core.ServerApplication.SysConfig.Config.CultureInfo.PhoneAreaPattern +
				Welririx.Core.ServerApplication.SysConfig.Config.CultureInfo.PhonePrefixPattern +
				Welririx.Core.ServerApplication.SysConfig.Config.CultureInfo.PhoneSuffixPattern +
				Welririx.Core.ServerApplication.SysConfig.Config.CultureInfo.PhoneExtensionPattern;

			Result res = Result.Success;

			// The same three phone controls changed by CheckForeign get the domestic mask back.
			Page.AddCommand(new CmdSetControlAttribute("ebDayPhone", "MaskFormat", PhoneNumberMask));
			Page.AddCommand(new CmdSetControlAttribute("ebEveningPhone", "MaskFormat", PhoneNumberMask));
			Page.AddCommand(new CmdSetControlAttribute("ebMobilePhone", "MaskFormat", PhoneNumberMask));

			return res;
		}
	}
}
