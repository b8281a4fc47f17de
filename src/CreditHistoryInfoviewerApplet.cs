using System;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;

namespace Welririx.Resources
{
    /// <summary>
    /// Modal viewer of an identity's credit history, newest first and read-only. Opened by
    /// UpdateIdentityApplet.OnClickViewCreditHistory with (identity key, false); closes without
    /// values, and the identity editor then reloads the credit rating.
    /// </summary>
    public class CreditHistoryInfoviewerApplet : InfoViewerApplet
    {
        private const string CreditHistoryCompListId = "CreditHistory";

        protected override string PageUrl
        {
            get { return this.PagePath + "/CreditHistoryInfoviewer.aspx"; }
        }

        protected override Result SetDefaultValues()
        {
            Result res = base.SetDefaultValues();

            CompList.Add("Welririx.Resources.CreditHistoryCollection", CreditHistoryCompListId);
            CompList.Add("Welririx.Resources.ContactIdentity", "Identity");

            return res;
        }

        /// <summary>
        /// Loads the identity and its history. Nothing here edits the history, so the view is
        /// read-only whatever isEditable says.
        /// </summary>
        public Result InitView(int identityKey, bool isEditable)
        {
            IContactIdentity identity = (IContactIdentity)CompList.GetByID("Identity");
            identity.IdentityKey = identityKey;
            Result res = identity.LoadByKey();

            ICreditHistoryCollection history = (ICreditHistoryCollection)CompList.GetByID(CreditHistoryCompListId);
            res += history.LoadCreditHistory(identityKey, OrderByDirection.Descending);

            res += OpenModalWindow(PageUrl, 600, 400, LoadLocalString("PageTitle"));
            return res;
        }
    }
}
