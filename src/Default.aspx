<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.StartPage" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Contacts and identities</title></head>
<body>
<form id="form1" runat="server">
<h1>Contacts and identities</h1>
<p>Last returned: <Welririx:Label ID="lblReturned" runat="server" /></p>
<Welririx:PortalEntry ID="ContractorLookupById" runat="server" Text="Contractor lookup"
	Moniker="Welririx.Resources.ContractorLookupApplet" Arguments="Contractor ID:string" />
<Welririx:PortalEntry ID="ContractorLookupByIdentity" runat="server" Text="Contractor lookup by identity key"
	Moniker="Welririx.Resources.ContractorLookupApplet" Arguments="Identity key:int" />
<Welririx:PortalEntry ID="NewIdentity" runat="server" Text="New identity"
	Moniker="Welririx.Resources.UpdateIdentityApplet" Arguments="Identity key:blank" />
<Welririx:PortalEntry ID="OpenIdentity" runat="server" Text="Open identity"
	Moniker="Welririx.Resources.UpdateIdentityApplet" Arguments="Identity key:int" />
<Welririx:PortalEntry ID="ContactLookup" runat="server" Text="Contact lookup"
	Moniker="Welririx.Resources.ContactLookUpApplet" Arguments="Contact key (1 for an empty search):int" />
<Welririx:PortalEntry ID="ContractorLicensePicker" runat="server" Text="Contractor licence picker"
	Moniker="Welririx.Resources.ContactLicensePopupApplet" Arguments="Identity key:int" />
<Welririx:PortalEntry ID="IdentityContacts" runat="server" Text="Contacts of an identity"
	Moniker="Welririx.Resources.EditContactApplet" Arguments="Skip (true/false):bool;Close (true/false):bool;Record:record" />
<Welririx:PortalEntry ID="ContactOnHostForm" runat="server" Text="Contact on a host form"
	Moniker="Welririx.UI.Web.HostFormApplet" Arguments="Applet (ContactControlApplet, ContactReadOnlyApplet or ContactDisableCanEditApplet):string;Layout (Normal, Compact or CallCentre_AU):string;Contact key (1 for none):int;Required (true/false):bool;Enabled (true/false):bool;Host applet (CallCentreApplet, TakeACallApplet or blank):string" />
<Welririx:PortalEntry ID="IdentityOnHostForm" runat="server" Text="Identity on a host form"
	Moniker="Welririx.UI.Web.HostFormApplet" Arguments="Identity key (1 for none):int" />
<Welririx:PortalEntry ID="IdentityBrowser" runat="server" Text="Identity browser"
	Moniker="Welririx.Core.IdentityBrowserApplet" Arguments="Identity key (blank for none):string" />
<Welririx:PortalEntry ID="AddressContacts" runat="server" Text="Address contacts"
	Moniker="Welririx.Property.AddressBrowserApplet" Arguments="Address key:int" />
</form>
</body>
</html>
