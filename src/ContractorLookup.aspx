<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.ContractorLookup" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Search Contractor</title></head>
<body>
<form id="form1" runat="server">
<Welririx:GroupBox ID="GroupBox1" runat="server" Title="Search for a contractor">
	<p>Last name <Welririx:EditBox ID="ebLastName" runat="server" />
	First name <Welririx:EditBox ID="ebFirstName" runat="server" />
	Middle name <Welririx:EditBox ID="ebMiddleName" runat="server" /></p>
	<p>Contractor ID <Welririx:EditBox ID="ebContractorId" runat="server" /></p>
	<p>City <Welririx:EditBox ID="ebCity" runat="server" />
	State <Welririx:EditBox ID="ebState" runat="server" />
	Zip <Welririx:EditBox ID="ebZip" runat="server" /></p>
	<p>Day phone <Welririx:EditBox ID="ebDayPhone" runat="server" />
	Evening phone <Welririx:EditBox ID="ebEveningPhone" runat="server" />
	Mobile phone <Welririx:EditBox ID="ebMobilePhone" runat="server" />
	E-mail <Welririx:EditBox ID="ebEmail" runat="server" /></p>
	<p><Welririx:CheckBox ID="cbForeign" runat="server" RuleId="CheckForeign" UncheckRuleId="UncheckForeign" /> Foreign address</p>
	<p><Welririx:Button ID="btnSearch" runat="server" Text="Search" RuleId="PerformSearch" />
	<Welririx:Button ID="btnClear" runat="server" Text="Clear" RuleId="ClearForm" /></p>
</Welririx:GroupBox>
<Welririx:Grid ID="ContactList" runat="server" CollectionID="Contacts" Title="Contractors">
	<Columns>
		<Welririx:GridColumn ID="gcContractorId" runat="server" FieldName="Identity.ContractorId" Caption="Contractor ID" />
		<Welririx:GridColumn ID="gcLastName" runat="server" FieldName="Identity.LastName" Caption="Last name" />
		<Welririx:GridColumn ID="gcFirstName" runat="server" FieldName="Identity.FirstName" Caption="First name" />
		<Welririx:GridColumn ID="gcMiddleName" runat="server" FieldName="Identity.MiddleName" Caption="Middle name" />
		<Welririx:GridColumn ID="gcCity" runat="server" FieldName="City" Caption="City" />
		<Welririx:GridColumn ID="gcState" runat="server" FieldName="State" Caption="State" />
		<Welririx:GridColumn ID="gcZip" runat="server" FieldName="PostalCode" Caption="Zip" />
		<Welririx:GridColumn ID="gcDayPhone" runat="server" FieldName="DayPhone" Caption="Day phone" />
	</Columns>
</Welririx:Grid>
<p><Welririx:Button ID="btnSelect" runat="server" Text="Select" RuleId="SelectContact" />
<Welririx:Button ID="btnQuit" runat="server" Text="Quit" RuleId="QuitSearch" /></p>
</form>
</body>
</html>
