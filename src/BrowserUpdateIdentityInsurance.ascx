<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.BrowserUpdateIdentityInsurance" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:Grid ID="gdInsurance" runat="server" CollectionID="Identity.ContractorInsurance" Title="Insurance" Editable="true"
	NewItemRuleId="CreateNewInsurance" UpdateRuleId="UpdateInsurance" DeleteRuleId="DeleteInsurance">
	<Columns>
		<Welririx:GridColumn ID="gcInsuranceKey" runat="server" FieldName="ContractorInsuranceKey" Caption="Key" ReadOnly="true" />
		<Welririx:GridColumn ID="gcCarrier" runat="server" FieldName="Carrier" Caption="Carrier" />
		<Welririx:GridColumn ID="gcPolicyNumber" runat="server" FieldName="PolicyNumber" Caption="Policy" />
		<Welririx:GridColumn ID="gcCoverage" runat="server" FieldName="Coverage" Caption="Coverage" />
		<Welririx:GridColumn ID="gcInsuranceEffective" runat="server" FieldName="EffectiveDate" Caption="Effective" DataType="DateTime" />
		<Welririx:GridColumn ID="gcInsuranceExpires" runat="server" FieldName="ExpireDate" Caption="Expires" DataType="DateTime" />
	</Columns>
</Welririx:Grid>
