<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the platform's address information screen: another product's panel for an address. --%>
<!DOCTYPE html>
<html>
<head><title>Address information</title></head>
<body>
  <form runat="server">
    <h1>Address information</h1>
    <p>Panel: <wx:Label ID="lbPanel" runat="server" /></p>
    <p>Address key <wx:EditBox ID="ebAddressKey" runat="server" DataType="Integer" />
      <wx:Button ID="btnShow" runat="server" Text="Show" Method="OnShow" /></p>
    <wx:UserControlContainer ID="uccPanel" runat="server" />
    <p><a href="../Default.aspx">Start page</a></p>
  </form>
</body>
</html>
