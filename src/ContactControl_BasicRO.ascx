<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.ContactControl_BasicRO" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<%-- The contact control's layout when the host shows it disabled: every field locked. --%>
<Welririx:GroupBox ID="GroupBox123" runat="server" Title="Contact">
<Welririx:GroupBox ID="GroupBox2" runat="server" Title="Name">
	<p>Title <Welririx:EditBox ID="ebTitle" runat="server" Bind="Contact.Identity.Title" Enabled="false" />
	First name <Welririx:EditBox ID="ebFirstName" runat="server" Bind="Contact.Identity.FirstName" Enabled="false" />
	Middle <Welririx:EditBox ID="ebMI" runat="server" Bind="Contact.Identity.MiddleName" Enabled="false" />
	Last name <Welririx:EditBox ID="ebLastName" runat="server" Bind="Contact.Identity.LastName" Enabled="false" /></p>
	<p>Contact type <Welririx:EditBox ID="ebcontactType" runat="server" Bind="Contact.ContactType.Code" Enabled="false" />
	<Welririx:Button ID="infoButton" runat="server" Text="Identity" RuleId="OnDisplayInfoViewer" />
	<Welririx:Button ID="btDetail" runat="server" Text="Details" RuleId="Rule_DetailPress" /></p>
</Welririx:GroupBox>
<Welririx:GroupBox ID="GroupBox3" runat="server" Title="Address and phones">
	<p>Address <Welririx:EditBox ID="ebAddressLine1" runat="server" Bind="Contact.AddressLine1" Enabled="false" />
	<Welririx:EditBox ID="ebAddressLine2" runat="server" Bind="Contact.AddressLine2" Enabled="false" />
	City <Welririx:EditBox ID="ebCity" runat="server" Bind="Contact.City" Enabled="false" />
	State <Welririx:EditBox ID="ebState" runat="server" Bind="Contact.State" Enabled="false" />
	Zip <Welririx:EditBox ID="ebZip" runat="server" Bind="Contact.PostalCode" Enabled="false" />
	Country <Welririx:EditBox ID="ebCountry" runat="server" Bind="Contact.Country" Enabled="false" />
	<Welririx:CheckBox ID="cbForgn" runat="server" Bind="Contact.Foreign" RuleId="CheckForeign" UncheckRuleId="UncheckForeign" Enabled="false" /> Foreign</p>
	<p>Day phone <Welririx:EditBox ID="ebDayPhone" runat="server" Bind="Contact.DayPhone" Enabled="false" />
	Evening phone <Welririx:EditBox ID="ebEvePhone" runat="server" Bind="Contact.EveningPhone" Enabled="false" />
	Mobile <Welririx:EditBox ID="ebMobile" runat="server" Bind="Contact.MobileNumber" Enabled="false" />
	Fax <Welririx:EditBox ID="ebFax" runat="server" Bind="Contact.FaxNumber" Enabled="false" />
	Pager <Welririx:EditBox ID="ebPager" runat="server" Bind="Contact.PagerNumber" Enabled="false" />
	PIN <Welririx:EditBox ID="ebPagerPin" runat="server" Bind="Contact.PagerPIN" Enabled="false" />
	E-mail <Welririx:EditBox ID="ebemail" runat="server" Bind="Contact.EMailAddress" Enabled="false" /></p>
	<p><Welririx:CheckBox ID="CB_Owner" runat="server" Enabled="false" /> Owner <Welririx:CheckBox ID="CB_Tenant" runat="server" Enabled="false" /> Tenant</p>
</Welririx:GroupBox>
</Welririx:GroupBox>
