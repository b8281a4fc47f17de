<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.ViewHostPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Contacts and identities</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
