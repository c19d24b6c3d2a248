<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplicationDeleteConfirm" %>
<!DOCTYPE html>
<html>
<head><title>Use Application Delete Confirm</title></head>
<body>
  <form runat="server">
    <wx:GroupBox ID="GroupBox1" runat="server" GroupBoxTitle="Delete Use Application">
      <p><wx:TextButton ID="tbUseDeleteConfirm" runat="server" /></p>
    </wx:GroupBox>
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="btnOK" runat="server" Text="OK" Method="OnDeleteConfirmOK" />
      <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnDeleteConfirmCancel" />
    </wx:NavigationBar>
  </form>
</body>
</html>
