<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseStdOperatingProcedures" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Standard Operating Procedures</title></head>
<body>
  <form runat="server">
    <h1>Standard operating procedures</h1>
    <wx:ScrollPanel ID="spbStdOpProc" runat="server" />
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="CloseWindow" />
    </wx:NavigationBar>
  </form>
</body>
</html>
