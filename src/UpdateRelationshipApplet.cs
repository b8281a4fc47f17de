/*
 * Drives a modal dialog that creates or edits a relationship between two contact identities.
 * InitView registers both identities and a fresh relationship component in CompList, copies the
 * caller's values into it and opens the page. _IsNew and _IsSource survive postbacks only through
 * the save, retrieve and clean-up state overrides. When the user confirms, UpdateRelationship
 * resolves the editable identity by name or through a lookup child applet, rejects self-relations
 * and missing relationship types, and closes the dialog with "Add" or "Replace". The editable side
 * is the destination when _IsSource is true and the source otherwise.
 */
using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Utils;
using Welririx.UI.WebAppUtils;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.ComponentAdapter;
using Welririx.CASSValidation;			
using Welririx.LegacyUI;

namespace Welririx.Resources
{
	public class UpdateRelationshipApplet: InfoViewerApplet
	{
        #region User Code

        /// <summary>
        /// Returns whatever component is registered under "Relationship"; InitView registers it, so
        /// reading this before InitView fails the cast or returns nothing usable.
        /// </summary>
        private IIdentityRelationship Relationship 
		{
            get {return (IIdentityRelationship)CompList.GetByID("Relationship");}
		}

		/// <summary>
		/// The passed relationship is not registered itself: a new IdentityRelationship component
		/// is added and each field is copied into it, so edits in the dialog do not touch the
		/// caller's object until it is handed back on close.
		/// </summary>
		public Welririx.Core.Result InitView(bool isNew, IIdentityRelationship relationship, bool isSource)
		{
			Result result = Result.Success;	
			_IsNew = isNew;
			_IsSource = isSource;

			string title = LoadLocalString(_IsNew ? "CreateRelationshipTitle" : "UpdateRelationshipTitle");

			CompList.Add("SourceIdentity", relationship.Source);
			CompList.Add("DestinationIdentity", relationship.Destination);			
			CompList.Add("Welririx.Resources.IdentityRelationship", "Relationship");			
			
			Relationship.SourceRelationship = relationship.SourceRelationship;
			Relationship.DestinationRelationship = relationship.DestinationRelationship;
			Relationship.Source = relationship.Source;
			Relationship.Destination = relationship.Destination;
			Relationship.ExpireDate = relationship.ExpireDate;
			Relationship.EffectiveDate = relationship.EffectiveDate;
			Relationship.Comments = relationship.Comments;
			Relationship.IdentityRelationshipKey = relationship.IdentityRelationshipKey;
		
			// The title chosen above depends on isNew: the create title for a new relationship,
			// the update title otherwise.
			OpenModalWindow(PageUrl, 640, 486, title);
			return result;		
		}

		protected override string PageUrl 
		{
			get { return PagePath + @"/UpdateRelationship.aspx"; }
		}

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			return result;	
		}

		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();

