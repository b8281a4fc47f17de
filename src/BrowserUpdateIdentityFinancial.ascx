<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.BrowserUpdateIdentityFinancial" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:GroupArea ID="GroupArea1" runat="server">
	<Welririx:Label ID="lblSetupEntitlement" runat="server" Text="Set up entitlement" RuleId="OnClickSetupEntitlement" />
	<Welririx:Label ID="lblNotSetupEntitlement" runat="server" Text="No entitlement is set up." />
	<Welririx:Label ID="lblShowEntitlement" runat="server" Text="Entitlement" RuleId="OnClickShowEntitlementLink" />
</Welririx:GroupArea>
<Welririx:UserControlContainer ID="uccCreditHistorySwap" runat="server" />
