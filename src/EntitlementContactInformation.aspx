<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.EntitlementContactInformation" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Entitlement</title></head>
<body>
<form id="form1" runat="server">
<Welririx:GroupBox ID="gbEntitlement" runat="server" Title="Entitlement">
	<p>Type <Welririx:EditBox ID="ebEntitlementType" runat="server" Bind="EntitlementContact.EntitlementType.Code" Required="true"
		HasPopupButton="true" PopupRuleId="OnClickEntitlementTypePopup" />
	Effective <Welririx:EditBox ID="ebEffectiveDate" runat="server" Bind="EntitlementContact.EffectiveDate" /></p>
	<p>Entitlement number <Welririx:EditBox ID="ebEntitlementNumber" runat="server" Bind="EntitlementContact.EntitlementNumber" />
	<Welririx:Label ID="lblVerifyEntitlementNumber" runat="server" Text="Verify" RuleId="OnClickVerifyModifyEntitlementNumber" />
	<Welririx:Label ID="lblEntitlementNumberVerifiedOn" runat="server" />
	<Welririx:Label ID="lblModifyEntitlementNumber" runat="server" Text="Modify" RuleId="OnClickVerifyModifyEntitlementNumber" />
	<Welririx:Label ID="lblClearEntitlementNumber" runat="server" Text="Clear" RuleId="OnClickClearEntitlementNumber" /></p>
	<p><Welririx:Label ID="lblExpire" runat="server" Text="Expire" RuleId="OnClickExpire" />
	<Welririx:Label ID="lblExpiredOn" runat="server" />
	<Welririx:Label ID="lblModifyExpire" runat="server" Text="Modify" RuleId="OnClickExpire" />
	<Welririx:Label ID="lblClearExpire" runat="server" Text="Clear" RuleId="OnClickClearExpire" /></p>
	<p><Welririx:Label ID="lblShowRebateHistory" runat="server" Text="Rebate history" RuleId="OnClickShowRebateHistory" /></p>
</Welririx:GroupBox>
<Welririx:Button ID="btSave" runat="server" Text="Save" RuleId="OnSaveClick" />
<Welririx:Button ID="btCancel" runat="server" Text="Cancel" RuleId="CloseWindow" />
</form>
</body>
</html>
