<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Change Responsible Account Holder</title></head>
<body>
  <form runat="server">
    <p>This action will replace the account-responsible applicant of the application. Do you want to continue?</p>
    <wx:Button ID="btYes" runat="server" Text="Yes" Method="OnRespAccountCheckYesClick" />
    <wx:Button ID="btNo" runat="server" Text="No" Method="OnRespAccountCheckNoClick" />
  </form>
</body>
</html>
