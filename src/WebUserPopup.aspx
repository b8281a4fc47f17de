<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<%-- The view of the stand-in web-user name popup (stubs/Modules/WebUserPopup.cs). --%>
<!DOCTYPE html>
<html>
<head runat="server"><title>Web users</title></head>
<body>
<form id="form1" runat="server">
<Welririx:Grid ID="gdWebUsers" runat="server" CollectionID="WebUsers" Title="Web users">
	<Columns>
		<Welririx:GridColumn ID="gcUserName" runat="server" FieldName="UserName" Caption="User name" />
		<Welririx:GridColumn ID="gcEmail" runat="server" FieldName="Email" Caption="E-mail" />
	</Columns>
</Welririx:Grid>
<p><Welririx:Button ID="btSelect" runat="server" Text="Select" RuleId="Select" />
<Welririx:Button ID="btCancel" runat="server" Text="Cancel" RuleId="CloseWindow" /></p>
</form>
</body>
</html>
