<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.ContactIdentitySearch" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<%-- The identity control's pick list (ContactIdentitySearchAddApplet). The grid's columns are those the applet fills. --%>
<!DOCTYPE html>
<html>
<head runat="server"><title>Identities</title></head>
<body>
<form id="form1" runat="server">
<Welririx:SearchGridLayout ID="SearchGridLayout1" runat="server">
<Welririx:GroupBox ID="GroupBox1" runat="server" Title="Names">
	<p>Last name <Welririx:EditBox ID="ebLastName" runat="server" Bind="ContactIdentity.LastName" />
	First name <Welririx:EditBox ID="ebFirstName" runat="server" Bind="ContactIdentity.FirstName" />
	Middle <Welririx:EditBox ID="ebMidName" runat="server" Bind="ContactIdentity.MiddleName" /></p>
</Welririx:GroupBox>
<Welririx:Grid ID="ContactList" runat="server" Title="Identities">
	<Columns>
		<Welririx:GridColumn ID="gcIdentityKey" runat="server" Caption="Identity" />
		<Welririx:GridColumn ID="gcLastName" runat="server" Caption="Last name" />
		<Welririx:GridColumn ID="gcFirstName" runat="server" Caption="First name" />
		<Welririx:GridColumn ID="gcMiddleName" runat="server" Caption="Middle" />
		<Welririx:GridColumn ID="gcCustomerNumber" runat="server" Caption="Customer number" />
		<Welririx:GridColumn ID="gcLast4" runat="server" Caption="ID last 4" />
	</Columns>
</Welririx:Grid>
<p><Welririx:Button ID="btSelect" runat="server" Text="Select" RuleId="OnClickSelect" />
<Welririx:Button ID="btAdd" runat="server" Text="Add" RuleId="OnClickAdd" />
<Welririx:Button ID="btClose" runat="server" Text="Close" RuleId="CloseWindow" /></p>
</Welririx:SearchGridLayout>
</form>
</body>
</html>
