<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Change Applicant</title></head>
<body>
  <form runat="server">
    <p>This action will change the applicants of the application. Do you want to continue?</p>
    <wx:Button ID="btOk" runat="server" Text="OK" Method="OnCheckApplicantOk" />
    <wx:Button ID="btCancel" runat="server" Text="Cancel" Method="OnCheckApplicantCancel" />
  </form>
</body>
</html>
