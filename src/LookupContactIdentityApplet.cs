/*
 * Runs a modal popup for picking a contact identity. InitView registers a search contact and a
 * results collection, seeds the search contact with names and a source identity key, and opens the
 * popup. InitialLoad and OnClickSearch both call LoadSearchGrid, which builds a filter from the
 * non-empty search fields, keeps only contacts that have not expired, excludes the source
 * identity, loads the collection and refreshes the grid. OnClickSelect closes the popup and
 * returns the selected row's identity key as a string, which a caller such as
 * UpdateLicensedRelationshipApplet parses in its callback.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Resources
{
	public class LookupContactIdentityApplet : ChildVisualApplet
	{
        /// <summary>
        /// Component-list IDs shared by InitView, which registers the components, and
        /// LoadSearchGrid, which reads them.
        /// </summary>
        private const string _SearchContactCompListId = "Contact";
        private const string _SearchResultsComplistId = "SearchResults";

		protected override string PageUrl
		{
            get
            {
                return PagePath + "/LookupContactIdentity.aspx";
            }
		}
		/// <summary>
		/// Only the base defaults are set here; the search components are registered in InitView.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result res = Result.Success;

			res += base.SetDefaultValues();

            return res;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
		}

        #region Display functions ...

        /// <summary>
        /// Callers pass the name parts and the identity to leave out of the results; the dialog
        /// title comes from the caller.
        /// </summary>
        public Result InitView(string lastName, 
            string firstName,
            string middleName,
            string dialogTitle, 
            int sourceIdentityKey
            
            )
        {
            Result res = Result.Success;

			CompList.Add("Welririx.Resources.Contact", _SearchContactCompListId);
			CompList.Add("Welririx.Resources.ContactCollection", _SearchResultsComplistId);

			// The source identity key set on this contact is later used to exclude that identity
			// from the results.
			IContact contact = (IContact)CompList.GetByID(_SearchContactCompListId);

            // Contact info used on search!
			contact.Identity.IdentityKey = sourceIdentityKey;
			contact.Identity.LastName = lastName;
			contact.Identity.FirstName = firstName;
			contact.Identity.MiddleName = middleName;

            // The result of opening the window is what InitView returns.
            res = OpenModalWindow(this.PageUrl, 674, 446, dialogTitle);
            

            return res;
        }
        #endregion

		protected override Result InitialLoad()
		{
			Result res = Result.Success;

			res += base.InitialLoad();

			if (res.IsSuccess)
			{
				res += LoadSearchGrid();
			}

			return res;
		}

        private Result LoadSearchGrid()
        {
            Result myResult = Result.Success;
            IContact contact = (IContact)CompList.GetByID(_SearchContactCompListId);
            // Clauses are combined as: a Like match on each non-empty field, AND (expire date null
            // OR later than now), AND an identity key different from the source key.
            DBOperativeCollection where = new DBOperativeCollection();

            // Contact info used on search!
			AddToWhere(where, "Identity.LastName", contact.Identity.LastName);
			AddToWhere(where, "Identity.FirstName", contact.Identity.FirstName);
			AddToWhere(where, "Identity.MiddleName", contact.Identity.MiddleName);
			AddToWhere(where, "City", contact.City);
			AddToWhere(where, "State", contact.State);
			AddToWhere(where, "DayPhone", contact.DayPhone);
			AddToWhere(where, "EveningPhone", contact.EveningPhone);
			AddToWhere(where, "PostalCode", contact.PostalCode);
			AddToWhere(where, "EMailAddress", contact.EMailAddress);

			// limit to contacts that have no expire date or have a expire date explicitly set
			// in the future
			DBOperativeCollection expireCollection = new DBOperativeCollection();
			// if expire date is null (operator 12)
			expireCollection.Add(new IDOperativeByCommonID("Resources", "Contact.ExpireDate",
				                                 ComparisonOperator.IsNull, "null"));
			// or the expire date is in the future (operator 1)
			expireCollection.Add(new IDOperativeByCommonID("Resources", "Contact.ExpireDate", 
				                                 ComparisonOperator.GreaterThan, ServerApplication.GetDateNow()));
			// put these two "or'ed" together and-ed with the rest of the clauses
			where.Add(new IDOpNestCollection(expireCollection, Concatinator.Or, Concatinator.And));

			// But we only want results I don't already know about
			where.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.IdentityKey",
					   ComparisonOperator.NotEqual, contact.Identity.IdentityKey));

			// Cleared before loading so that a repeated search through OnClickSearch starts from
			// an empty collection.
			IContactCollection contactColl = (IContactCollection)CompList.GetByID(_SearchResultsComplistId);
			contactColl.Clear();
            myResult = contactColl.Load(where);

            if (myResult.IsSuccess)
            {
                // With no grid state, the grid is not refreshed but the load result is still
                // returned.
                GridState grid = (GridState)GetControlValue("gdContacts");
                if (grid != null)
                {
                    myResult = grid.Refresh(true);
                }
            }
           
            return myResult;
        }

		/// <summary>
		/// Null and empty values add no clause; other values are trimmed, so "Smith " is matched as
		/// "Smith".
		/// </summary>
		private static void AddToWhere(DBOperativeCollection where, string columnName, string value)
		{
			if (value != null)
			{
				if (value != string.Empty)
				{
					where.Add(new IDOperativeByCommonID("Resources", 
						                             "Contact." + columnName,
						                             ComparisonOperator.Like, 
						                             value.Trim()));
				}
			}
		}

		public Result OnClickSelect()
        {
            Result myResult = Result.Success;
            // The first selected row's gIdentityKey cell is converted to a string before being
            // returned through CloseModalView.
            GridState grid = (GridState)GetControlValue("gdContacts");
            // With no grid state or no selected row the popup stays open and success is returned.
            if (grid != null && grid.SelectedRows.Count > 0)
            {
				// close with new changes and send them back
				myResult = base.CloseModalView(new object[] { System.Convert.ToString(grid.SelectedRows[0].Cells["gIdentityKey"].Value) });
            }
            return myResult;
        }

        /// <summary>
        /// Searches again with the values held in the search contact component.
        /// </summary>
        public Result OnClickSearch()
        {
            return LoadSearchGrid();
        }
	}
}
