/*
 * Loads the contact links for one address and splits them into two collections registered in
 * CompList. "Info" gets the links whose owner and occupant end dates are each either unset or
 * today or later, and "oldOwner" gets the rest. SetDefaultValues registers both collections, and
 * InitViewEx relies on that when it fetches them by ID. InitViewEx takes the key as a string or an
 * int, fills the two collections, and then hands over to the base initialisation.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Language;
using Welririx.Property;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Resources
{
	/////////////////////////////////////////////////////////////////////////////////
	///
	/// <summary>
	/// AddressContactApplet class for Contact
	/// </summary>
	///
	/////////////////////////////////////////////////////////////////////////////////
	/// 
	public class AddressContactApplet : BrowserDetailApplet
	{
        /// <summary>
        /// Address key read from the key passed to InitViewEx. It becomes PrimaryKey when at least
        /// one link is loaded.
        /// </summary>
        int			addrKey;

        protected override string PageUrl 
		{
			get{return this.PagePath + "/AddressContact.ascx";}
		} 

        public override bool AllowContManagementEdit
        {
            get { return false; }
        }

        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            // Both entries use the same component type and differ only by ID. InitViewEx looks
            // them up under the IDs "Info" and "oldOwner".
            CompList.Add("Welririx.Property.AddressContactLinkCollection", "Info");
            CompList.Add("Welririx.Property.AddressContactLinkCollection", "oldOwner");
            return result;        
        }

		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			return result;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
		}

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }

		public override Result InitViewEx(System.Object key, string id) 
		{
            Result result = Result.Success;
            // if initialize without a key, do nothing.
            if (key == null)
                return result;

            // A string key such as "42" is parsed to 42. A non-numeric string makes int.Parse
            // throw, and this method does not catch it.
            if (key is string)
                addrKey = int.Parse((string)key);
            else if (key is int)
                addrKey = (int)key;
            else
            {
                // Any other key type shows the localized "CheckKeysType" message and returns
                // NoDataFound without running base.InitViewEx.
                string errMsg = "";
                ServerApplication.Strings.LoadLocalString(ref errMsg, this, "CheckKeysType");
                base.OpenMessageBox(errMsg);
                result = Result.NoDataFound;
                return result;
            }
            

			AddressContactLinkCollection acoCol = (AddressContactLinkCollection)
				ServerApplication.NewComponent("Welririx.Property.AddressContactLinkCollection", null, CurrentUser);
			// If no component is created, the two collections keep their previous contents and
			// PrimaryKey is not reset.
			if (acoCol != null)
			{ 
                acoCol.Address  = addrKey;
                acoCol.Load();
                

                AddressContactLinkCollection infoCol = (AddressContactLinkCollection)CompList.GetByID("Info");
                AddressContactLinkCollection oldOwnerCol = (AddressContactLinkCollection)CompList.GetByID("oldOwner");
                // Clearing first keeps links from an earlier key out of both lists. The +=
                // accumulates results, so a failed Clear skips the split below.
                result += infoCol.Clear();
                result += oldOwnerCol.Clear();

				// PrimaryKey stays at the reset value unless links were loaded and both clears
				// succeeded.
				PrimaryKey = (int)ApplicationConstants.ResetForeignKey;
				if (result.IsSuccess && acoCol.Count > 0)
				{ 
                    DateTime dtToday = ServerApplication.GetDateToday();
                    DateTime DateNull = NullDefault.DateTimeDefault;
					// Show the primary contact whose address matches the primary contact address key.
                    PrimaryKey = addrKey; // this must be int, not string.
					foreach(AddressContactLink aco in acoCol)
                    {

                        // An unset end date equals NullDefault.DateTimeDefault and counts as still
                        // open. For example, a link with no owner end and an occupant end a week
                        // ahead goes to Info. A link whose owner end was yesterday goes to
                        // oldOwner whatever its occupant end is.
                        if ((aco.OwnerToDate.CompareTo(DateNull) == 0 && aco.OccupantToDate.CompareTo(DateNull) == 0) ||
                            (aco.OwnerToDate.CompareTo(dtToday) >= 0 && aco.OccupantToDate.CompareTo(dtToday) >= 0) ||
                            (aco.OwnerToDate.CompareTo(DateNull) == 0 && aco.OccupantToDate.CompareTo(dtToday) >= 0) ||
                            (aco.OwnerToDate.CompareTo(dtToday) >= 0 && aco.OccupantToDate.CompareTo(DateNull) == 0))
                        {
                            infoCol.Add(aco);
                        }
                        else
                        {
                            oldOwnerCol.Add(aco);   
                        }
                    }
				}
			}
            
			// call the base class method to execute the 
			// initialisation.
			result = base.InitViewEx(key, id);

			// This is the base initialisation's result; it replaces the Clear results accumulated
			// above.
			return result;
		}

		/// <summary>
		/// No checks are made, so validation always succeeds.
		/// </summary>
		public override Result OnValidate()
        {
            Result result = Result.Success;
			return result;
		}

	}
}
