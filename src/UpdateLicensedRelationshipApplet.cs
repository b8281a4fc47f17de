using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Resources
{
	/// <summary>
	/// Popup that creates or edits a licensing relationship between a parent identity
	/// (LicenseProvidedFor) and a child identity (Licensee), returning the result to the caller on
	/// close.
	/// </summary>
	public class UpdateLicensedRelationshipApplet : InfoViewerApplet
	{
		/// <summary>
		/// Persisted across postbacks as CURRENT_ACTION; decides whether the caller receives "Add"
		/// or "Replace".
		/// </summary>
		private bool _IsNew = true;
		#region	Private Properties ...

		private ILicensedRelationship Relationship
		{
			get { return (ILicensedRelationship)CompList.GetByID("Relationship"); }
		}
		private IContactIdentity ParentIdentity
		{
			get { return (IContactIdentity)CompList.GetByID("SourceIdentity"); }
		}
		private IContactIdentity ChildIdentity
		{
			get { return (IContactIdentity)CompList.GetByID("DestinationIdentity"); }
		}




		#endregion


		#region Overridden from VisualApplet

		protected override string PageUrl
		{
			get { return base.PagePath + "/UpdateLicensedRelationship.aspx"; }
		}

		protected override Result SetDefaultValues()
		{
			Result res = base.SetDefaultValues();

			return res;
		}

		/// <summary>
		/// Restore state moniker values
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			Result res = base.RetrieveStateSettings();

			// Cast assumes SaveStateSettings has already stored CURRENT_ACTION; a missing value
			// would fail the unboxing.
			_IsNew = (bool)GetStateValue("CURRENT_ACTION");

			return res;

		}

		/// <summary>
		/// Save off state moniker values
		/// </summary>
		/// <param name="final"></param>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);

			this.SaveStateValue("CURRENT_ACTION", _IsNew);
		}
		/// <summary>
		/// Clear state moniker values
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue("CURRENT_ACTION");
		}




		#endregion

		/// <summary>
		/// relationship must be non-null; its two identities become the screen's source and
		/// destination, and its fields are copied into a fresh "Relationship" component so edits
		/// stay off the caller's object until save.
		/// </summary>
		public Result InitView(bool isNew, ILicensedRelationship relationship)
		{
			Result res = Result.Success;

			_IsNew = isNew;

			string title = LoadLocalString(isNew ? "CreateRelationshipTitle" : "UpdateRelationshipTitle");

			CompList.Add("SourceIdentity", relationship.LicenseProvidedFor);
			CompList.Add("DestinationIdentity", relationship.Licensee);

			// Must follow the CompList.Add calls above and precede the assignments below, since
			// Relationship reads this entry.
			CompList.Add("Welririx.Resources.LicensedRelationship", "Relationship");
			Relationship.LicenseProvidedFor = relationship.LicenseProvidedFor;
			Relationship.Licensee = relationship.Licensee;
			Relationship.ExpireDate = relationship.ExpireDate;
			Relationship.EffectiveDate = relationship.EffectiveDate;
			Relationship.LicensedRelationshipKey = relationship.LicensedRelationshipKey;
			// 640 by 486 is the popup size in pixels; the title depends on isNew.
			OpenModalWindow(this.PageUrl, 640, 486, title);

			return res;
		}

		protected override Result InitialLoad()
		{
			Result res = Result.Success;

			// never a "New" contact when looking at this screen
			((EditBox)FindControl("_ebDestinationLastName")).HasPopupButton = true;
			((EditBox)FindControl("_ebDestinationLastName")).Enabled = true;
			((EditBox)FindControl("_ebDestinationFirstName")).Enabled = true;
			((EditBox)FindControl("_ebDestinationMiddleName")).Enabled = true;


			UpdateToPage();

			return res;
		}

		public Result OnNameFieldChanged()
		{
			UpdateToPage();

			return Result.Success;
		}


		/// <summary>
		/// Order matters: resolve the typed names first, send the user to the lookup if the
		/// destination is still unresolved, then refuse a self-link, and only then save.
		/// </summary>
		public Result UpdateRelationship()
		{
			Result res = ValidateSelectedIdentity();

			if (res.HasFailed)
			{
				return res;
			}

			// When the user clicks "Update" in the popup, this event logic will execute.
			// 
			// First, lets see if the user has already selected a new destination identity...

			if ((ChildIdentity.IsDirty()) || (ChildIdentity.IsNullRec))
			{
				// A dirty identity here means the names matched zero or several contacts, so the
				// user must pick one explicitly.
				return SelectDestinationIdentity();
			}

			// A contact may not be related to itself

			if (ParentIdentity.IdentityKey == ChildIdentity.IdentityKey)
			{
				// Compares keys, not names, so two distinct contacts with identical names are
				// still allowed.
				return OpenMessageBox(LoadLocalString("MsgReflexiveRelationship"));
			}

			// Lets go ahead and save this relationship...

			return SaveChanges();
		}

		private Result SaveChanges()
		{
			Result res = Result.Success;

			// Reassigned on every save so the returned relationship carries the identities chosen
			// on this screen, not the ones passed to InitView.
			Relationship.LicenseProvidedFor = ParentIdentity;
			Relationship.Licensee = ChildIdentity;

			if (!_IsNew)
			{
				// update was clicked
				CloseModalView(true, new object[] { "Replace", Relationship });
			}
			else
			{
				// close with new changes and send them back
				CloseModalView(true, new object[] { "Add", Relationship });	
			}

			return res;
		}

		public Result CancelChanges()
		{
			return CloseModalView();
		}

		#region Lookup support

        /// <summary>
        /// Passes the parent's key so the lookup can leave the parent out of its results.
        /// </summary>
        public Result SelectDestinationIdentity()
		{
			
            string last  = ChildIdentity.LastName;
            string first  = ChildIdentity.FirstName;
            string middle = ChildIdentity.MiddleName;

            return CallChildApplet("Welririx.Resources.LookupContactIdentityApplet", new EventDelegate(OnSetDestinationIdentity),
                new object[] { last, first, middle, LoadLocalString("SelectContactTitle"), ParentIdentity.IdentityKey });
		}
        
		#endregion
		/// <summary>
		/// args[0] is the selected contact's identity key as a string; int.Parse throws if it is
		/// not numeric.
		/// </summary>
		public Result OnSetDestinationIdentity(params object[] args)
		{
		
			string ident = (string)args[0];    // the primary key!

            ChildIdentity.IdentityKey = int.Parse(ident);
            ChildIdentity.Load();



			UpdateToPage();

			return Result.Success;

		}

        private void UpdateToPage()
		{
		}

		/// <summary>
		/// Resolves typed names to a key only when exactly one contact matches; zero or many leaves
		/// the identity dirty for UpdateRelationship to handle.
		/// </summary>
		private Result ValidateSelectedIdentity()
		{
			Result res = Result.Success;

			// It should be fine to do a lookup here, and guarantee success at the
			// Lookup if there is an entry, or a save action if there is not...


			string last = ChildIdentity.LastName;
			string first = ChildIdentity.FirstName;
			string middle = ChildIdentity.MiddleName;


			// Lets lookup the IdentityKey based on the names provided.

			if (ChildIdentity.IsDirty())
			{
				DBOperativeCollection where = new DBOperativeCollection();

				// Blank name parts are skipped; with all three blank the where list is empty.
				if (last != string.Empty)
					where.Add(new IDOperativeByCommonID("Resources",
						"ContactIdentity.LastName", ComparisonOperator.Like, last));
				if (first != string.Empty)
					where.Add(new IDOperativeByCommonID("Resources",
						"ContactIdentity.FirstName", ComparisonOperator.Like, first));
				if (middle != string.Empty)
					where.Add(new IDOperativeByCommonID("Resources",
						"ContactIdentity.MiddleName", ComparisonOperator.Like, middle));

				IContactIdentityCollection contIdentColl = (IContactIdentityCollection)NewComponent("Welririx.Resources.ContactIdentityCollection");
				contIdentColl.Clear();
				res = contIdentColl.Load(where);

				// Several matches are treated like none, so no contact is picked by guess.
				if (contIdentColl.Count == 1)
				{
					ChildIdentity.IdentityKey = ((IContactIdentity)contIdentColl[0]).IdentityKey;
					ChildIdentity.Load();
				}
			}


			return res;
		}
	}
}
