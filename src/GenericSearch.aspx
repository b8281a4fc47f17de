<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<%-- The view of the stand-in portal's generic search (stubs/UI/Web/GenericSearch.cs). --%>
<!DOCTYPE html>
<html>
<head runat="server"><title>Search</title></head>
<body>
<form id="form1" runat="server">
<Welririx:Grid ID="gdSearch" runat="server">
	<Columns>
		<Welririx:GridColumn ID="gcKey" runat="server" Caption="Key" />
		<Welririx:GridColumn ID="gcValue" runat="server" Caption="Code" />
	</Columns>
</Welririx:Grid>
<Welririx:Button ID="btSelect" runat="server" Text="Select" RuleId="Select" />
<Welririx:Button ID="btCancel" runat="server" Text="Cancel" RuleId="CloseWindow" />
</form>
</body>
</html>
