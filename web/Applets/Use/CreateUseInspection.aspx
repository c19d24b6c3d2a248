<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Create Inspection</title></head>
<body>
  <form runat="server">
    <h1>Create Inspection</h1>
    <p>Applications <wx:Label ID="lbApplications" runat="server" /></p>
    <table>
      <tr><td>Inspection type</td><td><wx:EditBox ID="ebInspectionType" runat="server" Required="true" /></td></tr>
      <tr><td>Scheduled date</td><td><wx:EditBox ID="ebScheduledDate" runat="server" DataType="DateTime" /></td></tr>
      <tr><td>Inspector</td><td><wx:EditBox ID="ebInspector" runat="server" /></td></tr>
    </table>
    <p>
      <wx:Button ID="btnSave" runat="server" Text="Save" Method="OnSaveInspection" />
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="CloseWindow" />
    </p>
  </form>
</body>
</html>
