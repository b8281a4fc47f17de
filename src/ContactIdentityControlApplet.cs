/*
 * Lets a user pick or confirm a stored contact identity by name inside a parent applet. OnValidate
 * searches for exactly one identity that matches the non-empty name parts. On a single match it
 * sets PrimaryKey and calls the parent's Continue delegate; otherwise it opens
 * ContactIdentitySearchAddApplet, and SearchClosed loads whatever that window returns and
 * continues the parent the same way. The isObject flag, kept in applet state, decides whether
 * PrimaryKey gets the identity object or only its integer key.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Security.Data;
using Welririx.Security.Business;
using Welririx.UI.Common.PortletCatalog;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Layouts;
using Welririx.UI.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace Welririx.Resources
{
	/// <summary>
	/// Summary description for ContactIdentityControlApplet.
	/// </summary>
	public class ContactIdentityControlApplet : ContainedVisualApplet
	{
		protected static string _PAGEURL = "ContactIdentityControl.ascx";
		protected static string _CTRLID_CONTACTID = "ContactIdentity";
		private static string _CNTCTID_MONIKER = "Welririx.Resources.ContactIdentity";
		private Hashtable copyData;
		private bool isObject;

		public struct CustomAppletCodes
		{
			public static long INVALIDCode = 1;
			public static long VALIDATIONFailed =2;
			public static long VALIDATIONMultipleResults =3;
		}


		protected override string PageUrl 
		{
			get { return this.PagePath + "/"+_PAGEURL; }
		} 
	
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			// Registers a ContactIdentity component by moniker under the id that every later
			// CompList.GetByID call uses, so the casts in the other methods depend on this
			// registration.
			base.CompList.Add(_CNTCTID_MONIKER,_CTRLID_CONTACTID);
			return result;
		}

		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			if (result.IsSuccess)
			{
				copyData = (Hashtable)this.GetStateValue("copyData");
				// The (bool) cast unboxes the stored value, so SaveStateSettings must already have
				// saved isObject; only a boolean can be unboxed here.
				isObject = (bool)this.GetStateValue("isObject");
			}
			return result;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
			this.SaveStateValue("copyData",copyData);
			this.SaveStateValue("isObject",isObject);
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			// Also drops the state entry kept under the component's id, not just the two fields
			// this class saves.
			this.ClearStateValue(_CTRLID_CONTACTID);
			this.ClearStateValue("copyData");
			this.ClearStateValue("isObject");
		}

		public override Result InitViewEx(object key, UserControlContainer ucc)
		{
			Result result = Result.Success;

			result = base.InitViewEx (key, ucc);
			if (result.IsSuccess )
			{
				IContactIdentity ci = this.CompList.GetByID(_CTRLID_CONTACTID) as IContactIdentity;
				if (ci != null)
				{
					// The applet key becomes the identity's integer key and the identity is loaded
					// from it; if the load fails, the parent check below is skipped.
					ci.IdentityKey = Converter.CastToInt(key);
					result += ci.LoadByKey();
				}
			}
       		if (result.IsSuccess)
			{
				string parentAppletId = this.ParentDelegate.AppletID;
				// ToUpper makes the match case-insensitive, so any parent applet id containing
				// this text makes the last-name box mandatory.
				if (parentAppletId.ToUpper().Contains("CREATEPAYMENTARRANGEMENTAPPLET"))
				{
					EditBox ebLName = FindControl("ebLastName") as EditBox;
					if (ebLName != null)
					{
						ebLName.Required = true;
					}
				}
			}
			return result;
		}
		
		public override  Result OnValidate()
		{
			Result result = base.OnValidate();
			IContactIdentity identity = (IContactIdentity)this.CompList.GetByID(_CTRLID_CONTACTID);
			// The three name parts are joined; for example, names of " ", "" and "" trim to empty,
			// which counts as no identity entered and goes to the else branch that clears the key.
			string strIdentity = identity.LastName + identity.FirstName + identity.MiddleName;
			if (strIdentity.Trim().Length > 0)
			{
				if(this.ValidatePageControls())
				{
					if (identity!=null && identity.IsDirty()) 
					{ 
						int nCount;
						result += FindUniqueIdentity(identity,out nCount);
						// FindUniqueIdentity sets the key to 1 when it finds no unique match, so
						// only a key greater than 1 after a successful search counts as a resolved
						// identity.
						if (result.IsSuccess && identity.IdentityKey >NullDefault.IntDefault)
						{				   
							PrimaryKey = identity.IdentityKey;
							identity.LoadByKey();
							this.CallParentDelegate("Continue");
						}
						else if(result.IsSuccess)
						{
							// Reached when the search found zero matches or several, since both
							// reset the key; the user then chooses in the search window and
							// SearchClosed finishes the work.
							result += OpenContactIdentitySearchWindow(new EventDelegate(this.SearchClosed));
							if (result.IsSuccess)
							{
								// Replaces a successful window-opening result with a warning, so
								// validation does not report success while the choice is still
								// pending.
								result = new Result(this,
									ContactIdentityControlApplet.CustomAppletCodes.VALIDATIONMultipleResults,
									ResultSeverity.Warning,
									"Identity validation return more than one result");
							}
						}
					}
					
				}
				else
				{
					result = new Result(this,
						ContactIdentityControlApplet.CustomAppletCodes.VALIDATIONFailed,
						ResultSeverity.Warning,
						"Identity search validation");
				}
			}
			else 
			{
				// With no name entered, both the component key and the applet key are reset to the
				// default, leaving no identity selected.
				identity.IdentityKey=NullDefault.IntDefault;
                PrimaryKey = NullDefault.IntDefault;
			}
				
			return result;
		}

		public Result FindUniqueIdentity(IContactIdentity identity,out int nCount)
		{
			Result result = Result.Success;
			IContactIdentityCollection idList = (IContactIdentityCollection)ServerApplication.NewComponent("Welririx.Resources.ContactIdentityCollection",this.CurrentUser);
			CDBProvider provider = CurrentUser.GetProvider();
			// One search condition is added per non-empty name part; for example, a last name of
			// "Lee" with empty first and middle names gives a single condition on
			// ContactIdentity.LastName.
			DBOperativeCollection opColl = new DBOperativeCollection();
			if (identity.LastName != "")
			{
				opColl.Add(new IDOperativeByCommonID("Resources","ContactIdentity.LastName",identity.LastName));
			}
			if (identity.FirstName != "")
			{
				opColl.Add(new IDOperativeByCommonID("Resources","ContactIdentity.FirstName",identity.FirstName));
			}
			if (identity.MiddleName != "")
			{
				opColl.Add(new IDOperativeByCommonID("Resources","ContactIdentity.MiddleName",identity.MiddleName));
			}
			result += idList.FindIdentity(provider,opColl);
			// nCount reports the raw match count even when the search failed; the key is changed
			// only on success.
			nCount = idList.Count;
			if (result.IsSuccess == true )
			{
				 // Only exactly one match sets the key; three matches, or none, reset it to the
				 // default, which OnValidate treats as unresolved.
				 if (idList.Count > 0 && nCount ==1)
				 {
					 identity.IdentityKey = ((IContactIdentity)idList[0]).IdentityKey;
				 }
				 else
				 {
					 identity.IdentityKey = NullDefault.IntDefault;
				 }
			}
 			return result;
		}

		public void SearchContactIdentity()
		{
			EventDelegate closeDelegate = new EventDelegate(this.SearchClosed);
			OpenContactIdentitySearchWindow(closeDelegate);
			return;
		}


		public Result OpenContactIdentitySearchWindow(EventDelegate edOnCloseDelegate)
		{
			// The names go to ContactIdentitySearchAddApplet in last, first, middle order,
			// matching its InitView parameters; edOnCloseDelegate receives the value that applet
			// closes with.
			IContactIdentity identity = (IContactIdentity)this.CompList.GetByID(_CTRLID_CONTACTID);
			DBOperativeCollection opColl = new DBOperativeCollection();
			if (identity.LastName != "")
			{
				opColl.Add(new IDOperativeByCommonID("Resources","ContactIdentity.LastName",identity.LastName));
			}
			if (identity.FirstName != "")
			{
				opColl.Add(new IDOperativeByCommonID("Resources","ContactIdentity.FirstName",identity.FirstName));
			}
			if (identity.MiddleName != "")
			{
				opColl.Add(new IDOperativeByCommonID("Resources","ContactIdentity.MiddleName",identity.MiddleName));
			}

			// open contact identity search
			// returns data with IdentityKey
			return this.CallChildApplet("Welririx.Resources.ContactIdentitySearchAddApplet",edOnCloseDelegate,identity.LastName,identity.FirstName,identity.MiddleName);
		}

		public Result SearchClosed(params object [] obj)
		{
			Result result = Result.Success;

			// Handles the two values that ContactIdentitySearchAddApplet.OnCloseApplet passes to
			// CloseModalView: the grid's GridState after a selection, or an integer identity key
			// after an add.
			if (obj.Length > 0 )
			{
				if (obj[0] is GridState)
				{				
					GridState gs = (GridState)obj[0];
					if (gs.SelectedKey!=null)
					{
						IContactIdentity identity = (IContactIdentity)this.CompList.GetByID(_CTRLID_CONTACTID);
						// The selected key must be a numeric string; int.Parse throws on anything
						// else.
						identity.IdentityKey = int.Parse((string)gs.SelectedKey);
						result = identity.Load();
						if (result.IsSuccess)
						{
							// isObject decides what the parent receives as PrimaryKey: the loaded
							// identity itself or just its integer key.
							if (isObject)
							{
								this.PrimaryKey = identity;
							}
							else
							{
								this.PrimaryKey = identity.IdentityKey;
							}
							result = this.CallParentDelegate("Continue");
						}
					}
				}
				else if (Converter.CastToInt(obj[0]) != NullDefault.IntDefault)
				{
					IContactIdentity identity = (IContactIdentity)this.CompList.GetByID(_CTRLID_CONTACTID);
					identity.IdentityKey = Converter.CastToInt(obj[0]);
					result = identity.Load();
					if (result.IsSuccess)
					{
						if (isObject)
						{
							this.PrimaryKey = identity;
						}
						else
						{
							this.PrimaryKey = identity.IdentityKey;
						}
						result = this.CallParentDelegate("Continue");
					}
				}
			}
			return result;
		}
		
		private Hashtable CopyContactIdentity(IContactIdentity Identity)
		{
			Hashtable data = new Hashtable();
			if (Identity != null)
			{
				data.Add("CustomerNumber",Identity.CustomerNumber);
				data.Add("LastName",Identity.LastName);
				data.Add("FirstName",Identity.FirstName);
				data.Add("MiddleName",Identity.MiddleName);
				data.Add("IDLast4",Identity.IDLast4);
			}
			return data;
		}
	}
}
