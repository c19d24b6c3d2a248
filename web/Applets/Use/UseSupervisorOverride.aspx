<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Supervisor Override</title></head>
<body>
  <form runat="server">
    <h1>Supervisor Override</h1>
    <table>
      <tr><td>Application #</td><td><wx:EditBox ID="ebAPNo" runat="server" Bind="UseApplication.ApplicationNumber" Enabled="false" /></td></tr>
      <tr><td>From milestone</td><td><wx:EditBox ID="ebMilestoneFrom" runat="server" Bind="SupervisorApproval.MilestoneFrom.Code" Enabled="false" /></td></tr>
      <tr><td>To milestone</td><td><wx:EditBox ID="ebMilestoneTo" runat="server" Bind="SupervisorApproval.MilestoneTo.Code" Enabled="false" /></td></tr>
      <tr><td>Supervisor user name</td><td><wx:EditBox ID="ebUserName" runat="server" Bind="SupervisorApproval.Supervisor.UserName" /></td></tr>
      <tr><td>Password</td><td><wx:EditBox ID="ebPassword" runat="server" TextMode="Password" /></td></tr>
    </table>
    <p>
      <wx:Button ID="btSave" runat="server" Text="Save" Method="OnSupervisorOverrideSave" />
      <wx:Button ID="btCancel" runat="server" Text="Cancel" Method="CloseWindow" />
    </p>
  </form>
</body>
</html>
