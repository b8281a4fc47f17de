<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.ContactSearch" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Search Contact</title></head>
<body>
<form id="form1" runat="server">
<Welririx:GroupBox ID="GroupBox1" runat="server" Title="Search for a contact">
	<p>Last name <Welririx:EditBox ID="ebLastName" runat="server" Bind="Identity.LastName" />
	First name <Welririx:EditBox ID="ebFirstName" runat="server" Bind="Identity.FirstName" />
	Contractor ID <Welririx:EditBox ID="ebContractorId" runat="server" Bind="Identity.ContractorId" /></p>
	<p>City <Welririx:EditBox ID="ebCity" runat="server" Bind="Contact.City" />
	State <Welririx:EditBox ID="ebState" runat="server" Bind="Contact.State" />
	Zip <Welririx:EditBox ID="ebZip" runat="server" Bind="Contact.PostalCode" /></p>
	<p>Day phone <Welririx:EditBox ID="ebDayPhone" runat="server" Bind="Contact.DayPhone" />
	Evening phone <Welririx:EditBox ID="ebEveningPhone" runat="server" Bind="Contact.EveningPhone" />
	Mobile phone <Welririx:EditBox ID="ebMobilePhone" runat="server" Bind="Contact.MobileNumber" />
	E-mail <Welririx:EditBox ID="ebEmail" runat="server" Bind="Contact.EMailAddress" /></p>
	<p>Licence type <Welririx:EditBox ID="ebLicenseType" runat="server" Bind="License.LicenseType.Code" />
	Licence number <Welririx:EditBox ID="ebLicenseNo" runat="server" Bind="License.LicenseNumber" />
	Trade name <Welririx:EditBox ID="ebDbaName" runat="server" Bind="DbaName.Name" />
	Insurance policy <Welririx:EditBox ID="ebPolicyNo" runat="server" Bind="Insurance.PolicyNumber" /></p>
	<p><Welririx:CheckBox ID="cbForeign" runat="server" RuleId="CheckForeign" UncheckRuleId="UncheckForeign" /> Foreign address
	<Welririx:CheckBox ID="_cbIsLicensed" runat="server" /> Licensed contractors only
	<Welririx:CheckBox ID="_cbIsContractor" runat="server" /> Contractors only</p>
	<p><Welririx:Button ID="btnSearch" runat="server" Text="Search" RuleId="PerformSearch" />
	<Welririx:Button ID="btnClear" runat="server" Text="Clear" RuleId="ClearForm" /></p>
</Welririx:GroupBox>
<p><Welririx:Label ID="_lbNoneFound" runat="server" Text="No contact matches all of the search; these are near matches on the last name." /></p>
<p><Welririx:Label ID="_lbAddNew" runat="server" /></p>
<Welririx:Grid ID="ContactList" runat="server" Title="Contacts" NewItemRuleId="AddContactId" MergeSetRuleId="AddContact" OpenRuleId="OpenContactViewer">
	<Columns>
		<Welririx:GridColumn ID="IDKEY" runat="server" Bind="Contact.Identity.IdentityKey" Caption="Identity" />
		<Welririx:GridColumn ID="NAMELAST" runat="server" Bind="Contact.Identity.LastName" Caption="Last name" />
		<Welririx:GridColumn ID="NAMEFIRST" runat="server" Bind="Contact.Identity.FirstName" Caption="First name" />
		<Welririx:GridColumn ID="NAMEMID" runat="server" Bind="Contact.Identity.MiddleName" Caption="Middle name" />
		<Welririx:GridColumn ID="ADDR1" runat="server" Bind="Contact.AddressLine1" Caption="Address" />
		<Welririx:GridColumn ID="CITY" runat="server" Bind="Contact.City" Caption="City" />
		<Welririx:GridColumn ID="STATE" runat="server" Bind="Contact.State" Caption="State" />
		<Welririx:GridColumn ID="POSTALCODE" runat="server" Bind="Contact.PostalCode" Caption="Zip" />
		<Welririx:GridColumn ID="DAYPHONE" runat="server" Bind="Contact.DayPhone" Caption="Day phone" />
	</Columns>
</Welririx:Grid>
<p><Welririx:Button ID="btnSelect" runat="server" Text="Select" RuleId="SelectContact" />
<Welririx:Button ID="btnUpdateContact" runat="server" Text="Update contact" RuleId="UpdateContact" />
<Welririx:Button ID="btnAddContact" runat="server" Text="Add contact" RuleId="AddContact" />
<Welririx:Button ID="btnAddContactId" runat="server" Text="New identity" RuleId="AddContactId" />
<Welririx:Button ID="skipContact" runat="server" Text="Skip" RuleId="ClearBOandContinue" Visible="false" />
<Welririx:Button ID="btnQuit" runat="server" Text="Quit" RuleId="QuitSearch" /></p>
</form>
</body>
</html>
