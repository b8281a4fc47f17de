<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.UpdateLicensedRelationship" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Licensed contact</title></head>
<body>
<form id="form1" runat="server">
<Welririx:GroupBox ID="GContact" runat="server" Title="Licensed contact">
	<p>For <Welririx:EditBox ID="ELastName" runat="server" Bind="SourceIdentity.LastName" Enabled="false" />
	<Welririx:EditBox ID="EFirstName" runat="server" Bind="SourceIdentity.FirstName" Enabled="false" /></p>
	<p>Licensee: last name <Welririx:EditBox ID="_ebDestinationLastName" runat="server" Bind="DestinationIdentity.LastName" />
	First name <Welririx:EditBox ID="_ebDestinationFirstName" runat="server" Bind="DestinationIdentity.FirstName" />
	Middle <Welririx:EditBox ID="_ebDestinationMiddleName" runat="server" Bind="DestinationIdentity.MiddleName" />
	<Welririx:Button ID="btFindDestination" runat="server" Text="Find" RuleId="OnNameFieldChanged" />
	<Welririx:Button ID="btSelectDestination" runat="server" Text="Pick" RuleId="SelectDestinationIdentity" /></p>
	<p>Effective <Welririx:EditBox ID="ebEffectiveDate" runat="server" Bind="Relationship.EffectiveDate" />
	Expires <Welririx:EditBox ID="ebExpireDate" runat="server" Bind="Relationship.ExpireDate" /></p>
</Welririx:GroupBox>
<Welririx:NavigationBar ID="NavigationBar1" runat="server">
	<Welririx:Button ID="btSave" runat="server" Text="Save" RuleId="UpdateRelationship" />
	<Welririx:Button ID="btCancel" runat="server" Text="Cancel" RuleId="CancelChanges" />
</Welririx:NavigationBar>
</form>
</body>
</html>
