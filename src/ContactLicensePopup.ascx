<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.ContactLicensePopup" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:SearchGridLayout ID="SearchGridLayout1" runat="server" ResultsID="gdSearch" CollectionClassName="Welririx.Resources.ContractorsLicenseCollection" />
<p>Licence type <Welririx:EditBox ID="ebLicenseType" runat="server" Bind="ContractorsLicense.LicenseType" />
Licence number <Welririx:EditBox ID="ebLicenseNo" runat="server" Bind="ContractorsLicense.LicenseNumber" />
<Welririx:CheckBox ID="cbEffectiveOnly" runat="server" /> Effective only
<Welririx:Button ID="btnSearch" runat="server" Text="Search" RuleId="PerformSearch" /></p>
<Welririx:Grid ID="gdSearch" runat="server" CollectionID="Licenses" Title="Contractor licences">
	<Columns>
		<Welririx:GridColumn ID="gcLicenseType" runat="server" FieldName="LicenseType.Code" Caption="Type" />
		<Welririx:GridColumn ID="gcLicenseNo" runat="server" FieldName="LicenseNumber" Caption="Number" />
		<Welririx:GridColumn ID="gcLicensee" runat="server" FieldName="Licensee.LastName" Caption="Held by" />
		<Welririx:GridColumn ID="gcEffective" runat="server" FieldName="EffectiveDate" Caption="Effective" />
		<Welririx:GridColumn ID="gcExpire" runat="server" FieldName="ExpireDate" Caption="Expires" />
		<Welririx:GridColumn ID="gcInactive" runat="server" FieldName="IsInactive" Caption="Inactive" />
	</Columns>
</Welririx:Grid>
<p><Welririx:Button ID="btnSelect" runat="server" Text="Select" RuleId="SelectRecord" /></p>
