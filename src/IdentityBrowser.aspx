<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<%-- The stand-in portal's identity browser (stubs/UI/Web/IdentityBrowser.cs): the criteria panel, the identities
     found, and the detail panels of the one opened. --%>
<!DOCTYPE html>
<html>
<head runat="server"><title>Identity browser</title></head>
<body>
<form id="form1" runat="server">
<Welririx:UserControlContainer ID="SearchPanel" runat="server" Moniker="Welririx.Resources.ContactSearchItemApplet" />
<p><Welririx:Button ID="btnSearch" runat="server" Text="Search" RuleId="Search" /></p>
<Welririx:Grid ID="gdIdentities" runat="server" CollectionID="Identities" OpenRuleId="ShowIdentity" Title="Identities">
	<Columns>
		<Welririx:GridColumn ID="gcLastName" runat="server" FieldName="LastName" Caption="Last name" />
		<Welririx:GridColumn ID="gcFirstName" runat="server" FieldName="FirstName" Caption="First name" />
		<Welririx:GridColumn ID="gcMiddleName" runat="server" FieldName="MiddleName" Caption="Middle name" />
		<Welririx:GridColumn ID="gcContractorId" runat="server" FieldName="ContractorId" Caption="Contractor ID" />
		<Welririx:GridColumn ID="gcExpireDate" runat="server" FieldName="ExpireDate" Caption="Expires" />
	</Columns>
</Welririx:Grid>
<Welririx:Container ID="Details" runat="server">
	<Welririx:UserControlContainer ID="IdentityDetail" runat="server" Moniker="Welririx.Resources.IdentityBrowserDetailApplet" />
	<Welririx:UserControlContainer ID="ContactDetail" runat="server" Moniker="Welririx.Resources.ContactInfoApplet" />
</Welririx:Container>
<p><Welririx:Button ID="btClose" runat="server" Text="Close" RuleId="CloseWindow" /></p>
</form>
</body>
</html>
