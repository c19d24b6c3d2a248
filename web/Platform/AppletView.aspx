<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.AppletViewPage" %>
<%-- Stand-in for the platform's window of an applet whose view is a user control. --%>
<!DOCTYPE html>
<html>
<head><title>Welririx CDR</title></head>
<body>
  <form runat="server">
  </form>
</body>
</html>
