<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.BrowserUpdateIdentityContacts" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:Grid ID="gdContact" runat="server" CollectionID="Identity.Contacts" Title="Contacts" DeleteRuleId="DeleteContact" OpenRuleId="OpenContact">
	<Columns>
		<Welririx:GridColumn ID="gcContactType" runat="server" Bind="Contact.ContactType" FieldName="ContactType.Code" Caption="Type" Required="true" />
		<Welririx:GridColumn ID="gcAddress" runat="server" FieldName="AddressLine1" Caption="Address" />
		<Welririx:GridColumn ID="gcCity" runat="server" FieldName="City" Caption="City" />
		<Welririx:GridColumn ID="gcState" runat="server" FieldName="State" Caption="State" />
		<Welririx:GridColumn ID="gcZip" runat="server" FieldName="PostalCode" Caption="Zip" />
		<Welririx:GridColumn ID="gcDayPhone" runat="server" FieldName="DayPhone" Caption="Day phone" />
		<Welririx:GridColumn ID="gcEmail" runat="server" FieldName="EMailAddress" Caption="E-mail" />
	</Columns>
</Welririx:Grid>
<Welririx:Button ID="btNewContact" runat="server" Text="Add contact" RuleId="CreateNewContact" />
<Welririx:Button ID="btEditContact" runat="server" Text="Edit contact" RuleId="UpdateContact" />
