<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.BrowserUpdateIdentityFinancialSwapCreditHistory" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:GroupArea ID="GroupAreaCR" runat="server">
	<Welririx:TextTemplate ID="ttReviewCreditHistory" runat="server">
		<p><Welririx:Label ID="lblCreditInformation" runat="server" /></p>
	</Welririx:TextTemplate>
	<Welririx:TextTemplate ID="ttReviewCreditHistoryLink" runat="server">
		<Welririx:Button ID="btViewCreditHistory" runat="server" Text="View credit history" RuleId="OnClickViewCreditHistory" />
	</Welririx:TextTemplate>
</Welririx:GroupArea>
