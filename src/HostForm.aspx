<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.HostFormPage" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<%@ Register TagPrefix="Resources" Namespace="Welririx.Resources" Assembly="Welririx.Resources" %>
<%-- The stand-in portal's host form (stubs/UI/Web/HostForm.cs): another module's form with the contact or identity control. --%>
<!DOCTYPE html>
<html>
<head runat="server"><title>Host form</title></head>
<body>
<form id="form1" runat="server">
<Resources:ContactControl ID="ContactControl1" runat="server" />
<Welririx:UserControlContainer ID="IdentityControl1" runat="server" />
<p>Result: <Welririx:Label ID="lblResult" runat="server" /> Key: <Welririx:Label ID="lblKey" runat="server" /></p>
<Welririx:Button ID="btSave" runat="server" Text="Save" RuleId="Save" />
<Welririx:Button ID="btClose" runat="server" Text="Close" RuleId="CloseWindow" />
</form>
</body>
</html>
