<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.EditContact" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:SearchGridLayout ID="SearchGridLayout1" runat="server" ResultsID="IdentityList" CollectionClassName="Welririx.Resources.ContactIdentityCollection" />
<p>Last name <Welririx:EditBox ID="ebSearchLastName" runat="server" Bind="ContactIdentity.LastName" />
First name <Welririx:EditBox ID="ebSearchFirstName" runat="server" Bind="ContactIdentity.FirstName" />
<Welririx:Button ID="btnSearch" runat="server" Text="Search" RuleId="PerformSearch" /></p>
<Welririx:Tree ID="IdentityList" runat="server" CollectionID="Identities" TextFormat="{LastName}, {FirstName}" RuleId="ShowContactInfo" />
<Welririx:GroupBox ID="gbNewContact" runat="server" Title="New contact">
	<p>New identity: last name <Welririx:EditBox ID="ebNewLastName" runat="server" Bind="newIdentity.LastName" Required="true" />
	First name <Welririx:EditBox ID="ebNewFirstName" runat="server" Bind="newIdentity.FirstName" />
	Middle <Welririx:EditBox ID="ebNewMiddleName" runat="server" Bind="newIdentity.MiddleName" /></p>
	<p>Type <Welririx:EditBox ID="ebNewContactType" runat="server" Bind="newContact.ContactType.Code" />
	Address <Welririx:EditBox ID="ebNewAddressLine1" runat="server" Bind="newContact.AddressLine1" />
	City <Welririx:EditBox ID="ebNewCity" runat="server" Bind="newContact.City" />
	State <Welririx:EditBox ID="ebNewState" runat="server" Bind="newContact.State" />
	Zip <Welririx:EditBox ID="ebNewZip" runat="server" Bind="newContact.PostalCode" />
	Day phone <Welririx:EditBox ID="ebNewDayPhone" runat="server" Bind="newContact.DayPhone" /></p>
	<p><Welririx:MenuCommand ID="menuCommand1" runat="server" Text="Add contact" RuleId="AddContact" TargetID="IdentityList" />
	<Welririx:Button ID="btnNewIdentity" runat="server" Text="New identity" RuleId="AddContactId" /></p>
</Welririx:GroupBox>
<Welririx:Grid ID="ContactList" runat="server" CollectionID="Contacts" Title="Contacts" DeleteRuleId="DeleteContact">
	<Columns>
		<Welririx:GridColumn ID="IDKEY" runat="server" FieldName="Identity.IdentityKey" Caption="Identity" />
		<Welririx:GridColumn ID="NAMELAST" runat="server" FieldName="Identity.LastName" Caption="Last name" />
		<Welririx:GridColumn ID="CONTACTTYPE" runat="server" FieldName="ContactType.Code" Caption="Type" />
		<Welririx:GridColumn ID="ADDR1" runat="server" FieldName="AddressLine1" Caption="Address" />
		<Welririx:GridColumn ID="ADDR2" runat="server" FieldName="AddressLine2" Caption="Address 2" />
		<Welririx:GridColumn ID="CITY" runat="server" FieldName="City" Caption="City" />
	</Columns>
</Welririx:Grid>
<p><Welririx:Button ID="button1" runat="server" Text="Select contact" RuleId="SelectContact" />
<Welririx:Button ID="button2" runat="server" Text="Update contact" RuleId="UpdateContact" />
<Welririx:Button ID="closeButton" runat="server" Text="Done" RuleId="CarryOverChanges" /></p>
<Welririx:UserControlContainer ID="EditContact" runat="server" />
<Welririx:NavigationBar ID="ContactNavigation" runat="server">
	<Welririx:Button ID="btnSave" runat="server" Text="Save" RuleId="Rule_SaveContact" />
	<Welririx:Button ID="closeWin" runat="server" Text="Close" RuleId="CancelChanges" />
</Welririx:NavigationBar>
