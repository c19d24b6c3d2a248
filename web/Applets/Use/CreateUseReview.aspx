<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Create Review</title></head>
<body>
  <form runat="server">
    <h1>Create Review</h1>
    <p>Applications <wx:Label ID="lbApplications" runat="server" /></p>
    <table>
      <tr><td>Review type</td><td><wx:DropDownBox ID="ddbReviewType" runat="server" ItemsFrom="ReviewType.Code" Required="true"><wx:DropDownItem Value="" Text="" /></wx:DropDownBox></td></tr>
      <tr><td>Due date</td><td><wx:EditBox ID="ebDueDate" runat="server" DataType="DateTime" /></td></tr>
      <tr><td>Reviewer</td><td><wx:EditBox ID="ebReviewer" runat="server" /></td></tr>
    </table>
    <p>
      <wx:Button ID="btnSave" runat="server" Text="Save" Method="OnSaveReview" />
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="CloseWindow" />
    </p>
  </form>
</body>
</html>
