/*
 * Drives a contact search panel inside a browser. SetDefaultValues registers four components under
 * the IDs Contact, Insurance, License and DbaName, and InitialLoad records which of their binds
 * appear on the page in BoundComponents. GetSearchParams rewrites those binds to paths under
 * tabName, turns them into query conditions, and adds contractor, licence and expiry filters from
 * check boxes. tabName and tabFamily come from the container in InitViewEx and carry between
 * requests through applet state. The class also opens a contact popup and a web user popup, each
 * returning its grid selection to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Component = Welririx.Core.Business.Component;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Extensions;
using Welririx.Diagnostics.Log;
using Welririx.Search;
using Welririx.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Reports;
using Welririx.UI.Web.Util;

namespace Welririx.Resources
{
    public class ContactSearchItemApplet : BrowserSearchApplet
    {
        /// <summary>
        /// Defaults used until InitViewEx or RetrieveStateSettings replaces them;
        /// RetrieveStateSettings assigns whatever state holds, including null.
        /// </summary>
        private string tabName = "ContactIdentity";
        private string tabFamily = "Resources";

        const string boundComponentsId = "BoundComponents";

        protected override string PageUrl
        {
            get { return PagePath + @"/ContactSearchItems.ascx"; }
        }

        /// <summary>
        /// Maps a component ID such as Contact to the binds found for it on the page; it is kept in
        /// applet state rather than in a field so it outlives the request.
        /// </summary>
        protected IDictionary<string, IList<string>> BoundComponents
        {
            get { return GetStateValue<IDictionary<string, IList<string>>>(boundComponentsId); }
            set { SaveStateValue(boundComponentsId, value); }
        }

        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();

            // The second argument is the ID that AddComponentParameters and SearchClosed later
            // look up, so those strings have to match.
            CompList.Add(NewComponent("Welririx.Resources.Contact"), "Contact");
            CompList.Add(NewComponent("Welririx.Resources.ContractorInsurance"), "Insurance");
            CompList.Add(NewComponent("Welririx.Resources.ContractorsLicense"), "License");
            CompList.Add(NewComponent("Welririx.Resources.DbaName"), "DbaName");

            // A fresh, empty map is created each time defaults are set; InitialLoad passes it to
            // AddBoundComponentsToList.
            BoundComponents = new Dictionary<string, IList<string>>();

            return result;
        }
        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();
            tabName = (string)GetStateValue("TabName");
            tabFamily = (string)GetStateValue("TabFamily");
            return result;
        }
        protected override void SaveStateSettings(bool final)
        {
            SaveStateValue("TabName", tabName);
            SaveStateValue("TabFamily", tabFamily);
            base.SaveStateSettings(final);
        }
        /// <summary>
        /// Removes the bound component map as well as the tab values, so a reused applet starts
        /// with none.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            ClearStateValue("TabName");
            ClearStateValue("TabFamily");
            ClearStateValue(boundComponentsId);
            base.CleanUpStateSettings();
        }
        public override Result InitViewEx(object key, UserControlContainer ucc)
        {
            Welririx.Core.Result result = Result.Success;

            // Set the tabName property for use later when selecting for search tables
            if (ucc.Bind != null && ucc.Bind.Length > 0)
            {
                // Only a non-empty Bind changes anything: a Bind of Owner gives tabName
                // Owner.Identity; otherwise the earlier tabName and tabFamily stay.
                tabName = ucc.Bind + ".Identity";
                if (ucc.Moniker != null && ucc.Moniker.Length > 0)
                {
                    string moniker = ucc.Moniker;
                    int firstIndex = moniker.IndexOf(".") + 1;
                    int length = moniker.LastIndexOf(".") - firstIndex;
                    // tabFamily is the text between the first and last dot: for
                    // Welririx.Resources.Contact, firstIndex is 9 and length is 18 - 9 = 9, giving
                    // Resources. The moniker needs at least two dots; with fewer, length is
                    // negative and Substring throws.
                    tabFamily = moniker.Substring(firstIndex, length);
                }
            }

            result = base.InitViewEx(key, ucc);
            return result;
        }
        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();

            // += combines the base result with the result of collecting the bound components.
            result += AddBoundComponentsToList(Page, BoundComponents, ExcludeControl);

            return result;
        }
        /// <summary>
        /// Delegate target used only for the Contact component: resolves the column by common ID
        /// and hands tabFamily and the rewritten collection bind to ComponentUtils.AddInputParam.
        /// </summary>
        public void GetPropertyParam(Component source, SchemaTable table, string property, string componentBind, string collectionBind, DBOperativeCollection where)
        {
            Welririx.Core.Data.SchemaColumn column = table.Columns.GetByCommonId(property);
            ComponentUtils.AddInputParam(source, column, tabFamily, collectionBind, where);
        }
        private Result AddComponentParameters(string componentId, string collectionBindPrefix, IDictionary<string, IList<string>> boundComponents, DBOperativeCollection where, GetPropertyParamDelegate propertyParam)
        {
            Result result = Result.Success;
            try
            {
                // Any exception from the lookup or from parameter building is caught below and
                // returned as a SYSTEM result; conditions already added to where stay there.
                Component component = CompList.GetById<Component>(componentId);
                {
                    IList<string> collectionBinds = null;
                    string collectionBind = "";

                    // A component with no bound controls on the page adds nothing, and a bind
                    // without a dot passes through the regex unchanged.
                    if (boundComponents.TryGetValue(componentId, out collectionBinds))
                    {
                        foreach (string bind in collectionBinds)
                        {
                            //Breaks up the inner collections (Insurance, License and DbaName) by replacing the first occurance of 
                            //their tables with their alias (i.e. "ContractorInsurance" will be replaced by "Contacts")
                            collectionBind = Regex.Replace(bind, @"^[^\.]+(?=\.)", collectionBindPrefix);

                            // replaces the bind for the table replacing "ContactIdentity" with equal to "Contact"
                            // the tables within a contact are bound as a ContactIdentity. when using the break up it creates to binds
                            // for the contact: "Contact" and "Contact.Identity"
                            string formatedColBind = tabName + ".Contacts.Identity";
                            // With tabName ContactIdentity, bind Contact.Identity.LastName becomes
                            // ContactIdentity.Contacts.Identity.LastName after the regex, then
                            // ContactIdentity.LastName here; Contact.LastName stays
                            // ContactIdentity.Contacts.LastName.
                            if (collectionBind.StartsWith(formatedColBind))
                            {
                                collectionBind = collectionBind.Replace(formatedColBind, tabName);
                            }
                            // The original bind still names the field; only the collection bind
                            // is rewritten.
                            component.GetParam(bind, collectionBind, where, propertyParam);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                result = new Result(-1L, ResultSeverity.SYSTEM, ex);
            }

            return result;
        }
        public override Result GetSearchParams(DBOperativeCollection oSelect, DBOperativeCollection oWhere, DBOperativeCollection order, bool bKeysOnly)
        {
            Result rc = Result.Success;

            //Adds parameters to the selects and wheres of the query
            rc = AddComponentParameters("Contact", tabName + ".Contacts", BoundComponents, oWhere, new GetPropertyParamDelegate(GetPropertyParam));
            // Contact alone goes through the local overload with GetPropertyParam; the other three
            // use the base overload, each with its own collection path under tabName.
            rc += base.AddComponentParameters("Insurance", tabName + ".ContractorInsurance", BoundComponents, oWhere);
            rc += base.AddComponentParameters("License", tabName + ".ContractorLicenses", BoundComponents, oWhere);
            rc += base.AddComponentParameters("DbaName", tabName + ".DbaNames", BoundComponents, oWhere);

            // Each check box is found by partial name and its value unboxed to bool, so a null
            // value throws here.
            if (((bool)GetControlValueContaining("_cbIsContractor")))
            {
                // This filter and the licence filter use the fixed family Resources and the path
                // ContactIdentity, not tabFamily and tabName.
                oWhere.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.IsContractor", 'Y'));
            }

            if (((bool)GetControlValueContaining("_cbIsLicensed")))
            {
                AddIsLicensedQuery(oWhere);
            }

            //gets the control name that has the partial name of "cbExpired" and assigns its value to includeExpired. if it does not find
            //any control, includeExpired is true.
            string decoratedCheckBoxName = GetDecoratedName("cbExpired");
            bool includeExpired = decoratedCheckBoxName.Length > 0 ? (bool)GetControlValue(decoratedCheckBoxName) : true;
            if (includeExpired == false)
            {
                DBOperativeCollection expireOps = new DBOperativeCollection();
                expireOps.Add(new IDOperativeByCommonID(tabFamily, tabName + ".ExpireDate", ComparisonOperator.Null, "null"));
                // An unchecked cbExpired keeps only rows whose ExpireDate under tabName is empty
                // or not before the current server time; checked or absent, it adds no expiry
                // condition.
                expireOps.Add(new IDOperativeByCommonID(tabFamily, tabName + ".ExpireDate", ComparisonOperator.GreaterThanOrEqual, ServerApplication.GetDateNow()));
                oWhere.Add(new IDOpNestCollection(expireOps, Concatinator.OR, Concatinator.AND));
            }

            return rc;
        }
        /// <summary>
        /// Keeps rows whose contractor licence ExpireDate is empty or at or after DateTime.Now from
        /// the local clock, rather than a ServerApplication date.
        /// </summary>
        private static void AddIsLicensedQuery(DBOperativeCollection where)
        {
            DBOperativeCollection isLicensedConditions = new DBOperativeCollection();

            isLicensedConditions.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.ContractorLicenses.ExpireDate", ComparisonOperator.Null, (string)null));
            isLicensedConditions.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.ContractorLicenses.ExpireDate", ComparisonOperator.GreaterThanOrEqual, System.DateTime.Now));

            where.Add(new IDOpNestCollection(isLicensedConditions, Concatinator.OR, Concatinator.AND));
        }
        private void AddIdentityOperative(DBOperativeCollection oWhere, string propertyValue, string propertyName)
        {
            if ((propertyValue != null) && (propertyValue != string.Empty))
            {
                oWhere.Add(new IDOperativeByCommonID(tabFamily, tabName + "." + propertyName, ComparisonOperator.BeginsWithIgnoreCase, propertyValue));
            }
        }

        public void ContactPopup()
        {
            DBOperativeCollection where = new DBOperativeCollection();
            // The last name comes from the control that raised the event and is added without an
            // explicit operator, unlike the begins-with filters elsewhere.
            string lastName = (string)GetControlValue(VContext.SourceID);
            where.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.LastName", lastName));

            EventDelegate callbackDelegate = new EventDelegate(SearchClosed);

            // Inside a MainBrowser parent, the extra cbExpire argument makes the list match
            // ContactCustomSearchApplet's six-argument InitView, which registers its expiry check
            // box; with no registered box, that applet's PerformSearch keeps excluding expired
            // contacts.
            if (ParentDelegate.AppletID.Contains("MainBrowser"))
            {
                CallChildApplet("Welririx.Resources.ContactCustomSearchApplet", callbackDelegate, "cbExpire", "ContactIdentity", true, true, PagePath + @"/ContactPopup.ascx", where);
            }
            else
            {
                CallChildApplet("Welririx.Resources.ContactCustomSearchApplet", callbackDelegate, "ContactIdentity", true, true, PagePath + @"/ContactPopup.ascx", where);
            }
        }

        public Result SearchClosed(params object[] obj)
        {
            Result rc = Result.Success;
            if (obj.Length > 0)
            {
                // Expects a GridState first; an empty argument list loads nothing and returns
                // Success. SelectedKey must be a numeric string, since int.Parse is applied to it.
                GridState state = (GridState)obj[0];
                IContact contact = (IContact)CompList.GetByID("Contact");
                contact.Identity.IdentityKey = int.Parse((string)state.SelectedKey);
                // The Contact component registered in SetDefaultValues is reloaded in place with
                // the chosen key.
                rc = contact.Identity.Load();
            }
            return rc;
        }

        public Result OnWebUserPopup()
        {
            Result rc = Result.Success;
            DBOperativeCollection where = new DBOperativeCollection();
            string userName = (string)GetControlValue(VContext.SourceID);
            // A blank name adds no condition, so the popup lists web users without a name filter.
            if (userName.Trim() != "")
            {
                where.Add(new IDOperativeByCommonID("DynamicPortal", "WebUser.UserName", ComparisonOperator.BeginsWithIgnoreCase, userName));
            }

            EventDelegate callbackDelegate = new EventDelegate(WebUserPopupClosed);
            rc = CallChildApplet("Welririx.DynamicPortal.WebUserPopupApplet", callbackDelegate, true, true, where);
            return rc;
        }
        /// <summary>
        /// An empty argument list, a non-GridState argument or a null key leaves result at Success
        /// and changes nothing.
        /// </summary>
        public Result WebUserPopupClosed(params object[] info)
        {
            Result result = Result.Success;
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                GridState state = info[0] as GridState;
                if ((state != null) && (state.SelectedKey != null))
                {
                    DynamicPortal.IWebUser WebUser = (DynamicPortal.IWebUser)NewComponent("Welririx.DynamicPortal.WebUser", CurrentUser);
                    if (WebUser != null)
                    {
                        WebUser.WebUserKey = Core.Converter.CastToInt(state.SelectedKey);
                        result = WebUser.LoadByKey();
                        // The name is copied into the control whose name contains webuser only
                        // when the load succeeded and found a row.
                        if ((result.IsSuccess) && (!result.IsNoDataFound))
                        {
                            result = SetControlValueContaining("webuser", WebUser.UserName);
                        }
                    }
                }
            }
            return result;
        }
        public void CleanUpSearchFields()
        {
            // Resets the eight search inputs by partial name; the names match the fields of
            // ContactSearchItems.
            this.SetControlValueContaining("slastname", "");
            this.SetControlValueContaining("ebCustomerNo", "");
            this.SetControlValueContaining("sfirstname", "");
            this.SetControlValueContaining("sminame", "");
            this.SetControlValueContaining("ebIDLast4", "");
            this.SetControlValueContaining("sdayphone", "");
            this.SetControlValueContaining("sidNum", "");
            // Unchecking cbExpired means the next GetSearchParams excludes expired identities.
            this.SetControlValueContaining("cbExpired", false);
        }

    }
}
