<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resource.EditControlConfirm" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:GroupBox ID="GroupBox3" runat="server" Title="New identity">
	<p>Title <Welririx:EditBox ID="ebTitle" runat="server" Bind="newContact.Identity.Title" />
	Last name <Welririx:EditBox ID="ebLastName" runat="server" Bind="newContact.Identity.LastName" Required="true" />
	First name <Welririx:EditBox ID="ebFirstName" runat="server" Bind="newContact.Identity.FirstName" />
	Middle initial <Welririx:EditBox ID="ebMI" runat="server" Bind="newContact.Identity.MiddleName" /></p>
</Welririx:GroupBox>
<Welririx:GroupBox ID="GroupBox2" runat="server" Title="Its contact">
	<p>Type <Welririx:EditBox ID="ebcontactType" runat="server" Bind="newContact.ContactType.Code" Required="true" />
	<Welririx:CheckBox ID="cbForgn" runat="server" Bind="newContact.Foreign" /> Foreign address</p>
	<p>Address <Welririx:EditBox ID="ebAddressLine1" runat="server" Bind="newContact.AddressLine1" />
	<Welririx:EditBox ID="ebAddressLine2" runat="server" Bind="newContact.AddressLine2" />
	City <Welririx:EditBox ID="ebCity" runat="server" Bind="newContact.City" />
	State <Welririx:EditBox ID="ebState" runat="server" Bind="newContact.State" />
	Zip <Welririx:EditBox ID="ebZip" runat="server" Bind="newContact.PostalCode" />
	Country <Welririx:EditBox ID="ebCountry" runat="server" Bind="newContact.Country" />
	Reference <Welririx:EditBox ID="EditBox7" runat="server" /></p>
	<p>Day phone <Welririx:EditBox ID="ebDayPhone" runat="server" Bind="newContact.DayPhone" />
	Evening phone <Welririx:EditBox ID="ebEvePhone" runat="server" Bind="newContact.EveningPhone" />
	Fax <Welririx:EditBox ID="ebFax" runat="server" Bind="newContact.FaxNumber" />
	Pager <Welririx:EditBox ID="ebPager" runat="server" Bind="newContact.PagerNumber" />
	PIN <Welririx:EditBox ID="ebPagerPin" runat="server" Bind="newContact.PagerPIN" />
	Mobile <Welririx:EditBox ID="ebMobile" runat="server" Bind="newContact.MobileNumber" />
	E-mail <Welririx:EditBox ID="ebemail" runat="server" Bind="newContact.EMailAddress" /></p>
</Welririx:GroupBox>
