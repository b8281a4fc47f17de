<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.BrowserUpdateIdentityDuplicates" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:Grid ID="gdDuplicates" runat="server" Title="Duplicates and aliases" DeleteRuleId="DeleteDuplicate">
	<Columns>
		<Welririx:GridColumn ID="_gcKey" runat="server" Caption="Key" />
		<Welririx:GridColumn ID="gcIdentityKey" runat="server" Caption="Identity" />
		<Welririx:GridColumn ID="gcLastName" runat="server" Caption="Last name" />
		<Welririx:GridColumn ID="gcFirstName" runat="server" Caption="First name" />
		<Welririx:GridColumn ID="gcMiddleInitial" runat="server" Caption="Middle" />
		<Welririx:GridColumn ID="gcRelationship" runat="server" Caption="Kind" />
		<Welririx:GridColumn ID="gcIsPrimary" runat="server" Caption="Primary" />
	</Columns>
</Welririx:Grid>
<Welririx:Button ID="btNewDuplicate" runat="server" Text="Add duplicate or alias" RuleId="CreateNewDuplicate" />
<Welririx:Grid ID="gdDba" runat="server" CollectionID="Identity.DbaNames" Title="Trade names">
	<Columns>
		<Welririx:GridColumn ID="gcDbaName" runat="server" FieldName="Name" Caption="Name" />
		<Welririx:GridColumn ID="gcDbaEffective" runat="server" FieldName="EffectiveDate" Caption="Effective" />
		<Welririx:GridColumn ID="gcDbaExpired" runat="server" FieldName="ExpireDate" Caption="Expires" />
		<Welririx:GridColumn ID="gcDbaComments" runat="server" FieldName="Comments" Caption="Comments" />
		<Welririx:GridColumn ID="gcDbaIsPrimary" runat="server" FieldName="IsPrimary" Caption="Primary" />
	</Columns>
</Welririx:Grid>
