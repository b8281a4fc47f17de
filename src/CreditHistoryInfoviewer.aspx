<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Credit History</title></head>
<body>
<form id="form1" runat="server">
<p>Last name <Welririx:EditBox ID="ebLastName" runat="server" Bind="Identity.LastName" Enabled="false" />
First name <Welririx:EditBox ID="ebFirstName" runat="server" Bind="Identity.FirstName" Enabled="false" /></p>
<Welririx:Grid ID="gdCreditHistory" runat="server" CollectionID="CreditHistory" Title="Credit history, newest first">
	<Columns>
		<Welririx:GridColumn ID="gcDate" runat="server" FieldName="HistoryDate" Caption="Date" />
		<Welririx:GridColumn ID="gcRating" runat="server" FieldName="Rating" Caption="Rating" />
		<Welririx:GridColumn ID="gcScore" runat="server" FieldName="Score" Caption="Score" />
	</Columns>
</Welririx:Grid>
<Welririx:Button ID="btClose" runat="server" Text="Close" RuleId="CloseWindow" />
</form>
</body>
</html>
