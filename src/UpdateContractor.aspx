<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Create Contractor</title></head>
<body>
<form id="form1" runat="server">
<Welririx:GroupBox ID="gbContractor" runat="server" Title="Contractor">
	<p>Last name <Welririx:EditBox ID="ebLastName" runat="server" Bind="Identity.LastName" Enabled="false" />
	First name <Welririx:EditBox ID="ebFirstName" runat="server" Bind="Identity.FirstName" Enabled="false" /></p>
	<p>Contractor ID <Welririx:EditBox ID="ebContractorId" runat="server" Bind="Identity.ContractorId" Required="true" /></p>
</Welririx:GroupBox>
<Welririx:Button ID="btSave" runat="server" Text="Save" RuleId="Save" />
<Welririx:Button ID="btCancel" runat="server" Text="Cancel" RuleId="Cancel" />
</form>
</body>
</html>
