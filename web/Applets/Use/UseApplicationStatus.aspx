<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplicationStatus" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Use Application Status</title></head>
<body>
  <form runat="server">
    <wx:GroupBox ID="GroupBox1" runat="server" GroupBoxTitle="Use Application Status">
      <p>
        <wx:TextButton ID="tbBeginMsg" runat="server" />
        <wx:TextButton ID="tbZoomMsg" runat="server" Zoom="ZoomMoniker" ZoomKey="ZoomKey" />
        <wx:TextButton ID="tbEndMsg" runat="server" />
      </p>
      <table>
        <tr><td>Milestone</td><td><wx:EditBox ID="ebProcessState" runat="server" Bind="UseApplication.ProcessState.Code" Enabled="false" /></td></tr>
        <tr><td>Milestone comments</td><td><wx:HTMLComments ID="HTMLProcessStateComments" runat="server" Bind="UseApplication.ProcessState.Comments" Enabled="false" /></td></tr>
      </table>
      <p><wx:Button ID="btCheckStatus" runat="server" Text="Check Status" Method="OnCheckStatus" /></p>
    </wx:GroupBox>
    <wx:NavigationBar ID="nbApplicationStatus" runat="server">
      <wx:Button ID="btClose" runat="server" Text="Close" Method="OnAPStatusClose" />
    </wx:NavigationBar>
  </form>
</body>
</html>
