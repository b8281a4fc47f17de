/*
 * Child applet behind the contact identity search window. InitView copies the three names it
 * receives onto its own ContactIdentity component and opens ContactIdentitySearch.aspx as a modal
 * window. InitialLoad searches stored identities by those names, copies each one into a six-column
 * DataTable and adds the table to the ContactList grid. Select closes the window and returns the
 * grid's GridState; Add opens UpdateIdentityApplet and, when that returns a key, closes the window
 * and returns the key instead.
 */
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Security.Data;
using Welririx.Security.Business;
using Welririx.UI.Common.PortletCatalog;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Layouts;
using Welririx.UI.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace Welririx.Resources
{
	/// <summary>
	/// Summary description for ContactIdentitySearchAddApplet.
	/// </summary>
	public class ContactIdentitySearchAddApplet:ChildVisualApplet
	{
		#region Members

		/// <summary>
		/// Component id shared by SetDefaultValues, InitView, OnClickAdd and LoadContactDataTable.
		/// </summary>
		private const string m_CONTACTIDENTITY			= "ContactIdentity";

		private const string m_CONTACTIDENTITYMoniker	= "Welririx.Resources.ContactIdentity";
		private const string m_ContactIdentitysMoniker	= "Welririx.Resources.ContactIdentityCollection";
		private const string m_UPDATEIDENTITYAPPLETMoniker = "Welririx.Resources.UpdateIdentityApplet";
		private const string m_CONTACTIDENTITYSEARCHPage = "ContactIdentitySearch.aspx";

		private const string m_CONTACTLISTGrid = "ContactList";
		/// <summary>
		/// Width and height handed to OpenModalWindow for the search window.
		/// </summary>
		private const int m_PAGEWIDTH = 640;
		private const int m_PAGEHEIGHT = 525;

		#endregion Members
		#region Page URL
 
		protected override string PageUrl 
		{
			get{return PagePath + "/" + m_CONTACTIDENTITYSEARCHPage;}
		} 
		#endregion Page URL
		public struct ResultCodesApplet
		{
			/// <summary>
			/// Codes for this applet's error results; the leading zeros are plain decimal, so the
			/// values are 0, 1 and 2.
			/// </summary>
			public const long NULLComponent = 00;
			public const long FAILEDOperation = 01;
			public const long NOTFoundControl = 02;
		}

		#region Default Values
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			//Load should always Add a component to the component list
			result += base.SetDefaultValues();

			// A new ContactIdentity is added only if the base defaults succeeded; a null from
			// NewComponent is reported as an error and leaves no component under the id.
			if ( result.IsSuccess )
			{
				//Add Component to Component list
				IContactIdentity ciContactIdentity = 
					NewComponent(m_CONTACTIDENTITYMoniker,this.CurrentUser) as IContactIdentity;

				if ( ciContactIdentity != null )
				{
					this.CompList.Add(ciContactIdentity,m_CONTACTIDENTITY);
				}
				else
				{
					result += new Result(this,
						ResultCodesApplet.NULLComponent,
						ResultSeverity.Error,
						"Contact Identity object found null in SetDefaultValues().");
				}
			}		
			return result;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
		}
		#endregion Default Values	

		#region InitView Method
		/// <summary>
		/// Loads the key combination of Last name, First name, Middle Name
		/// </summary>
		public Result InitView(string p_sLastName,string p_sFirstName, string p_sMiddleName)
		{
			Result result = Result.Success;

			IContactIdentity ciContactIdentity = 
				this.CompList.GetByID(m_CONTACTIDENTITY) as IContactIdentity;

			// The names are stored on the component so that LoadContactDataTable later searches by
			// them.
			if (ciContactIdentity != null)
			{
				ciContactIdentity.LastName = p_sLastName;
				ciContactIdentity.FirstName = p_sFirstName;
				ciContactIdentity.MiddleName = p_sMiddleName;

				string sTitle = NullDefault.StringDefault;

				// Load the page title
				result = ServerApplication.Strings.LoadLocalString(
					ref sTitle,
					this,
					"PageTitle");

				// Open the identity search window
				result = this.OpenModalWindow(this.PageUrl,m_PAGEWIDTH,m_PAGEHEIGHT,sTitle);
			}
			else
			{
				result += new Result(this,
					ResultCodesApplet.NULLComponent,
					ResultSeverity.Error,
					"Contact Identity object found null in InitView().");
			}
			return result;
		}
		#endregion InitView Method

		#region Initial Load and Save
		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			// Rows are built only after the base load succeeds; any failure inside LoadSearchGrid
			// is added to the returned result.
			result += base.InitialLoad();

			if ( result.IsSuccess )
			{
				// Load the contact list
				result += LoadSearchGrid();
			}
		
			return result;
		}
		#endregion Initial Load and Save

		#region OnClick Methods

		/// <summary>
		/// This method handles the select button when selecting a contact
		/// from the list in the contact identity
		/// </summary>
		public Result OnClickSelect()
		{
			Result result = Result.Success;

			// Passing the default key makes OnCloseApplet close with the grid's GridState, from
			// which the caller reads the selected key.
			result += OnCloseApplet(NullDefault.IntDefault);

			return result;
		}

		public Result SelectRecord()
		{
			// Closes the same way as OnClickSelect.
			Result result = Result.Success;

			result += OnCloseApplet(NullDefault.IntDefault);

			return result;
		}

		public Result OnClickAdd() 
		{

			Result result = Result.Success;
			
			IContactIdentity ciContactIdentity = 
				this.CompList.GetByID(m_CONTACTIDENTITY) as IContactIdentity;

			// UpdateIdentityApplet is opened with the current names and answers through
			// CloseDelegate.
			if (ciContactIdentity != null)
			{
				//open update identity applet
				result += CallChildApplet(m_UPDATEIDENTITYAPPLETMoniker,
					new EventDelegate(this.CloseDelegate),
					ciContactIdentity.FirstName,
					ciContactIdentity.LastName,
					ciContactIdentity.MiddleName);

			}
			else
			{
				result += new Result(this,
					ResultCodesApplet.NULLComponent,
					ResultSeverity.Error,
					"Contact Identity object found null in OnClickAdd().");
			}
			return result;
		}

		public Result CloseDelegate(params object [] args)
		{
			Result result = Result.Success;

			// The identity editor returns the new identity's key first. Without a key (the editor
			// was cancelled) the window stays open.
			if ( args.Length > 0 && Converter.CastToInt(args[0]) > NullDefault.IntDefault )
			{
				// Return the result
				result += OnCloseApplet(Converter.CastToInt(args[0])); 
			}

			return result;
		}

		#endregion OnClick Methods

		#region Private Utility Methods

		#region Search Grid
		private Result LoadSearchGrid()
		{
			Result result = Result.Success;

			// The table's columns are built, then it is filled and handed to the ContactList grid
			// control. If that control is not on the page, the grid's stored GridState, found by
			// name, receives the data instead; if neither exists, an error is returned.
			DataTable dtContactDetails = new DataTable();

			result += CreateContactDataTable(dtContactDetails);

			if ( result.IsSuccess )
			{
				result += LoadContactDataTable(dtContactDetails);
			}

			if ( result.IsSuccess )
			{
				Grid grdContactList = FindControl(m_CONTACTLISTGrid) as Grid;

				if (grdContactList != null)
				{
					grdContactList.AddData(dtContactDetails);

				}
				else
				{
					GridState GridList = GetControlValueContaining(m_CONTACTLISTGrid) as GridState;
					
					if (GridList != null)
					{
						GridList.AddData(dtContactDetails);
					}
					else
					{
						result += new Result(this,
							ResultCodesApplet.NOTFoundControl,
							ResultSeverity.Error,
							"Failed to find Contact List grid object in LoadSearchGrid().");
					}
				}
			}
			return result;
		}

		private Result CreateContactDataTable(DataTable p_dtContactDetails)
		{
			Result result = Result.Success;

			// Column order must match the positional values FillContactDataTable adds to each row:
			// key, last, first, middle, customer number, IDLast4.
			p_dtContactDetails.Columns.Add(new DataColumn("gcIdentityKey",typeof(int)));
			p_dtContactDetails.Columns.Add(new DataColumn("gcLastName",typeof(string)));
			p_dtContactDetails.Columns.Add(new DataColumn("gcFirstName",typeof(string)));
			p_dtContactDetails.Columns.Add(new DataColumn("gcMiddleName",typeof(string)));
			p_dtContactDetails.Columns.Add(new DataColumn("gcCustomerNumber",typeof(string)));
			p_dtContactDetails.Columns.Add(new DataColumn("gcLast4",typeof(string)));
			p_dtContactDetails.AcceptChanges();
			
			return result;
		}
		
		private Result LoadContactDataTable(DataTable p_dtContactDetails)
		{
			Result result = Result.Success;

			IContactIdentity ciIdentity = 
				this.CompList.GetByID(m_CONTACTIDENTITY) as IContactIdentity;

			IContactIdentityCollection ciCollection = 
				NewComponent(m_ContactIdentitysMoniker, this.CurrentUser) as IContactIdentityCollection;
			
			// Both the search-criteria component and a fresh collection are needed; if either is
			// missing, no rows are added and an error is returned.
			if ( ciIdentity != null && ciCollection != null )
			{
				result += ciCollection.LoadContactIdentities(
							ciIdentity.FirstName,
							ciIdentity.LastName,
							ciIdentity.MiddleName,
							true);

				if ( result.IsSuccess )
				{
					// Each identity becomes one row; a failed row adds an error to the result, but
					// the loop goes on with the rest.
					foreach ( IContactIdentity objContactIdentity in ciCollection )
					{
						result += FillContactDataTable(p_dtContactDetails,objContactIdentity);
					}
				}		
			}
			else
			{
				result += new Result(this,
					ResultCodesApplet.NULLComponent,
					ResultSeverity.Error,
					"Failed to find Contact Identity object in LoadContactDataTable().");
			}
			return result;
		}

		private Result FillContactDataTable(DataTable p_dtContactDetails, IContactIdentity p_objContactIdentity)
		{
			Result result = Result.Success;

			try
			{
				// Values must be type-compatible with the columns, for example IdentityKey with
				// the int column; an exception from Rows.Add becomes a FAILEDOperation error
				// instead of propagating.
				p_dtContactDetails.Rows.Add(new object[] { 
							p_objContactIdentity.IdentityKey,
							p_objContactIdentity.LastName,
							p_objContactIdentity.FirstName,
							p_objContactIdentity.MiddleName,
							p_objContactIdentity.CustomerNumber,
							p_objContactIdentity.IDLast4});
			}
			catch (Exception ex)
			{
				result += new Result(this,
					ResultCodesApplet.FAILEDOperation,
					ResultSeverity.Error,
					"Failed to load Contact Details object in FillContactDataTable().",
					ex);
			}

			return result;
		}
		#endregion Search Grid

		#region Close applet
		private Result OnCloseApplet(int p_iIdentityKey)
		{
			Result result = Result.Success;

		
			// Any key other than the default closes the window and returns that key, as after an
			// add; the default means a selection from the grid, so the grid state is returned.
			if (p_iIdentityKey != NullDefault.IntDefault)
			{
				// Return the result
				result += CloseModalView(true,p_iIdentityKey);			
			}
			else
			{	
				GridState GridList = GetControlValueContaining(m_CONTACTLISTGrid) as GridState;
					
				if (GridList != null)
				{
					result += CloseModalView(true,GridList);	
				}
				else
				{
					// Without the grid state there is nothing to return, so CloseModalView is not
					// called and an error is reported.
					result += new Result(this,
						ResultCodesApplet.NOTFoundControl,
						ResultSeverity.Error,
						"Failed to find Contact List grid object in OnCloseApplet().");						
				}
			}	
			return result;
		}
		#endregion Close applet
		#endregion Private Utility Methods
	}
}
