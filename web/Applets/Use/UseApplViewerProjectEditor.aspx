<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplViewerProjectEditor" %>
<!DOCTYPE html>
<html>
<head><title>Associated Project</title></head>
<body>
  <form runat="server">
    <wx:GroupBox ID="GroupBox1" runat="server" GroupBoxTitle="Project application">
      Project number <wx:EditBox ID="ebAppNo" runat="server" Required="true" PopupMethod="ProjectApplicationsPopup" />
    </wx:GroupBox>
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="button1" runat="server" Text="Save" Method="OnProjectAppSave" />
      <wx:Button ID="button2" runat="server" Text="Close" Method="OnProjectClosed" />
    </wx:NavigationBar>
  </form>
</body>
</html>
