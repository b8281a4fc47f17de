<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.StartPage" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Contacts and identities</title></head>
<body>
<form id="form1" runat="server">
<h1>Contacts and identities</h1>
<p>Last returned: <Welririx:Label ID="lblReturned" runat="server" /></p>
<Welririx:PortalEntry ID="ContractorLookupById" runat="server" Text="Contractor lookup"
	Moniker="Welririx.Resources.ContractorLookupApplet" Arguments="Contractor ID:string" />
<Welririx:PortalEntry ID="ContractorLookupByIdentity" runat="server" Text="Contractor lookup by identity key"
	Moniker="Welririx.Resources.ContractorLookupApplet" Arguments="Identity key:int" />
<Welririx:PortalEntry ID="NewIdentity" runat="server" Text="New identity"
	Moniker="Welririx.Resources.UpdateIdentityApplet" Arguments="Identity key:blank" />
<Welririx:PortalEntry ID="OpenIdentity" runat="server" Text="Open identity"
	Moniker="Welririx.Resources.UpdateIdentityApplet" Arguments="Identity key:int" />
</form>
</body>
</html>
