/*
 * Makes every field of the contact form read-only on the applet's first load. It runs the base
 * applet's initial load, disables the fields, then marks each of them with a DisabledCanEdit
 * attribute of "true". Each control ID is ControlDecorator followed by a field ID. The field IDs
 * are the same as those declared in ContactControl_Compact: name, title, address, country, phones,
 * pager, fax, e-mail, contact type and the foreign-address check box.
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
	/// Summary description for ContactDisableCanEditApplet.
	/// </summary>
	public class ContactDisableCanEditApplet : ContactControlApplet
	{
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			// The base applet's initial load runs before any field is disabled. Its result is the
			// one the method returns, since the calls below add nothing to it.
			result = base.InitialLoad();
			// These nineteen IDs are the same nineteen marked below, in the same order. A field
			// added to one list needs adding to the other so that it is treated alike.
			EnableControl(this.ControlDecorator + "ebFirstName",false);
			EnableControl(this.ControlDecorator + "ebMI",false);
			EnableControl(this.ControlDecorator + "ebLastName",false);
			EnableControl(this.ControlDecorator + "ebAddressLine1",false);
			EnableControl(this.ControlDecorator + "ebAddressLine2",false);
			EnableControl(this.ControlDecorator + "ebMobile",false);
			EnableControl(this.ControlDecorator + "ebPagerPin",false);
			EnableControl(this.ControlDecorator + "ebPager",false);
			EnableControl(this.ControlDecorator + "ebFax",false);
			EnableControl(this.ControlDecorator + "ebEvePhone",false);
			EnableControl(this.ControlDecorator + "ebCity",false);
			EnableControl(this.ControlDecorator + "ebCountry",false);
			EnableControl(this.ControlDecorator + "ebZip",false);
			EnableControl(this.ControlDecorator + "ebState",false);
			EnableControl(this.ControlDecorator + "ebDayPhone",false);
			EnableControl(this.ControlDecorator + "cbForgn",false);
			EnableControl(this.ControlDecorator + "ebTitle",false);
			EnableControl(this.ControlDecorator + "ebemail",false);
			EnableControl(this.ControlDecorator + "ebcontactType",false);

			// Every field disabled above also gets the attribute DisabledCanEdit with the string
			// value "true", under the same decorated ID.
			SetControlAttribute(this.ControlDecorator + "ebFirstName","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebMI","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebLastName","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebAddressLine1","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebAddressLine2","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebMobile","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebPagerPin","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebPager","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebFax","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebEvePhone","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebCity","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebCountry","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebZip","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebState","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebDayPhone","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "cbForgn","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebTitle","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebemail","DisabledCanEdit","true");
			SetControlAttribute(this.ControlDecorator + "ebcontactType","DisabledCanEdit","true");
			
			// The result holds only what the base load reported.
			return result;
		}
	}
}
