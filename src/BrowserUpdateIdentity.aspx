<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.BrowserUpdateIdentity" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Identity</title></head>
<body>
<form id="form1" runat="server">
<Welririx:GroupBox ID="_gbGroupBox" runat="server" Title="Identity">
	<p>Title <Welririx:EditBox ID="EditTitle" runat="server" Bind="Identity.Title" />
	Last name <Welririx:EditBox ID="EditLastName" runat="server" Bind="Identity.LastName" Required="true" />
	First name <Welririx:EditBox ID="EditFirstName" runat="server" Bind="Identity.FirstName" />
	Middle <Welririx:EditBox ID="EditMI" runat="server" Bind="Identity.MiddleName" /></p>
	<p>ID number <Welririx:EditBox ID="EditId" runat="server" Bind="Identity.IDNumber" />
	ID type <Welririx:EditBox ID="EditIdType" runat="server" Bind="Identity.IDType" />
	Birth date <Welririx:EditBox ID="EditBirthdate" runat="server" Bind="Identity.Birthdate" /></p>
	<p>Federal tax ID <Welririx:EditBox ID="EditFedTaxID" runat="server" Bind="Identity.FederalTaxId" />
	State tax ID <Welririx:EditBox ID="EditStateTaxID" runat="server" Bind="Identity.StateTaxId" />
	Customer number <Welririx:EditBox ID="EditCustomerNo" runat="server" Bind="Identity.CustomerNumber" />
	Expires <Welririx:EditBox ID="ebExpireDate" runat="server" Bind="Identity.ExpireDate" /></p>
	<p><Welririx:CheckBox ID="_cbIsContractor" runat="server" Bind="Identity.IsContractor" RuleId="OnIsContractorChanged" UncheckRuleId="OnIsContractorChanged" /> Contractor
	Contractor ID <Welririx:EditBox ID="_ebContractorId" runat="server" Bind="Identity.ContractorId" /></p>
</Welririx:GroupBox>
<Welririx:NavigationBar ID="NavigationBar1" runat="server">
	<Welririx:Button ID="_btSave" runat="server" Text="Save" RuleId="AddNewIdentity" />
	<Welririx:Button ID="_btEdit" runat="server" Text="Edit" RuleId="InfoEditButtonClicked" Argument="_gbGroupBox" />
	<Welririx:Button ID="btUpdate" runat="server" Text="Save" RuleId="DefaultUpdateRule" EditModeOnly="true" />
	<Welririx:Button ID="btCancel" runat="server" Text="Close" RuleId="CancelChanges" />
</Welririx:NavigationBar>
<Welririx:TabPane ID="tabPageContacts" runat="server" Text="Contacts" RuleId="SwapTabPaneRule" Selected="true" />
<Welririx:TabPane ID="tabPageDuplicates" runat="server" Text="Duplicates and trade names" RuleId="SwapTabPaneRule" />
<Welririx:TabPane ID="tabPageRelationships" runat="server" Text="Relationships" RuleId="SwapTabPaneRule" />
<Welririx:TabPane ID="tabPageFinancial" runat="server" Text="Financial" RuleId="SwapTabPaneRule" />
<Welririx:TabPane ID="tabPageLicenses" runat="server" Text="Licenses" RuleId="SwapTabPaneRule" />
<Welririx:TabPane ID="tabPageInsurance" runat="server" Text="Insurance" RuleId="SwapTabPaneRule" />
<Welririx:TabPane ID="tabPageNotification" runat="server" Text="Notifications" RuleId="SwapTabPaneRule" />
</form>
</body>
</html>
