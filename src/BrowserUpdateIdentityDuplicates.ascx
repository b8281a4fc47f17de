<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.BrowserUpdateIdentityDuplicates" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:Grid ID="gdDuplicates" runat="server" Title="Duplicates and aliases" DeleteRuleId="DeleteDuplicate"
	NewItemRuleId="CreateNewDuplicate" NewItemValue="Add duplicate or alias">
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
<Welririx:Grid ID="gdDba" runat="server" CollectionID="Identity.DbaNames" Title="Trade names" Editable="true"
	NewItemRuleId="CreateNewDbaName" UpdateRuleId="UpdateDbaName" DeleteRuleId="DeleteDbaName">
	<Columns>
		<Welririx:GridColumn ID="gcDbaKey" runat="server" FieldName="DbaNameKey" Caption="Key" ReadOnly="true" />
		<Welririx:GridColumn ID="gcDbaName" runat="server" FieldName="Name" Caption="Name" />
		<Welririx:GridColumn ID="gcDbaEffective" runat="server" FieldName="EffectiveDate" Caption="Effective" DataType="DateTime" />
		<Welririx:GridColumn ID="gcDbaExpired" runat="server" FieldName="ExpireDate" Caption="Expires" DataType="DateTime" />
		<Welririx:GridColumn ID="gcDbaComments" runat="server" FieldName="Comments" Caption="Comments" />
		<Welririx:GridColumn ID="gcDbaIsPrimary" runat="server" FieldName="IsPrimary" Caption="Primary" DataType="Boolean" />
	</Columns>
</Welririx:Grid>
