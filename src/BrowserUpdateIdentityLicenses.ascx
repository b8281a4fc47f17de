<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.BrowserUpdateIdentityLicenses" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:Grid ID="gdLicenses" runat="server" CollectionID="Identity.ContractorLicenses" Title="Licences" Editable="true"
	NewItemRuleId="CreateNewLicense" UpdateRuleId="UpdateLicense" DeleteRuleId="DeleteLicense">
	<Columns>
		<Welririx:GridColumn ID="gcLicenseKey" runat="server" FieldName="ContractorsLicenseKey" Caption="Key" ReadOnly="true" />
		<Welririx:GridColumn ID="gcLicenseType" runat="server" FieldName="LicenseType.Code" Caption="Type" />
		<Welririx:GridColumn ID="gcLicenseNumber" runat="server" FieldName="LicenseNumber" Caption="Number" />
		<Welririx:GridColumn ID="gcLicenseEffective" runat="server" FieldName="EffectiveDate" Caption="Effective" DataType="DateTime" />
		<Welririx:GridColumn ID="gcLicenseExpires" runat="server" FieldName="ExpireDate" Caption="Expires" DataType="DateTime" />
	</Columns>
</Welririx:Grid>
<Welririx:Grid ID="gdLicensedContacts" runat="server" CollectionID="Identity.Licensees" Title="Licensed contacts" DeleteRuleId="DeleteLicensedContact">
	<Columns>
		<Welririx:GridColumn ID="gcLicenseeLastName" runat="server" FieldName="Licensee.LastName" Caption="Last name" />
		<Welririx:GridColumn ID="gcLicenseeFirstName" runat="server" FieldName="Licensee.FirstName" Caption="First name" />
		<Welririx:GridColumn ID="gcLicenseeEffective" runat="server" FieldName="EffectiveDate" Caption="Effective" />
		<Welririx:GridColumn ID="gcLicenseeExpires" runat="server" FieldName="ExpireDate" Caption="Expires" />
	</Columns>
</Welririx:Grid>
<Welririx:Button ID="btNewLicensedContact" runat="server" Text="Add licensed contact" RuleId="CreateNewLicensedContact" />
<Welririx:Button ID="btEditLicensedContact" runat="server" Text="Edit licensed contact" RuleId="UpdateLicensedContact" />
<Welririx:Grid ID="_gridAvailableLicenses" runat="server" CollectionID="AvailableLicenses" Title="Available licences">
	<Columns>
		<Welririx:GridColumn ID="gcAvailableType" runat="server" FieldName="LicenseType.Code" Caption="Type" />
		<Welririx:GridColumn ID="gcAvailableNumber" runat="server" FieldName="LicenseNumber" Caption="Number" />
		<Welririx:GridColumn ID="gcAvailableExpires" runat="server" FieldName="ExpireDate" Caption="Expires" />
	</Columns>
</Welririx:Grid>
