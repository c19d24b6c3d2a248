<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseConditionSupervisor" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Supervisor Approval</title></head>
<body>
  <form runat="server">
    <wx:GroupBox ID="gbConditionSupervisor" runat="server" GroupBoxTitle="Supervisor Approval">
      <table>
        <tr><td>Supervisor user name</td><td><wx:EditBox ID="ebUserName" runat="server" Bind="SupervisorApproval.Supervisor.UserName" /></td></tr>
        <tr><td>Password</td><td><wx:EditBox ID="ebPassword" runat="server" TextMode="Password" /></td></tr>
      </table>
    </wx:GroupBox>
    <wx:NavigationBar ID="nbConditionSupervisor" runat="server">
      <wx:Button ID="btOK" runat="server" Text="OK" Method="OnConditionSuperSave" />
      <wx:Button ID="btCancel" runat="server" Text="Cancel" Method="OnConditionSuperClose" />
    </wx:NavigationBar>
  </form>
</body>
</html>
