/*
 * Shows a contact in read-only form. InitialLoad lets the base ContactControlApplet load the view,
 * then disables each input by its decorated control name, and OnValidate reports success. Which
 * controls are disabled depends on the inherited contact type.
 */
using System.Web.UI.WebControls;
using System.Web.UI;

using Welririx.AdvCRM;
using Welririx.Search;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.Core.Extensions;
using Welririx.ProcessFlow;
using Welririx.Diagnostics.Log;
using System.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Reports;
using System.Web.UI.HtmlControls;
using Welririx.Integration.DynamicMenu;
using Welririx.Core.Reports;
using Welririx.Core.Extensions.Url;

namespace Welririx.Resources
{
    public class ContactReadOnlyApplet : ContactControlApplet
    {
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            // The Success assigned above is overwritten here, and the base result is returned
            // unchanged, so the controls are disabled even when the base load failed.
            result = base.InitialLoad();

            // For CallCentre_AU fourteen controls are disabled; the other branch disables those
            // same fourteen plus ebPagerPin, ebPager, ebFax, ebCountry and cbForgn, which the
            // CallCentre_AU branch leaves as they are.
            if (m_strContactType == "CallCentre_AU")
            {
                // Lock all fields
                EnableControl(ControlDecorator + "ebFirstName", false);
                // ControlDecorator is joined directly to the raw ID, so each string has to equal
                // an ID declared in the form's markup, such as ebFirstName in
                // ContactControl_BasicRO.
                EnableControl(ControlDecorator + "ebTitle", false);
                EnableControl(ControlDecorator + "ebLastName", false);
                EnableControl(ControlDecorator + "ebAddressLine1", false);
                EnableControl(ControlDecorator + "ebAddressLine2", false);
                EnableControl(ControlDecorator + "ebMI", false);
                EnableControl(ControlDecorator + "ebCity", false);
                EnableControl(ControlDecorator + "ebZip", false);
                EnableControl(ControlDecorator + "ebState", false);
                EnableControl(ControlDecorator + "ebDayPhone", false);
                EnableControl(ControlDecorator + "ebEvePhone", false);
                EnableControl(ControlDecorator + "ebMobile", false);
                EnableControl(ControlDecorator + "ebemail", false);
                EnableControl(ControlDecorator + "ebcontactType", false);
            }
            else
            {
                // Lock all fields
                EnableControl(ControlDecorator + "ebFirstName", false);
                EnableControl(ControlDecorator + "ebMI", false);
                EnableControl(ControlDecorator + "ebLastName", false);
                EnableControl(ControlDecorator + "ebAddressLine1", false);
                EnableControl(ControlDecorator + "ebAddressLine2", false);
                EnableControl(ControlDecorator + "ebMobile", false);
                EnableControl(ControlDecorator + "ebPagerPin", false);
                EnableControl(ControlDecorator + "ebPager", false);
                EnableControl(ControlDecorator + "ebFax", false);
                EnableControl(ControlDecorator + "ebEvePhone", false);
                EnableControl(ControlDecorator + "ebCity", false);
                EnableControl(ControlDecorator + "ebCountry", false);
                EnableControl(ControlDecorator + "ebZip", false);
                EnableControl(ControlDecorator + "ebState", false);
                EnableControl(ControlDecorator + "ebDayPhone", false);
                EnableControl(ControlDecorator + "cbForgn", false);
                EnableControl(ControlDecorator + "ebTitle", false);
                EnableControl(ControlDecorator + "ebemail", false);
                EnableControl(ControlDecorator + "ebcontactType", false);
            }

            return result;
        }

        /// <summary>
        /// Returns Success without calling base validation or reading any control, so no value on
        /// this view can fail validation.
        /// </summary>
        public override Result OnValidate()
        {
            return Result.Success;
        }
    }
}
