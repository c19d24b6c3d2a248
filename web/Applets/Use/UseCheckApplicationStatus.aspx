<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseCheckApplicationStatus" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Check Application Status</title></head>
<body>
  <form runat="server">
    <wx:GroupBox ID="gbApInfo" runat="server" GroupBoxTitle="Application">
      <table>
        <tr><td>Application #</td><td><wx:EditBox ID="ebAPNo" runat="server" Bind="UseApplication.ApplicationNumber" Enabled="false" /></td></tr>
        <tr><td>Application Type</td><td><wx:EditBox ID="ebApplicationType" runat="server" Bind="UseApplication.ApplicationType.ApplicationType" Enabled="false" />
          <wx:EditBox ID="ebApplTypeDesc" runat="server" Bind="UseApplication.ApplicationType.Description" Enabled="false" /></td></tr>
        <tr><td>Status</td><td><wx:EditBox ID="ebStatus" runat="server" Bind="UseApplication.UseApplicationStatus.Code" Enabled="false" /></td></tr>
        <tr><td>Milestone</td><td><wx:EditBox ID="ebProcessState" runat="server" Bind="UseApplication.ProcessState.Code" Enabled="false" /></td></tr>
        <tr><td>Milestone comments</td><td><wx:HTMLComments ID="hcComments" runat="server" Bind="UseApplication.ProcessState.Comments" Enabled="false" /></td></tr>
      </table>
    </wx:GroupBox>
    <p><wx:CheckBox ID="cbShowAll" runat="server" Text="Show All" AutoPostBack="true" ChangeMethod="OnShowAllChecked" /></p>
    <wx:UserControlContainer ID="uccStatusGrids" runat="server" />
    <wx:NavigationBar ID="nbUseCheckApplStatus" runat="server">
      <wx:Button ID="btRefresh" runat="server" Text="Refresh" Method="InitialLoad" />
      <wx:Button ID="btClose" runat="server" Text="Close" Method="CloseWindow" />
    </wx:NavigationBar>
  </form>
</body>
</html>
