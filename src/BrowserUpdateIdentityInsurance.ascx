<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.BrowserUpdateIdentityInsurance" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:Grid ID="gdInsurance" runat="server" CollectionID="Identity.ContractorInsurance" Title="Insurance">
	<Columns>
		<Welririx:GridColumn ID="gcCarrier" runat="server" FieldName="Carrier" Caption="Carrier" />
		<Welririx:GridColumn ID="gcPolicyNumber" runat="server" FieldName="PolicyNumber" Caption="Policy" />
		<Welririx:GridColumn ID="gcInsuranceEffective" runat="server" FieldName="EffectiveDate" Caption="Effective" />
		<Welririx:GridColumn ID="gcInsuranceExpires" runat="server" FieldName="ExpireDate" Caption="Expires" />
	</Columns>
</Welririx:Grid>
