<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseChangeMultiStatusMilestone" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Change Application Status/ Milestone</title></head>
<body>
  <form runat="server">
    <h1>Change Application Status/ Milestone</h1>
    <wx:GroupBox ID="GroupBox1" runat="server" GroupBoxTitle="Application">
      Application # <wx:EditBox ID="ebApNumber" runat="server" Bind="UseApplication.ApplicationNumber" Enabled="false" />
    </wx:GroupBox>
    <wx:GroupBox ID="GroupBox2" runat="server" GroupBoxTitle="New milestone and status">
      <table>
        <tr><td>Milestone</td><td><wx:EditBox ID="ebProcessStatus" runat="server" Bind="UseApplication.ProcessState.Code" AutoPostBack="true" ChangeMethod="OnProcessStateTextChanged" /></td></tr>
        <tr><td>Application Status</td><td><wx:EditBox ID="ebApplicationState" runat="server" Bind="UseApplication.UseApplicationStatus.Code" PopupMethod="OnApplicationStatusPopup" /></td></tr>
      </table>
    </wx:GroupBox>
    <wx:GroupBox ID="GroupBox3" runat="server" GroupBoxTitle="Comments">
      <wx:HTMLComments ID="HTMLStatusLogComments" runat="server" Bind="StatusLog.Comments" />
    </wx:GroupBox>
    <wx:NavigationBar ID="nbChangeStateStatus" runat="server">
      <wx:Button ID="button1" runat="server" Text="Save" Method="OnChangeStateStatusSave" />
      <wx:Button ID="btCancel" runat="server" Text="Cancel" Method="OnChangeStateStatusCancel" />
    </wx:NavigationBar>
  </form>
</body>
</html>
