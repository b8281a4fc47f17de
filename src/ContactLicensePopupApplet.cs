using System.Collections;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Collections;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.Search;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.Resources 
{
	public class ContactLicensePopupApplet : SearchApplet 
	{

		public ContactLicensePopupApplet() 
		{
		}


		/// <summary>
		/// Simply return the session key of the cont_id.
		/// </summary>
		protected string SessionIdentityKeyId 
		{
			// The key includes the view instance id, so two popups in one session each keep their
			// own identity key.
			get{ return this.VContext.InstanceId + "_CONTID" ; }
		}


		#region "Applet Support Code"
		public override Welririx.Core.Result InitView() 
		{
			return base.InitView(true, base.PagePath + "/ContactLicensePopup.ascx");

		}

		public Welririx.Core.Result InitView(bool modal) 
		{

			return base.InitView(modal, true, base.PagePath + "/ContactLicensePopup.ascx");
		}


		/// <summary>
		/// PerformSearch unboxes this session value as an int, so this overload must run before any
		/// search.
		/// </summary>
		public Welririx.Core.Result InitView(int identityKey) 
		{
			Welririx.Core.Result res = this.InitView(true);
			base.VContext.Session[SessionIdentityKeyId] = identityKey;
			return res;
		}


		protected override Welririx.Core.Result PerformSearch(Welririx.Core.Data.DBOperativeCollection wheres, bool substitute) 
		{
			Welririx.Core.Result res = Result.Success;
			//the wheres that we get is the wheres from the search screen
			int identityKey = (int)(base.VContext.Session[this.SessionIdentityKeyId]);
			// A first criterion holding an empty string is dropped so that a blank search box does
			// not filter the licences.
			if (wheres == null) 
				wheres = new DBOperativeCollection();
			else if (wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
				wheres.RemoveAt(0);

			if (wheres != null) 
			{
				//add the where for the identity key.

				ArrayList identityKeys = new ArrayList();
				IContactIdentity identity = base.NewComponent<IContactIdentity>();
				identity.IdentityKey = identityKey;
				identity.LoadByKey();

				// The IN list holds the contact plus each licensee in an effective relationship;
				// contact 42 with effective licensees 7 and 9 gives IN (42, 7, 9).
				identityKeys.Add(identityKey);

				foreach (ILicensedRelationship  lr in identity.Licensees) 
				{
					if (lr.IsEffective)
						identityKeys.Add(lr.Licensee.IdentityKey);
				}

				wheres.Add(new IDOperativeByCommonID("Resources", "ContractorsLicense.Licensee", ComparisonOperator.IN, identityKeys));

				//
				// if the "Effective" check box is checked then use current code to perform search
				//

				string effectiveOnlyId = base.GetDecoratedName("cbEffectiveOnly");

				// A missing or checked box keeps only licences not marked inactive whose expiry
				// date is null or today or later. The two date tests are ORed in one nested group,
				// which is ANDed to the rest.
				if (string.IsNullOrEmpty(effectiveOnlyId) || true.Equals(GetControlValue(effectiveOnlyId))) 
				{
				
					string module = "Resources";
					string table = "ContractorsLicense";

					wheres.Add(new IDOperativeByCommonID(module, table + ".IsInactive", ComparisonOperator.NE, "Y"));

					DBOperativeCollection expiryCriteria = new DBOperativeCollection();

					expiryCriteria.Add(new IDOperativeByCommonID(module, table + ".ExpireDate", ComparisonOperator.IS, "null"));
					expiryCriteria.Add(new IDOperativeByCommonID(module, table + ".ExpireDate", ComparisonOperator.GE, ServerApplication.GetDateToday()));
					wheres.Add(new IDOpNestCollection(expiryCriteria, Concatinator.OR, Concatinator.AND));
				}


				res = base.PerformSearch(wheres, substitute);

			}

			return res;

		}

		//
		// If we have a leftover session variable for identityKey then get rid of it.
		//
		protected override void CleanUpStateSettings()
		{
			// Removing the key stops the next popup in this session from reusing a stale identity
			// key.
			if (this.VContext.Session != null && this.VContext.Session[this.SessionIdentityKeyId] != null)
				this.VContext.Session.Remove(this.SessionIdentityKeyId);

			base.CleanUpStateSettings();
		}
		#endregion
	} 
} 
