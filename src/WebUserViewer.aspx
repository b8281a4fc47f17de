<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<%-- The view of the stand-in web-user viewer (stubs/Modules/DynamicPortalApplets.cs). --%>
<!DOCTYPE html>
<html>
<head runat="server"><title>Web user</title></head>
<body>
<form id="form1" runat="server">
<p>User name <Welririx:EditBox ID="ebUserName" runat="server" Bind="WebUser.UserName" Enabled="false" />
E-mail <Welririx:EditBox ID="ebEmail" runat="server" Bind="WebUser.Email" Enabled="false" /></p>
<Welririx:Button ID="btClose" runat="server" Text="Close" RuleId="Close" />
</form>
</body>
</html>
