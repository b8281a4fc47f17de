<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.BrowserUpdateContact" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Create and Update Contact</title></head>
<body>
<form id="form1" runat="server">
<Welririx:GroupBox ID="GContact" runat="server" Title="Contact">
	<p>Title <Welririx:EditBox ID="ETitle" runat="server" Bind="Identity.Title" />
	Last name <Welririx:EditBox ID="ELastName" runat="server" Bind="Identity.LastName" />
	First name <Welririx:EditBox ID="EFirstName" runat="server" Bind="Identity.FirstName" />
	Middle <Welririx:EditBox ID="EMiddleInitial" runat="server" Bind="Identity.MiddleName" /></p>
	<p>Contact type <Welririx:EditBox ID="DContactType" runat="server" Bind="Contact.ContactType.Code" />
	<Welririx:CheckBox ID="CForeign" runat="server" Bind="Contact.Foreign" RuleId="CheckForeign" UncheckRuleId="UncheckForeign" /> Foreign address</p>
	<p>Address <Welririx:EditBox ID="EAddressLine1" runat="server" Bind="Contact.AddressLine1" />
	Address line 2 <Welririx:EditBox ID="EAddressLine2" runat="server" Bind="Contact.AddressLine2" /></p>
	<p>City <Welririx:EditBox ID="ECity" runat="server" Bind="Contact.City" />
	State <Welririx:EditBox ID="EState" runat="server" Bind="Contact.State" />
	Zip <Welririx:EditBox ID="EPostalCode" runat="server" Bind="Contact.PostalCode" />
	Country <Welririx:EditBox ID="ECountry" runat="server" Bind="Contact.Country" /></p>
	<p>Expires <Welririx:EditBox ID="ebExpireDate" runat="server" Bind="Contact.ExpireDate" /></p>
</Welririx:GroupBox>
<Welririx:GroupBox ID="Gphone" runat="server" Title="Phones and e-mail">
	<p>Day phone <Welririx:EditBox ID="EDayPhone" runat="server" Bind="Contact.DayPhone" />
	Evening phone <Welririx:EditBox ID="EEveningPhone" runat="server" Bind="Contact.EveningPhone" />
	Mobile <Welririx:EditBox ID="EMobile" runat="server" Bind="Contact.MobileNumber" /></p>
	<p>Fax <Welririx:EditBox ID="EFax" runat="server" Bind="Contact.FaxNumber" />
	Pager <Welririx:EditBox ID="EPager" runat="server" Bind="Contact.PagerNumber" />
	Pager PIN <Welririx:EditBox ID="EPagerPIN" runat="server" Bind="Contact.PagerPIN" /></p>
	<p>E-mail <Welririx:EditBox ID="Eemail" runat="server" Bind="Contact.EMailAddress" />
	Correspondence <Welririx:DropDownBox ID="ddbCorrespondenceDelivery" runat="server" Bind="Contact.CorrespondenceDelivery">
		<Welririx:DropDownItem ID="dropDownItem1" runat="server" Text="Mail" Value="Mail" />
		<Welririx:DropDownItem ID="dropDownItem2" runat="server" Text="Email" Value="Email" />
		<Welririx:DropDownItem ID="dropDownItem3" runat="server" Text="Both" Value="Both" />
	</Welririx:DropDownBox></p>
	<p>Web user <Welririx:EditBox ID="ebWebUser" runat="server" Bind="Contact.WebUser.UserName" Enabled="false" InfoViewer="Welririx.DynamicPortal.WebUserViewerApplet" /></p>
</Welririx:GroupBox>
<Welririx:NavigationBar ID="NavigationBar1" runat="server">
	<Welririx:Button ID="btSaveContact" runat="server" Text="Save" RuleId="UpdateContact" />
	<Welririx:Button ID="btCancel" runat="server" Text="Cancel" RuleId="CancelChanges" />
	<Welririx:Button ID="btAssociateContractor" runat="server" Text="Associate contractor" RuleId="OnAssociateContractor" />
	<Welririx:Button ID="btWebUserViewer" runat="server" Text="View web user" RuleId="OnWebUserViewer" />
	<Welririx:Button ID="btCreateWebUser" runat="server" Text="Create web user" RuleId="OnCreateWebUser" />
</Welririx:NavigationBar>
</form>
</body>
</html>
