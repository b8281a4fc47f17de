<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.BrowserUpdateIdentityFinancial" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:GroupArea ID="GroupArea1" runat="server">
	<Welririx:Label ID="lblSetupEntitlement" runat="server" Text="Entitlement: not set up" />
	<Welririx:Label ID="lblNotSetupEntitlement" runat="server" Text="No entitlement" />
	<Welririx:Label ID="lblShowEntitlement" runat="server" Text="Entitlement" />
</Welririx:GroupArea>
<Welririx:UserControlContainer ID="uccCreditHistorySwap" runat="server" />
