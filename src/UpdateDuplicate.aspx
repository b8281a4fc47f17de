<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.UpdateDuplicate" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Duplicate or alias</title></head>
<body>
<form id="form1" runat="server">
<Welririx:GroupBox ID="GContact" runat="server" Title="Duplicate or alias">
	<p><Welririx:RadioButton ID="_rbSourcePrimary" runat="server" GroupName="Primary" /> Primary:
	<Welririx:EditBox ID="_ebSource2" runat="server" Enabled="false" /></p>
	<p><Welririx:RadioButton ID="_rbDestinationPrimary" runat="server" GroupName="Primary" /> Primary:
	<Welririx:EditBox ID="_ebDestination2" runat="server" Enabled="false" /></p>
	<p>Last name <Welririx:EditBox ID="_ebDestinationLastName" runat="server" Bind="DestinationIdentity.LastName" />
	First name <Welririx:EditBox ID="_ebDestinationFirstName" runat="server" Bind="DestinationIdentity.FirstName" />
	Middle <Welririx:EditBox ID="_ebDestinationMiddleName" runat="server" Bind="DestinationIdentity.MiddleName" />
	<Welririx:Button ID="btSelectDestination" runat="server" Text="Pick" RuleId="SelectDestinationIdentity" /></p>
	<p>Kind <Welririx:DropDownBox ID="_ddDuplicateType" runat="server" /></p>
</Welririx:GroupBox>
<Welririx:NavigationBar ID="NavigationBar1" runat="server">
	<Welririx:Button ID="btSave" runat="server" Text="Save" RuleId="UpdateDuplicate" />
	<Welririx:Button ID="btCancel" runat="server" Text="Cancel" RuleId="CancelChanges" />
</Welririx:NavigationBar>
</form>
</body>
</html>
