<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.ContactSearchItems" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<p>Last name <Welririx:EditBox ID="slastname" runat="server" Bind="Contact.Identity.LastName" HasPopupButton="true" PopupRuleId="ContactPopup" />
First name <Welririx:EditBox ID="sfirstname" runat="server" Bind="Contact.Identity.FirstName" />
Middle name <Welririx:EditBox ID="sminame" runat="server" Bind="Contact.Identity.MiddleName" /></p>
<p>Day phone <Welririx:EditBox ID="sdayphone" runat="server" Bind="Contact.DayPhone" />
Customer no. <Welririx:EditBox ID="ebCustomerNo" runat="server" Bind="Contact.Identity.CustomerNumber" />
Last 4 of ID <Welririx:EditBox ID="ebIDLast4" runat="server" Bind="Contact.Identity.IDLast4" />
ID number <Welririx:EditBox ID="sidNum" runat="server" Bind="Contact.Identity.IDNumber" /></p>
<p>Web user <Welririx:EditBox ID="webuser" runat="server" HasPopupButton="true" PopupRuleId="OnWebUserPopup" />
<Welririx:CheckBox ID="cbIsContractor" runat="server" /> Contractors
<Welririx:CheckBox ID="cbIsLicensed" runat="server" /> Licensed
<Welririx:CheckBox ID="cbExpired" runat="server" /> Expired too</p>
