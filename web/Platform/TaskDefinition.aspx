<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" ValidateRequest="false" %>
<%-- Stand-in for the platform's batch job-definition screen: one task's settings, saved as XML. --%>
<!DOCTYPE html>
<html>
<head><title>Batch task settings</title></head>
<body>
  <form runat="server">
    <h1>Batch task settings</h1>
    <wx:UserControlContainer ID="uccTask" runat="server" />
    <p><wx:Button ID="btnSave" runat="server" Text="Save" Method="OnSave" /></p>
    <h2>Task settings XML</h2>
    <p><wx:EditBox ID="ebTaskConfig" runat="server" TextMode="MultiLine" Rows="10" Columns="80" /></p>
    <p><wx:Button ID="btnReopen" runat="server" Text="Reopen with this XML" Method="OnReopen" /></p>
    <p><a href="../Default.aspx">Start page</a></p>
  </form>
</body>
</html>
