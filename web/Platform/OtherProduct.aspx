<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the applets of the maker's other products that the module opens by name: not rebuilt. --%>
<!DOCTYPE html>
<html>
<head><title>Welririx CDR</title></head>
<body>
  <form runat="server">
    <h1>Another product's applet</h1>
    <p>Applet: <wx:Label ID="lbApplet" runat="server" /></p>
    <p>Arguments: <wx:Label ID="lbArguments" runat="server" /></p>
    <p>(This product is not part of the Use module.)</p>
    <p><wx:Button ID="btnClose" runat="server" Text="Close" Method="OnClose" /></p>
  </form>
</body>
</html>
