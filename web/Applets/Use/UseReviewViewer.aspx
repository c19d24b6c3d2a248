<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Review</title></head>
<body>
  <form runat="server">
    <h1>Review</h1>
    <table>
      <tr><td>Application</td><td><wx:Label ID="lbApplicationNumber" runat="server" Bind="Review.UseApplication.ApplicationNumber" /></td></tr>
      <tr><td>Review</td><td><wx:Label ID="lbDescription" runat="server" Bind="Review.Description" /></td></tr>
      <tr><td>Due</td><td><wx:Label ID="lbDueDate" runat="server" Bind="Review.DueDate" /></td></tr>
      <tr><td>Reviewer</td><td><wx:Label ID="lbReviewer" runat="server" Bind="Review.Reviewer" /></td></tr>
      <tr><td>Result</td><td><wx:Label ID="lbStatus" runat="server" Bind="Review.Status" /> <wx:Label ID="lbResultDate" runat="server" Bind="Review.ResultDate" /></td></tr>
      <tr><td>Comments</td><td><wx:Label ID="lbComments" runat="server" Bind="Review.Comments" /></td></tr>
    </table>
    <p><wx:Button ID="btnClose" runat="server" Text="Close" Method="CloseWindow" /></p>
  </form>
</body>
</html>
