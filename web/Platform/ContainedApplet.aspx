<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the platform's window that holds a contained applet for a key. --%>
<!DOCTYPE html>
<html>
<head><title>Welririx CDR</title></head>
<body>
  <form runat="server">
    <wx:UserControlContainer ID="uccApplet" runat="server" />
    <p><wx:Button ID="btnClose" runat="server" Text="Close" Method="CloseWindow" /></p>
  </form>
</body>
</html>
