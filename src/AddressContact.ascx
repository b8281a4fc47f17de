<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.AddressContact" %>
<%@ Register TagPrefix="Welririx"
	Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<%@ Import Namespace="Welririx.Core.Language" %>
<Welririx:GroupBox id="ContactInformationGroup" runat="server">
	<Welririx:Grid id="addressContactLink" runat="server"
        Application="Contact" CollectionClassName="Welririx.Property.AddressContactLink"
        CollectionID="Info" RowCount="5" ShowCounter="True"
        Title="Current Contacts">
<Columns>
<Welririx:GridColumn id="firstname" runat="server" FieldName="FirstName"
            FormatExpression="" TextAlign="Left"
            Width="2"></Welririx:GridColumn>
<Welririx:GridColumn id="lastName" runat="server" FieldName="LastName" FormatExpression=""></Welririx:GridColumn>
<Welririx:GridColumn id="isOwner" runat="server" FieldName="$isOwner (bool)(['Yes','No'])$"
            TextAlign="Left"></Welririx:GridColumn>
<Welririx:GridColumn id="occupantFromDate" runat="server"
            FieldName="OccupantFromDate" FormatExpression="DateBirthday"
            TextAlign="Center"></Welririx:GridColumn>
<Welririx:GridColumn id="occupantToDate" runat="server" FieldName="OccupantToDate"
            FormatExpression="DateBirthday" TextAlign="Center"></Welririx:GridColumn>
<Welririx:GridColumn id="ownerFromDate" runat="server" FieldName="OwnerFromDate"
            FormatExpression="DateBirthday" TextAlign="Center"></Welririx:GridColumn>
<Welririx:GridColumn id="ownerToDate" runat="server" FieldName="OwnerToDate"
            FormatExpression="DateBirthday" TextAlign="Center"></Welririx:GridColumn>
</Columns>
</Welririx:Grid>
	<Welririx:Grid id="Grid1" runat="server" Application="Contact"
        CollectionClassName="Welririx.Property.AddressContactLink"
        CollectionID="oldOwner" RowCount="3" ShowCounter="True" Title="Old Contacts">
<Columns>
<Welririx:GridColumn id="glastName" runat="server" FieldName="LastName"></Welririx:GridColumn>
<Welririx:GridColumn id="gfirstName" runat="server" FieldName="FirstName"></Welririx:GridColumn>
<Welririx:GridColumn id="gowner" runat="server" FieldName="$isOwner (bool)(['Yes','No'])$"></Welririx:GridColumn>
<Welririx:GridColumn id="goccupantFrom" runat="server" FieldName="OccupantFromDate"
            FormatExpression="DateBirthday" TextAlign="Center"></Welririx:GridColumn>
<Welririx:GridColumn id="gOccupantTo" runat="server" FieldName="OccupantToDate"
            FormatExpression="DateBirthday" TextAlign="Center"></Welririx:GridColumn>
<Welririx:GridColumn id="gownerFrom" runat="server" FieldName="OwnerFromDate"
            FormatExpression="DateBirthday" TextAlign="Center"></Welririx:GridColumn>
<Welririx:GridColumn id="gownerTo" runat="server" FieldName="OwnerToDate"
            FormatExpression="DateBirthday" TextAlign="Center"></Welririx:GridColumn>
</Columns>
</Welririx:Grid>
</Welririx:GroupBox>
