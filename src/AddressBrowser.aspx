<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<%-- The stand-in address browser of the property module (stubs/Modules/AddressBrowser.cs): an address and its contacts. --%>
<!DOCTYPE html>
<html>
<head runat="server"><title>Address</title></head>
<body>
<form id="form1" runat="server">
<p>Address <Welririx:Label ID="lblAddress" runat="server" /></p>
<Welririx:UserControlContainer ID="AddressContacts" runat="server" Moniker="Welririx.Resources.AddressContactApplet" />
<p><Welririx:Button ID="btClose" runat="server" Text="Close" RuleId="CloseWindow" /></p>
</form>
</body>
</html>
