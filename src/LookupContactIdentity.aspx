<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.LookupContactIdentity" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Select identity</title></head>
<body>
<form id="form1" runat="server">
<Welririx:SearchGridLayout ID="SearchGridLayout1" runat="server">
<Welririx:GroupBox ID="GroupBox1" runat="server" Title="Search">
	<p>Last name <Welririx:EditBox ID="ebLastName" runat="server" Bind="Contact.Identity.LastName" />
	First name <Welririx:EditBox ID="ebFirstName" runat="server" Bind="Contact.Identity.FirstName" />
	Middle <Welririx:EditBox ID="ebMidName" runat="server" Bind="Contact.Identity.MiddleName" />
	<Welririx:Button ID="btSearch" runat="server" Text="Search" RuleId="OnClickSearch" /></p>
</Welririx:GroupBox>
<Welririx:Grid ID="gdContacts" runat="server" CollectionID="SearchResults" Title="Identities">
	<Columns>
		<Welririx:GridColumn ID="gIdentityKey" runat="server" FieldName="Identity.IdentityKey" Caption="Identity" />
		<Welririx:GridColumn ID="gLastName" runat="server" FieldName="Identity.LastName" Caption="Last name" />
		<Welririx:GridColumn ID="gFirstName" runat="server" FieldName="Identity.FirstName" Caption="First name" />
		<Welririx:GridColumn ID="gMiddleName" runat="server" FieldName="Identity.MiddleName" Caption="Middle" />
		<Welririx:GridColumn ID="gCustomerNumber" runat="server" FieldName="Identity.CustomerNumber" Caption="Customer number" />
		<Welririx:GridColumn ID="gIDLast4" runat="server" FieldName="Identity.IDLast4" Caption="ID last 4" />
		<Welririx:GridColumn ID="gCity" runat="server" FieldName="City" Caption="City" />
	</Columns>
</Welririx:Grid>
<Welririx:Button ID="btSelect" runat="server" Text="Select" RuleId="OnClickSelect" />
</Welririx:SearchGridLayout>
</form>
</body>
</html>
