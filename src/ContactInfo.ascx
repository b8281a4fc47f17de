<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.ContactInfo" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:GroupBox ID="GroupBox1" runat="server" Title="Contact">
	<p>Title <Welririx:EditBox ID="Etitle" runat="server" Bind="Info.Identity.Title" />
	Last name <Welririx:EditBox ID="name" runat="server" Bind="Info.Identity.LastName" />
	First name <Welririx:EditBox ID="firstname" runat="server" Bind="Info.Identity.FirstName" />
	Middle name <Welririx:EditBox ID="Editbox3" runat="server" Bind="Info.Identity.MiddleName" />
	Type <Welririx:EditBox ID="contacttype" runat="server" Bind="Info.ContactType.Code" /></p>
	<p>Address <Welririx:EditBox ID="addr1" runat="server" Bind="Info.AddressLine1" />
	<Welririx:EditBox ID="addr2" runat="server" Bind="Info.AddressLine2" />
	City <Welririx:EditBox ID="city" runat="server" Bind="Info.City" />
	State <Welririx:EditBox ID="state" runat="server" Bind="Info.State" />
	Zip <Welririx:EditBox ID="zip" runat="server" Bind="Info.PostalCode" />
	Country <Welririx:EditBox ID="country" runat="server" Bind="Info.Country" />
	<Welririx:CheckBox ID="Cforeign" runat="server" Bind="Info.Foreign" /> Foreign</p>
	<p>Expires <Welririx:EditBox ID="ebExpireDate" runat="server" Bind="Info.ExpireDate" />
	Correspondence <Welririx:EditBox ID="ebCorrespondenceDelivery" runat="server" />
	<Welririx:Button ID="infoButton" runat="server" Text="Edit identity" RuleId="OnDisplayInfoViewer" /></p>
</Welririx:GroupBox>
<Welririx:GroupBox ID="contactGroup2" runat="server" Title="Phones and e-mail">
	<p>Day <Welririx:EditBox ID="dayphone" runat="server" Bind="Info.DayPhone" MaskFormat="(###) ###-####" />
	Evening <Welririx:EditBox ID="eveningphone" runat="server" Bind="Info.EveningPhone" MaskFormat="(###) ###-####" />
	Mobile <Welririx:EditBox ID="mobile" runat="server" Bind="Info.MobileNumber" MaskFormat="(###) ###-####" />
	Fax <Welririx:EditBox ID="fax" runat="server" Bind="Info.FaxNumber" MaskFormat="(###) ###-####" />
	Pager <Welririx:EditBox ID="pager" runat="server" Bind="Info.PagerNumber" MaskFormat="(###) ###-####" />
	PIN <Welririx:EditBox ID="pin" runat="server" Bind="Info.PagerPIN" />
	E-mail <Welririx:EditBox ID="email" runat="server" Bind="Info.EMailAddress" /></p>
</Welririx:GroupBox>
