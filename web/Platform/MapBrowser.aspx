<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the platform's map browser: the panel of a record, for a key given. --%>
<!DOCTYPE html>
<html>
<head><title>Map browser</title></head>
<body>
  <form runat="server">
    <h1>Map browser</h1>
    <p>Panel: <wx:Label ID="lbPanel" runat="server" /></p>
    <p>Key <wx:EditBox ID="ebKey" runat="server" />
      Action <wx:EditBox ID="ebAction" runat="server" Text="1" Columns="3" />
      Show for the key as
      <wx:Button ID="btnShow" runat="server" Text="a number" Method="OnShow" Argument="Number" />
      <wx:Button ID="btnShowText" runat="server" Text="text" Method="OnShow" Argument="Text" />
      <wx:Button ID="btnShowDecimal" runat="server" Text="a decimal" Method="OnShow" Argument="Decimal" /></p>
    <wx:UserControlContainer ID="uccDetail" runat="server" />
    <p><a href="../Default.aspx">Start page</a></p>
  </form>
</body>
</html>
