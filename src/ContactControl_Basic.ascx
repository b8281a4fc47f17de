<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.ContactControl_Basic" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<%-- The contact control's basic layout (ContactControlApplet and its read-only and disabled-can-edit variants). --%>
<Welririx:GroupBox ID="GroupBox123" runat="server" Title="Contact">
<Welririx:GroupBox ID="GroupBox2" runat="server" Title="Name">
	<p>Title <Welririx:EditBox ID="ebTitle" runat="server" Bind="Contact.Identity.Title" />
	First name <Welririx:EditBox ID="ebFirstName" runat="server" Bind="Contact.Identity.FirstName" />
	Middle <Welririx:EditBox ID="ebMI" runat="server" Bind="Contact.Identity.MiddleName" />
	Last name <Welririx:EditBox ID="ebLastName" runat="server" Bind="Contact.Identity.LastName" /></p>
	<p>Contact type <Welririx:EditBox ID="ebcontactType" runat="server" Bind="Contact.ContactType.Code" />
	<Welririx:Button ID="infoButton" runat="server" Text="Identity" RuleId="OnDisplayInfoViewer" />
	<Welririx:Button ID="btSearch" runat="server" Text="Search" RuleId="SearchContact" />
	<Welririx:Button ID="btLookup" runat="server" Text="Lookup" RuleId="SearchContactPopup" />
	<Welririx:Button ID="btDetail" runat="server" Text="Details" RuleId="Rule_DetailPress" /></p>
</Welririx:GroupBox>
<Welririx:GroupBox ID="GroupBox3" runat="server" Title="Address and phones">
	<p>Address <Welririx:EditBox ID="ebAddressLine1" runat="server" Bind="Contact.AddressLine1" />
	<Welririx:EditBox ID="ebAddressLine2" runat="server" Bind="Contact.AddressLine2" />
	City <Welririx:EditBox ID="ebCity" runat="server" Bind="Contact.City" />
	State <Welririx:EditBox ID="ebState" runat="server" Bind="Contact.State" />
	Zip <Welririx:EditBox ID="ebZip" runat="server" Bind="Contact.PostalCode" />
	Country <Welririx:EditBox ID="ebCountry" runat="server" Bind="Contact.Country" />
	<Welririx:CheckBox ID="cbForgn" runat="server" Bind="Contact.Foreign" RuleId="CheckForeign" UncheckRuleId="UncheckForeign" /> Foreign</p>
	<p>Day phone <Welririx:EditBox ID="ebDayPhone" runat="server" Bind="Contact.DayPhone" />
	Evening phone <Welririx:EditBox ID="ebEvePhone" runat="server" Bind="Contact.EveningPhone" />
	Mobile <Welririx:EditBox ID="ebMobile" runat="server" Bind="Contact.MobileNumber" />
	Fax <Welririx:EditBox ID="ebFax" runat="server" Bind="Contact.FaxNumber" />
	Pager <Welririx:EditBox ID="ebPager" runat="server" Bind="Contact.PagerNumber" />
	PIN <Welririx:EditBox ID="ebPagerPin" runat="server" Bind="Contact.PagerPIN" />
	E-mail <Welririx:EditBox ID="ebemail" runat="server" Bind="Contact.EMailAddress" /></p>
	<p><Welririx:CheckBox ID="CB_Owner" runat="server" /> Owner <Welririx:CheckBox ID="CB_Tenant" runat="server" /> Tenant</p>
</Welririx:GroupBox>
</Welririx:GroupBox>
