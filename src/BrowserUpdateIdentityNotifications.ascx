<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.BrowserUpdateIdentityNotifications" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:Grid ID="gdNotifications" runat="server" CollectionID="Identity.Notifications" Title="Notifications (stored with the identity's Save)" Editable="true">
	<Columns>
		<Welririx:GridColumn ID="gcReferenceNumber" runat="server" FieldName="ReferenceNumber" Caption="Reference" DataType="Int64" />
		<Welririx:GridColumn ID="gcDetails" runat="server" FieldName="Details" Caption="Details" />
	</Columns>
</Welririx:Grid>
