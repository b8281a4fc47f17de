<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.ContactIdentityControl" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<%-- The identity control (ContactIdentityControlApplet): the names its host's Save resolves to one identity. --%>
<Welririx:GroupBox ID="gbIdentity" runat="server" Title="Identity">
	<p>Last name <Welririx:EditBox ID="ebLastName" runat="server" Bind="ContactIdentity.LastName" />
	First name <Welririx:EditBox ID="ebFirstName" runat="server" Bind="ContactIdentity.FirstName" />
	Middle <Welririx:EditBox ID="ebMidName" runat="server" Bind="ContactIdentity.MiddleName" />
	<Welririx:Button ID="btSearch" runat="server" Text="Pick" RuleId="SearchContactIdentity" /></p>
	<p>Customer number <Welririx:EditBox ID="ebCustomerNo" runat="server" Bind="ContactIdentity.CustomerNumber" />
	ID last 4 <Welririx:EditBox ID="ebIDLast4" runat="server" Bind="ContactIdentity.IDLast4" /></p>
</Welririx:GroupBox>
