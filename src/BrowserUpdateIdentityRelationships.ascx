<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.BrowserUpdateIdentityRelationships" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:Grid ID="gdRelationships" runat="server" Title="Relationships" DeleteRuleId="DeleteRelationship">
	<Columns>
		<Welririx:GridColumn ID="gcIdentityKey" runat="server" Caption="Identity" />
		<Welririx:GridColumn ID="gcIsSource" runat="server" Caption="Other side is" />
		<Welririx:GridColumn ID="gcLastName" runat="server" Caption="Last name" />
		<Welririx:GridColumn ID="gcFirstName" runat="server" Caption="First name" />
		<Welririx:GridColumn ID="gcMiddleInitial" runat="server" Caption="Middle" />
		<Welririx:GridColumn ID="gcRelationship" runat="server" Caption="Relationship" />
		<Welririx:GridColumn ID="gcEffective" runat="server" Caption="Effective" />
		<Welririx:GridColumn ID="gcExpired" runat="server" Caption="Expires" />
	</Columns>
</Welririx:Grid>
<Welririx:Button ID="btNewRelationship" runat="server" Text="Add relationship" RuleId="CreateNewRelationship" />
<Welririx:Button ID="btEditRelationship" runat="server" Text="Edit relationship" RuleId="UpdateRelationship" />
<Welririx:Grid ID="gdRelationships2" runat="server" Title="Relationships of duplicates">
	<Columns>
		<Welririx:GridColumn ID="gcIdentityKey2" runat="server" Caption="Identity" />
		<Welririx:GridColumn ID="gcIsSource2" runat="server" Caption="Other side is" />
		<Welririx:GridColumn ID="gcLastName2" runat="server" Caption="Last name" />
		<Welririx:GridColumn ID="gcFirstName2" runat="server" Caption="First name" />
		<Welririx:GridColumn ID="gcMiddleInitial2" runat="server" Caption="Middle" />
		<Welririx:GridColumn ID="gcRelationship2" runat="server" Caption="Relationship" />
		<Welririx:GridColumn ID="gcEffective2" runat="server" Caption="Effective" />
		<Welririx:GridColumn ID="gcExpired2" runat="server" Caption="Expires" />
	</Columns>
</Welririx:Grid>
