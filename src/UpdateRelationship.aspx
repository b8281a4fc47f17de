<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.UpdateRelationship" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Relationship</title></head>
<body>
<form id="form1" runat="server">
<Welririx:GroupBox ID="GContact" runat="server" Title="Relationship">
	<p>Source <Welririx:EditBox ID="_ebSource2" runat="server" Enabled="false" />
	is <Welririx:DropDownBox ID="_ebSourceType" runat="server" Bind="Relationship.SourceRelationship.Code" /></p>
	<p>Last name <Welririx:EditBox ID="_ebSourceLastName" runat="server" Bind="SourceIdentity.LastName" />
	First name <Welririx:EditBox ID="_ebSourceFirstName" runat="server" Bind="SourceIdentity.FirstName" />
	Middle <Welririx:EditBox ID="_ebSourceMiddleName" runat="server" Bind="SourceIdentity.MiddleName" />
	<Welririx:Button ID="btFindSource" runat="server" Text="Find" RuleId="OnNameFieldChanged" />
	<Welririx:Button ID="btSelectSource" runat="server" Text="Pick" RuleId="SelectSourceIdentity" /></p>
	<p>Destination <Welririx:EditBox ID="_ebDestination2" runat="server" Enabled="false" />
	is <Welririx:DropDownBox ID="_ebDestinationType" runat="server" Bind="Relationship.DestinationRelationship.Code" /></p>
	<p>Last name <Welririx:EditBox ID="_ebDestinationLastName" runat="server" Bind="DestinationIdentity.LastName" />
	First name <Welririx:EditBox ID="_ebDestinationFirstName" runat="server" Bind="DestinationIdentity.FirstName" />
	Middle <Welririx:EditBox ID="_ebDestinationMiddleName" runat="server" Bind="DestinationIdentity.MiddleName" />
	<Welririx:Button ID="btFindDestination" runat="server" Text="Find" RuleId="OnNameFieldChanged" />
	<Welririx:Button ID="btSelectDestination" runat="server" Text="Pick" RuleId="SelectDestinationIdentity" /></p>
	<p>Effective <Welririx:EditBox ID="ebEffectiveDate" runat="server" Bind="Relationship.EffectiveDate" />
	Expires <Welririx:EditBox ID="ebExpireDate" runat="server" Bind="Relationship.ExpireDate" />
	Comments <Welririx:EditBox ID="ebComments" runat="server" Bind="Relationship.Comments" /></p>
	<p><Welririx:CheckBox ID="_cbAlsoAddLicensedContact" runat="server" /> Also add the destination as a licensed contact</p>
</Welririx:GroupBox>
<Welririx:NavigationBar ID="NavigationBar1" runat="server">
	<Welririx:Button ID="btSave" runat="server" Text="Save" RuleId="UpdateRelationship" />
	<Welririx:Button ID="btCancel" runat="server" Text="Cancel" RuleId="CancelChanges" />
</Welririx:NavigationBar>
</form>
</body>
</html>
