<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.ContactPopup" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:SearchGridLayout ID="SearchGridLayout1" runat="server" ResultsID="Grid1" CollectionClassName="Welririx.Resources.ContactIdentityCollection" />
<Welririx:GroupBox ID="contactPopGroup" runat="server" Title="Identities by name">
	<p>Last name <Welririx:EditBox ID="lastName" runat="server" Bind="ContactIdentity.LastName" />
	First name <Welririx:EditBox ID="firstName" runat="server" Bind="ContactIdentity.FirstName" />
	Middle name <Welririx:EditBox ID="mi" runat="server" Bind="ContactIdentity.MiddleName" />
	<Welririx:CheckBox ID="SearchCheck_cbExpire" runat="server" Visible="false" />
	<Welririx:Button ID="btnSearch" runat="server" Text="Search" RuleId="PerformSearch" /></p>
</Welririx:GroupBox>
<Welririx:Grid ID="Grid1" runat="server" CollectionID="Identities" Title="Identities">
	<Columns>
		<Welririx:GridColumn ID="gcLastName" runat="server" FieldName="LastName" Caption="Last name" />
		<Welririx:GridColumn ID="gcFirstName" runat="server" FieldName="FirstName" Caption="First name" />
		<Welririx:GridColumn ID="gcMiddleName" runat="server" FieldName="MiddleName" Caption="Middle name" />
		<Welririx:GridColumn ID="gcContractorId" runat="server" FieldName="ContractorId" Caption="Contractor ID" />
	</Columns>
</Welririx:Grid>
<p><Welririx:Button ID="btnSelect" runat="server" Text="Select" RuleId="SelectRecord" />
<Welririx:Button ID="btnCancel" runat="server" Text="Cancel" RuleId="CloseWindow" /></p>
