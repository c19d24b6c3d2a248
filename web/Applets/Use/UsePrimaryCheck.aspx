<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UsePrimaryCheck" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Primary Applicant Confirmation</title></head>
<body>
  <form runat="server">
    <wx:GroupBox ID="GroupBox1" runat="server">
      <asp:Label ID="Label1" runat="server" Text="This action will replace the primary applicant of the application. Do you want to continue?" />
    </wx:GroupBox>
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="button1" runat="server" Text="Yes" Method="OnPrimaryCheckYesClick" />
      <wx:Button ID="btnNo" runat="server" Text="No" Method="OnPrimaryCheckNoClick" />
    </wx:NavigationBar>
  </form>
</body>
</html>
