<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.IdentityBrowserDetailPanel" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:GroupBox ID="IdentityGroup2" runat="server" Title="Identity">
	<p>Last name <Welririx:EditBox ID="lastname" runat="server" Bind="Identity.LastName" />
	First name <Welririx:EditBox ID="firstname" runat="server" Bind="Identity.FirstName" />
	Middle name <Welririx:EditBox ID="mi" runat="server" Bind="Identity.MiddleName" />
	Expires <Welririx:EditBox ID="ebExpireDate" runat="server" Bind="Identity.ExpireDate" /></p>
	<p>State tax ID <Welririx:EditBox ID="EditStateTaxID" runat="server" Bind="Identity.StateTaxId" />
	Federal tax ID <Welririx:EditBox ID="EditFedTaxID" runat="server" Bind="Identity.FederalTaxId" />
	Birth date <Welririx:EditBox ID="EditBirthdate" runat="server" Bind="Identity.Birthdate" /></p>
	<p>ID <Welririx:EditBox ID="EditId" runat="server" Bind="Identity.IDNumber" />
	ID type <Welririx:EditBox ID="EditIdType" runat="server" Bind="Identity.IDType" />
	Customer no. <Welririx:EditBox ID="EditCustomerNo" runat="server" Bind="Identity.CustomerNumber" /></p>
	<p><Welririx:Button ID="infoButton" runat="server" Text="Edit identity" RuleId="OpenInfoViewer" />
	<Welririx:Button ID="btnDetail" runat="server" Text="Details" RuleId="Rule_DetailPress" /></p>
</Welririx:GroupBox>
<Welririx:Grid ID="gdContact" runat="server" CollectionID="Identity.Contacts" Title="Contacts">
	<Columns>
		<Welririx:GridColumn ID="gcContactKey" runat="server" FieldName="ContactKey" Caption="Contact" ZoomRuleId="OnContactZoom" />
		<Welririx:GridColumn ID="gcContactType" runat="server" FieldName="ContactType.Code" Caption="Type" />
		<Welririx:GridColumn ID="gcAddress" runat="server" FieldName="AddressLine1" Caption="Address" />
		<Welririx:GridColumn ID="gcCity" runat="server" FieldName="City" Caption="City" />
		<Welririx:GridColumn ID="gcDayPhone" runat="server" FieldName="DayPhone" Caption="Day phone" />
	</Columns>
</Welririx:Grid>
<Welririx:Grid ID="_gridDuplicates" runat="server" Title="Duplicates and aliases">
	<Columns>
		<Welririx:GridColumn ID="gcIdentityKey" runat="server" Caption="Identity" ZoomRuleId="OnIdentityZoom" />
		<Welririx:GridColumn ID="gcLastName" runat="server" Caption="Last name" />
		<Welririx:GridColumn ID="gcFirstName" runat="server" Caption="First name" />
		<Welririx:GridColumn ID="gcMiddleInitial" runat="server" Caption="Middle name" />
		<Welririx:GridColumn ID="gcRelationship" runat="server" Caption="Kind" />
		<Welririx:GridColumn ID="gcIsPrimary" runat="server" Caption="Primary" />
	</Columns>
</Welririx:Grid>
<Welririx:GroupBox ID="gbEntitlement" runat="server" Title="Entitlement">
	<p>Number <Welririx:EditBox ID="ebEntitlementNumber" runat="server" />
	Type <Welririx:EditBox ID="ebEntitlementType" runat="server" />
	Effective <Welririx:EditBox ID="ebEffectiveDate" runat="server" />
	<Welririx:Label ID="lblNoRecord" runat="server" />
	<Welririx:Label ID="lblEntitlementNumberVerifiedOn" runat="server" />
	<Welririx:Label ID="lblExpiredOn" runat="server" /></p>
	<p><Welririx:Button ID="btnRebateHistory" runat="server" Text="Rebate history" RuleId="OnClickShowRebateHistory" /></p>
</Welririx:GroupBox>
<Welririx:TabPane ID="tpContactDM" runat="server" />
