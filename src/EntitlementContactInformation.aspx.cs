/*
 * Declares a page type derived from the framework Page with an empty load handler, so it adds no
 * controls, state or behavior beyond what the base Page provides.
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
using Welririx.UI.Web.Events;

namespace Welririx.Resources
{
	public class EntitlementContactInformation : Welririx.UI.Web.Controls.Page
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