			// These keys must match the ones in SaveStateSettings and CleanUpStateSettings;
			// "CURRENT_ACTION" holds _IsNew, and the bool casts expect values saved by an earlier
			// request.
			_IsNew = (bool)GetStateValue("CURRENT_ACTION"); 
			_IsSource = (bool)GetStateValue("IsSource"); 
			return result;		
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
			SaveStateValue("CURRENT_ACTION", _IsNew);
			SaveStateValue("IsSource", _IsSource);
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("CURRENT_ACTION");
			ClearStateValue("IsSource");
		}
				
		protected override Result InitialLoad()		
		{
			Result result = Result.Success;	

			// Only the editable side's name boxes are enabled and given a popup button; with
			// _IsSource true the source stays fixed and the destination can be typed or looked up.
			if (_IsSource)
			{
				EditBox destinationName = ((EditBox)FindControl("_ebDestinationLastName"));
				destinationName.HasPopupButton = true;
				destinationName.Enabled = true;
				((EditBox)FindControl("_ebDestinationFirstName")).Enabled = true;
				((EditBox)FindControl("_ebDestinationMiddleName")).Enabled = true;
			}
			else
			{
				EditBox sourceName = ((EditBox)FindControl("_ebSourceLastName"));
				sourceName.HasPopupButton = true;
				sourceName.Enabled = true;
				((EditBox)FindControl("_ebSourceFirstName")).Enabled = true;
				((EditBox)FindControl("_ebSourceMiddleName")).Enabled = true;
			}

			// The licensed-contact option applies only to new relationships, so it is hidden when
			// editing and read only on the new path in SaveChanges.
			if (!_IsNew)
			{
				((CheckBox)FindControl("_cbAlsoAddLicensedContact")).Visible = false;
			}

			UpdateToPage();
			return result;
		}

		public Result OnNameFieldChanged()
		{
			UpdateToPage();
			return Result.Success;
		}

		public Result UpdateRelationship() 
		{
			Result result = ValidateSelectedIdentity();

			if (result.HasFailed)
			{
				return result;
			}

			// If the typed name is still dirty or the identity is empty after
			// ValidateSelectedIdentity, the lookup applet is opened instead of saving; the save
			// resumes only when the user confirms again.
			if ( EditingIdentity.IsDirty() || EditingIdentity.IsNullRec )
			{
				if (_IsSource)
				{
					return SelectDestinationIdentity();
				}
				else
				{
					return SelectSourceIdentity();
				}
			}

			// Equal keys mean a contact related to itself; the message box result is returned and
			// nothing is saved.
			if (Source.IdentityKey == Destination.IdentityKey)
			{
				return OpenMessageBox(LoadLocalString("MsgReflexiveRelationship"));
			}

			if (Relationship.SourceRelationship.IsNullRec)
			{
				return OpenMessageBox(LoadLocalString("MsgMissingRelationship"));
			}

			if (Relationship.DestinationRelationship.IsNullRec)
			{
				return OpenMessageBox(LoadLocalString("MsgMissingRelationship"));
			}

			return SaveChanges();
		}

		private Result SaveChanges()
		{
			Result result = Result.Success;
			
			Relationship.Source = Source;
			Relationship.Destination = Destination;

			// Reloads both relationship types by key so the full records, not just the keys,
			// travel back to the caller.
			Relationship.SourceRelationship.LoadByKey();
			Relationship.DestinationRelationship.LoadByKey();

			if (_IsNew)
			{
				bool alsoCreateLicensedContact = (bool) GetControlValueContaining("_cbAlsoAddLicensedContact");
				if (alsoCreateLicensedContact)
				{
					// Source provides the license and Destination is the licensee; the licensed
					// record goes back as an extra argument to the "Add" close.
					ILicensedRelationship licensed = NewComponent("Welririx.Resources.LicensedRelationship") as ILicensedRelationship;
					licensed.LicenseProvidedFor = Source;
					licensed.Licensee = Destination;
					CloseModalView(true, "Add", Relationship, licensed);
				}
				else
				{
					CloseModalView(true, "Add", Relationship);
				}
			}
			else
			{
				CloseModalView(true, "Replace", Relationship);
			}

			return result;
		}

		public Result CancelChanges() 
		{
			return CloseModalView();
		}

		public Result SelectDestinationIdentity() 
		{
			string lastName = Destination.LastName;
			string firstName = Destination.FirstName;
			string middleName = Destination.MiddleName;

			// The current name parts seed the lookup, and the fixed source's key is passed along
			// with them; the chosen key comes back through OnSetDestinationIdentity.
			return CallChildApplet("Welririx.Resources.LookupContactIdentityApplet", new Welririx.UI.Web.Events.EventDelegate(OnSetDestinationIdentity), 
				lastName, firstName, middleName, LoadLocalString("SelectContactTitle"), Source.IdentityKey);
		}

		public Result SelectSourceIdentity() 
		{
			string lastName = Source.LastName;
			string firstName = Source.FirstName;
			string middleName = Source.MiddleName;

			return CallChildApplet("Welririx.Resources.LookupContactIdentityApplet", new Welririx.UI.Web.Events.EventDelegate(OnSetSourceIdentity), 
				lastName, firstName, middleName, LoadLocalString("SelectContactTitle"), Destination.IdentityKey);
		}

		public Result OnSetDestinationIdentity(params object[] args)
		{
			// args[0] must be the identity key as a numeric string; int.Parse throws on anything
			// else.
			int identityKey = int.Parse((string) args[0]); 

			Destination.IdentityKey = identityKey;
			Destination.Load();

			UpdateToPage();
			return Result.Success;
		}

		public Result OnSetSourceIdentity(params object[] args)
		{
			int identityKey = int.Parse((string) args[0]); 

			Source.IdentityKey = identityKey;
			Source.Load();

			UpdateToPage();
			return Result.Success;
		}

		/// <summary>
		/// Refreshes the display boxes from the components; called after initial load, name changes
		/// and each lookup, so the page reflects the current CompList state.
		/// </summary>
		private void UpdateToPage() 
		{
			SetControlValue("_ebSource2", Source.GetPrettyName()); 
			SetControlValue("_ebDestination2", Destination.GetPrettyName());
			SetControlValue("_ebSourceType", Relationship.SourceRelationship.Code);
			SetControlValue("_ebDestinationType", Relationship.DestinationRelationship.Code);
		}

		/// <summary>
		/// Both default to true and are set by InitView; on later requests their values come from
		/// RetrieveStateSettings.
		/// </summary>
		private bool _IsNew = true;
		private bool _IsSource = true;

		private Result ValidateSelectedIdentity()
		{
			Result result = Result.Success;

			if (EditingIdentity.IsDirty())
			{
				string lastName = EditingIdentity.LastName;
				string firstName = EditingIdentity.FirstName;
				string middleName = EditingIdentity.MiddleName;

				DBOperativeCollection filters = new DBOperativeCollection();
				// Only non-empty name parts become StartsWith filters; for example last name "Sm"
				// with empty first and middle names yields one LastName filter.
				if(lastName != string.Empty)
					filters.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.LastName", ComparisonOperator.StartsWith, lastName));
				if(firstName != string.Empty)
					filters.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.FirstName", ComparisonOperator.StartsWith, firstName));
				if(middleName != string.Empty)
					filters.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.MiddleName", ComparisonOperator.StartsWith, middleName));
							


				IContactIdentityCollection identities = (IContactIdentityCollection) NewComponent("Welririx.Resources.ContactIdentityCollection");
				identities.Clear();
				result = identities.Load(filters);

				// Only an exact single match is adopted; with zero or several matches, for example
				// two contacts starting with "Sm", the identity stays dirty and UpdateRelationship
				// falls through to the lookup.
				if (identities.Count == 1)
				{
					EditingIdentity.IdentityKey = ((IContactIdentity)identities[0]).IdentityKey;
					EditingIdentity.Load();
				}
			}

			return result;
		}

		private IContactIdentity Source 
		{
            get {return (IContactIdentity)CompList.GetByID("SourceIdentity");}
		}

		private IContactIdentity Destination 
		{
            get {return (IContactIdentity)CompList.GetByID("DestinationIdentity");}
		}

		/// <summary>
		/// Returns the side the user edits: Destination when _IsSource is true, Source otherwise.
		/// </summary>
		private IContactIdentity EditingIdentity 
		{
			get 
			{
				if (!_IsSource)
				{
					return Source;
				}
				else
				{
					return Destination;
				}
			}
		}
		#endregion
		
	}
}
