/*
 * Modal applet that links one identity to another as a duplicate or an alias. InitView puts the
 * source identity, the primary of the given link as destination, and a fresh IdentityDuplicate
 * into CompList, then opens the page, and InitialLoad fills the type dropdown and the primary
 * radio buttons. UpdateDuplicate first tries to resolve a typed destination name to one stored
 * identity, falls back to the lookup applet, and refuses a link of an identity to itself.
 * SaveChanges then sets the link's direction and kind, verifies it and closes the view, handing
 * back "Add" with the link.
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
	public class UpdateDuplicateApplet: InfoViewerApplet
	{
        #region User Code
        private IIdentityDuplicate Duplicate 
		{
            get { return (IIdentityDuplicate)CompList.GetByID("Duplicate"); }
		}

		private IContactIdentity Source 
		{
            get { return (IContactIdentity)CompList.GetByID("SourceIdentity"); }
		}

		private IContactIdentity Destination 
		{
            get { return (IContactIdentity)CompList.GetByID("DestinationIdentity"); }
		}

		private IContactIdentity EditingIdentity
		{
			// Always the destination, so the name search and dirty checks in UpdateDuplicate act
			// on the destination and never on the source.
			get {return Destination;}
		}

		protected override string PageUrl 
		{
			get { return PagePath + @"/UpdateDuplicate.aspx"; }
		}

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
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

		
		public Result InitView(IIdentityDuplicate duplicate, IContactIdentity identity)
		{
			Result result = Result.Success;	
			CompList.Add("SourceIdentity", identity);
			CompList.Add("DestinationIdentity", duplicate.PrimaryContact);			
			CompList.Add("Welririx.Resources.IdentityDuplicate", "Duplicate");			
			

			Duplicate.DuplicateContact = identity;
			Duplicate.IsAlias = duplicate.IsAlias;
			// Keeping the key lets Verify treat this link as replacing the stored link with the
			// same key instead of adding a second one.
			Duplicate.IdentityDuplicateKey = duplicate.IdentityDuplicateKey;
		
            OpenModalWindow(PageUrl, 640, 486, LoadLocalString("CreateDuplicateTitle"));
			return result;
		}

		protected override Result InitialLoad()		
		{
			Result result = Result.Success;	

			EditBox destinationName = ((EditBox)FindControl("_ebDestinationLastName"));
			destinationName.HasPopupButton = true;
			destinationName.Enabled = true;
			((EditBox)FindControl("_ebDestinationFirstName")).Enabled = true;
			((EditBox)FindControl("_ebDestinationMiddleName")).Enabled = true;

			string AliasDropdownChoice = LoadLocalString("AliasDropdownChoice");
			string DuplicateDropdownChoice = LoadLocalString("DuplicateDropdownChoice");

			DropDownBox ddDuplicateType = (DropDownBox) FindControl("_ddDuplicateType");
			
			
			ddDuplicateType.Items.Add(new DropDownItem(AliasDropdownChoice, "alias"));
			ddDuplicateType.Items.Add(new DropDownItem(DuplicateDropdownChoice, "duplicate"));
			
			RadioButton SourcePrimary = (RadioButton) FindControl("_rbSourcePrimary");
			RadioButton DestinationPrimary = (RadioButton) FindControl("_rbDestinationPrimary");

			SourcePrimary.Checked = false;
			// Destination is primary by default, which matches InitView, where the source is set
			// as the duplicate.
			DestinationPrimary.Checked = true;
            

			UpdateToPage();
			return result;
		}

		
		public Result UpdateDuplicate() 

		{

			Result result = ValidateSelectedIdentity();

			if (result.HasFailed)
			{
				return result;
			}

			// A destination that is still dirty or null after the search is not a single stored
			// identity, so the lookup opens instead of saving.
			if ( EditingIdentity.IsDirty() || EditingIdentity.IsNullRec )
			{
				return SelectDestinationIdentity();
			}
			if (Source.IdentityKey == Destination.IdentityKey)
			{
				return OpenMessageBox(LoadLocalString("MsgReflexiveRelationship"));
			}
			return SaveChanges();
		}

		private Result SaveChanges()
		{
			Result result = Result.Success;	


			// The checked radio button decides the direction, which overrides the one set in
			// InitView.
			if ((bool) GetControlValue("_rbSourcePrimary"))
			{
				Duplicate.DuplicateContact = Destination;
				Duplicate.PrimaryContact = Source;
			}
			else
			{
				Duplicate.DuplicateContact = Source;
				Duplicate.PrimaryContact = Destination;
			}

			string ddDupType = GetControlValue("_ddDuplicateType") as string;
			// Any value other than "alias", null included, makes the link a duplicate.
			switch (ddDupType)
			{
				case "alias":
					Duplicate.IsAlias = true;
					break;
				default:
					Duplicate.IsAlias = false;
					break;
			}

			if (result.IsSuccess)
			{
				// Only the new link in linksToCheck is verified. existingLinks is not loaded here.
				IIdentityDuplicateCollection existingLinks = NewComponent("Welririx.Resources.IdentityDuplicateCollection") as IIdentityDuplicateCollection;
				IIdentityDuplicateCollection linksToCheck = NewComponent("Welririx.Resources.IdentityDuplicateCollection") as IIdentityDuplicateCollection;
				linksToCheck.Add( Duplicate );
				// Verify loads every stored link itself, so the new link is checked against the
				// stored links even though existingLinks is empty.
				result = IdentityDuplicate.VerifyCanAddLinks( this.CurrentUser, existingLinks, linksToCheck );
				if ( result.HasFailed )
				{
					// Only these three codes get a message box. Any other failure is returned to
					// the caller unchanged.
					switch (result.Code)
					{
						case IdentityDuplicate.SelfLinkCode:
							result = OpenMessageBox( LoadLocalString( "MsgReflexiveDuplicates",typeof(UpdateIdentityApplet) ) );
							break;
						case IdentityDuplicate.TwoPrimariesCode:
							result = OpenMessageBox( LoadLocalString( "MsgTwoPrimaryDuplicates",typeof(UpdateIdentityApplet) ) );
							break;
						case IdentityDuplicate.CircularCode:
							result = OpenMessageBox( LoadLocalString( "MsgDuplicateCircularity",typeof(UpdateIdentityApplet) ) );
							break;
					}
				}
				else
				{
					// The result of closing is not kept. On this path the success returned by
					// VerifyCanAddLinks is what comes back.
					CloseModalView(true, "Add", Duplicate);
				}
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

			// The lookup is prefilled with the destination's name parts, and it also gets the key
			// of the link's current duplicate contact.
			return CallChildApplet("Welririx.Resources.LookupContactIdentityApplet", new Welririx.UI.Web.Events.EventDelegate(OnSetDestinationIdentity), 
				lastName, firstName, middleName, LoadLocalString("SelectContactTitle"), Duplicate.DuplicateContact.IdentityKey);
		}

		public Result OnSetDestinationIdentity(params object[] args)
		{
			// The key must arrive as a string in the first argument, and int.Parse throws if it is
			// not numeric.
			int identityKey = int.Parse((string) args[0]); 

			Destination.IdentityKey = identityKey;
			Destination.Load();

			// Shows the newly chosen destination's name beside the source's.
			UpdateToPage();
			return Result.Success;
		}

		private void UpdateToPage() 
		{
			SetControlValue("_ebSource2", Source.GetPrettyName()); 
			SetControlValue("_ebDestination2", Destination.GetPrettyName());

		}

		

		private Result ValidateSelectedIdentity()
		{
			Result result = Result.Success;

			// Only a destination edited by typing is searched. Each non-empty name part adds a
			// starts-with condition and empty parts add none. For example, last name "Sm" with the
			// other parts empty matches every identity whose last name starts with "Sm". Exactly
			// one match is adopted, while zero or several leave the typed values as they are.
			if (EditingIdentity.IsDirty())
			{
				string lastName = EditingIdentity.LastName;
				string firstName = EditingIdentity.FirstName;
				string middleName = EditingIdentity.MiddleName;

				DBOperativeCollection where = new DBOperativeCollection();
				if(lastName != string.Empty)
					where.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.LastName", ComparisonOperator.StartsWith, lastName));
				if(firstName != string.Empty)
					where.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.FirstName", ComparisonOperator.StartsWith, firstName));
				if(middleName != string.Empty)
					where.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.MiddleName", ComparisonOperator.StartsWith, middleName));
							


				IContactIdentityCollection identities = (IContactIdentityCollection) NewComponent("Welririx.Resources.ContactIdentityCollection");
				identities.Clear();
				result = identities.Load(where);

				if (identities.Count == 1)
				{
					EditingIdentity.IdentityKey = ((IContactIdentity)identities[0]).IdentityKey;
					EditingIdentity.Load();
				}
			}

			return result;
		}

		#endregion
		
	}
}
