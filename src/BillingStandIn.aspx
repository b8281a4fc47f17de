<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<%-- The view of the billing module's stand-in applets (stubs/Modules/BillingApplets.cs). --%>
<!DOCTYPE html>
<html>
<head runat="server"><title>Billing</title></head>
<body>
<form id="form1" runat="server">
<p><Welririx:Label ID="lblText" runat="server" /></p>
<p><Welririx:EditBox ID="ebDate" runat="server" /> <Welririx:EditBox ID="ebReason" runat="server" /></p>
<Welririx:Button ID="btOk" runat="server" Text="OK" RuleId="Ok" />
<Welririx:Button ID="btClose" runat="server" Text="Close" RuleId="CloseWindow" />
</form>
</body>
</html>
