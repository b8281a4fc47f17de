/*
 * Runs a contact search that by default hides rows whose ExpireDate, under the component bind
 * passed to InitView, is set and earlier than today. InitView stores the bind and an optional
 * check box ID in applet state; InitialLoad shows that check box, and PerformSearch reads it to
 * decide whether expired rows are kept. CleanUpStateSettings clears both keys, so InitView has to
 * run before any search.
 */
using System.Web;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Diagnostics.Log;
using Welririx.Search;
using Welririx.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Security.Authentication;
using Welririx.UI.Web.Reports;


namespace Welririx.Resources
{
    public class ContactCustomSearchApplet : SearchApplet
    {
        private const string _compBind = "CompBind";
        private const string _checkboxId = "CheckBoxId";

        public Result InitView(string checkBoxId, string bindComp, bool modal, bool initSearch, string ctrlPath, DBOperativeCollection values)
        {
            // The ID is stored with a SearchCheck_ prefix, so a checkBoxId of cbExpire is looked
            // up as SearchCheck_cbExpire.
            SaveStateValue(_checkboxId, "SearchCheck_" + checkBoxId);
            return InitView(bindComp, modal, initSearch, ctrlPath, values);
        }

        public Result InitView(string bindComp, bool modal, bool initSearch, string ctrlPath, DBOperativeCollection values)
        {
            SaveStateValue(_compBind, bindComp);
            return base.InitView(modal, initSearch, ctrlPath, values);
        }

        protected override void CleanUpStateSettings()
        {
            // Clearing the check box key matters because the five-argument InitView never resets
            // it; a stale ID would make the next search obey an old check box.
            ClearStateValue(_compBind);
            ClearStateValue(_checkboxId);
            base.CleanUpStateSettings();
        }
        protected override Result InitialLoad()
        {
            CheckBox checkExpire = FindExpireCheckBox();
            if (checkExpire != null)
            {
                checkExpire.Visible = true;
            }

            return base.InitialLoad();
        }

        private CheckBox FindExpireCheckBox()
        {
            CheckBox checkExpire = null;

            string checkBoxId = (string)GetStateValue(_checkboxId);
            if (checkBoxId != null)
            {
                checkExpire = (CheckBox)FindControl(checkBoxId);
            }
            return checkExpire;
        }

        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            if (wheres == null)
            {
                wheres = new DBOperativeCollection();
            }

            string componentBind = (string)GetStateValue(_compBind);

            // Expired rows stay excluded unless a check box is found and unchecked; a missing
            // control keeps the filter.
            bool excludeExpired = true;
            if (InViewPage)
            {
                CheckBox checkExpire = FindExpireCheckBox();
                if (checkExpire != null && !checkExpire.Checked)
                {
                    excludeExpired = false;
                }
            }
            else
            {
                string checkBoxName = (string)GetStateValue(_checkboxId);
                if (checkBoxName != null)
                {
                    // Outside the view page the value is found by partial name and unboxed to
                    // bool, so a null or non-bool value throws.
                    object controlValue = GetControlValueContaining(checkBoxName);
                    if (!(bool)controlValue)
                        excludeExpired = false;
                }
            }

            if (excludeExpired)
            {
                DBOperativeCollection expireOps = new DBOperativeCollection();
                expireOps.Add(new IDOperativeByCommonID("Resources", componentBind + ".ExpireDate", ComparisonOperator.Null, "null"));
                expireOps.Add(new IDOperativeByCommonID("Resources", componentBind + ".ExpireDate", ComparisonOperator.GreaterThanOrEqual, ServerApplication.GetDateToday()));
                // The two tests are ORed inside a nest that is ANDed onto the other conditions:
                // with bind ContactIdentity, a row whose ContactIdentity.ExpireDate is empty,
                // today or later passes, and one that ended yesterday is dropped.
                wheres.Add(new IDOpNestCollection(expireOps, Concatinator.OR, Concatinator.AND));
            }

            // The caller's substitute flag is not forwarded; false is always passed.
            return base.PerformSearch(wheres, false);
        }
    }
}
