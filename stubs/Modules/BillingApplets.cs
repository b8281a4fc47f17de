// Stand-in for the billing module (Welririx.Billing): the applets the entitlement editor opens. Billing is a service
// of its own and is not rebuilt: verifying hands back the date verified, expiring hands back an expire date and a
// reason code, and the rebate history shows that no rebates are kept here. All share the page BillingStandIn.aspx.
using System;
using System.Globalization;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.Billing
{
	public abstract class BillingStandInApplet : ChildVisualApplet
	{
		/// <summary>Shows the page with the text, and the date and reason boxes where asked for.</summary>
		protected Result Show(string title, string text, DateTime date, string reason, bool editable)
		{
			SetControlValue("lblText", text);
			SetControlValue("ebDate", date == NullDefault.DateTimeDefault ? ServerApplication.GetDateToday().ToString("yyyy-MM-dd") : date.ToString("yyyy-MM-dd"));
			SetControlValue("ebReason", reason ?? "");
			SetControlAttribute("ebDate", "Visible", editable);
			SetControlAttribute("ebReason", "Visible", editable && reason != null);
			SetControlAttribute("btOk", "Visible", editable);
			return OpenModalWindow(PagePath + "/BillingStandIn.aspx", 400, 250, title);
		}

		/// <summary>The date typed in; false (with a message) when it is not a date.</summary>
		protected bool TypedDate(out DateTime date)
		{
			if (DateTime.TryParse(Converter.CastToString(GetControlValue("ebDate")), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				return true;
			OpenMessageBox("Type a date, for example 2026-12-31.");
			return false;
		}
	}

	public class AccountContactsVerifyEntitlementApplet : BillingStandInApplet
	{
		public Result InitView(int entitlementContactKey, DateTime verifiedDate)
		{
			return Show("Verify entitlement number", "The date the entitlement number was verified:", verifiedDate, null, true);
		}

		public Result Ok()
		{
			DateTime date;
			return TypedDate(out date) ? CloseModalView(true, date) : Result.Success;
		}
	}

	public class AccountContactsExpireReasonApplet : BillingStandInApplet
	{
		public Result InitView(int entitlementContactKey, DateTime expireDate, string reasonCode)
		{
			return Show("Expire entitlement", "The date the entitlement expires, and the reason code:", expireDate, reasonCode ?? "", true);
		}

		public Result Ok()
		{
			DateTime date;
			return TypedDate(out date) ? CloseModalView(true, date, Converter.CastToString(GetControlValue("ebReason")).Trim()) : Result.Success;
		}
	}

	public class ManageRebateHistoryApplet : BillingStandInApplet
	{
		public Result InitView(int identityKey)
		{
			return Show("Rebate history", "No rebates are kept for identity " + identityKey + " here.", NullDefault.DateTimeDefault, null, false);
		}
	}
}
