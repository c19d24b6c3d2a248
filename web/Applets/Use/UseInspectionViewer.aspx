<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Inspection</title></head>
<body>
  <form runat="server">
    <h1>Inspection</h1>
    <table>
      <tr><td>Application</td><td><wx:Label ID="lbApplicationNumber" runat="server" Bind="Inspection.UseApplication.ApplicationNumber" /></td></tr>
      <tr><td>Inspection</td><td><wx:Label ID="lbInspectionType" runat="server" Bind="Inspection.InspectionType.Description" /></td></tr>
      <tr><td>Scheduled</td><td><wx:Label ID="lbScheduledDate" runat="server" Bind="Inspection.ScheduledDate" /></td></tr>
      <tr><td>Inspector</td><td><wx:Label ID="lbInspector" runat="server" Bind="Inspection.Inspector" /></td></tr>
      <tr><td>Result</td><td><wx:Label ID="lbStatus" runat="server" Bind="Inspection.Status" /> <wx:Label ID="lbResultDate" runat="server" Bind="Inspection.ResultDate" /></td></tr>
      <tr><td>Comments</td><td><wx:Label ID="lbComments" runat="server" Bind="Inspection.Comments" /></td></tr>
    </table>
    <p><wx:Button ID="btnClose" runat="server" Text="Close" Method="CloseWindow" /></p>
  </form>
</body>
</html>
