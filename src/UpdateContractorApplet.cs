using System;

using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.Resources
{
    /// <summary>
    /// Modal applet that makes the identity of a contact a contractor: the contractor ID typed in is
    /// stored with the identity, which is flagged as a contractor. Opened by UpdateContactApplet with
    /// (title, contact key); closes with the identity key, or with nothing on Cancel.
    /// </summary>
    public class UpdateContractorApplet : ChildVisualApplet
    {
        protected override string PageUrl
        {
            get { return this.PagePath + "/UpdateContractor.aspx"; }
        }

        protected override Result SetDefaultValues()
        {
            Result res = base.SetDefaultValues();

            CompList.Add("Welririx.Resources.Contact", "Contact");
            CompList.Add("Welririx.Resources.ContactIdentity", "Identity");

            return res;
        }

        /// <summary>
        /// Loads the contact and its identity; a contact that is not stored yet leaves the identity
        /// empty, and Save then refuses.
        /// </summary>
        public Result InitView(string title, string contactKey)
        {
            Result res = Result.Success;

            IContact contact = (IContact)CompList.GetByID("Contact");
            contact.ContactKey = Converter.CastToInt(contactKey);
            if (contact.ContactKey > 1)
                res = contact.Load();

            IContactIdentity identity = (IContactIdentity)CompList.GetByID("Identity");
            if (res.IsSuccess && !res.IsNoDataFound && contact.Identity.IdentityKey > 1)
            {
                identity.IdentityKey = contact.Identity.IdentityKey;
                res = identity.LoadByKey();
            }
            else
            {
                OpenMessageBox(LoadLocalString("ContactNotSaved"));
            }

            OpenModalWindow(PageUrl, 640, 300, title);
            return res;
        }

        public Result Save()
        {
            Result res = Result.Success;

            IContactIdentity identity = (IContactIdentity)CompList.GetByID("Identity");
            if (identity.IdentityKey <= 1)
                return OpenMessageBox(LoadLocalString("ContactNotSaved"));

            if (ValidatePageControls())
            {
                identity.IsContractor = true;
                res = identity.Update();
                if (res.IsSuccess)
                    res = CloseModalView(true, identity.IdentityKey);
            }

            return res;
        }

        public Result Cancel()
        {
            return CloseModalView();
        }
    }
}
