<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Resources.PanelContactKeyedInfo" %>
<%@ Register TagPrefix="Welririx" Namespace="Welririx.UI.Web.Controls" Assembly="ServerControls" %>
<Welririx:GroupBox ID="gbInfoPanel554" runat="server" Title="Details">
	<Welririx:TabPane ID="tpContactDM" runat="server" />
	<Welririx:Button ID="DetailButton" runat="server" Text="Back" RuleId="Rule_ReturntoFields" />
</Welririx:GroupBox>
