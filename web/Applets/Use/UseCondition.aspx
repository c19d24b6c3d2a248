<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Condition</title></head>
<body>
  <form runat="server">
    <h1>Condition</h1>
    <table>
      <tr><td>Application #</td><td><wx:EditBox ID="ebAPNo" runat="server" Bind="UseApplication.ApplicationNumber" Enabled="false" /></td></tr>
      <tr><td>Condition Type</td><td><wx:EditBox ID="ebConditionType" runat="server" Bind="Condition.ConditionType.Code" Required="true" PopupMethod="UseConditionTypePopup" /></td></tr>
      <tr><td>Assigned To (employee #)</td><td><wx:EditBox ID="ebAssignedTo" runat="server" Bind="Condition.AssignedTo.EmployeeID" /></td></tr>
      <tr><td>Approval</td><td><wx:EditBox ID="ebApproval" runat="server" Bind="Condition.ApprovalCode.Code" /></td></tr>
      <tr><td>Approved By (employee #)</td><td><wx:EditBox ID="ebApprovedBy" runat="server" Bind="Condition.ApprovedBy.EmployeeID" Enabled="false" /></td></tr>
      <tr><td>Approved</td><td><wx:EditBox ID="ebApprovedDateTime" runat="server" Bind="Condition.ApprovedDateTime" DataType="DateTime" Enabled="false" /></td></tr>
      <tr><td>Comments</td><td><wx:HTMLComments ID="hcComments" runat="server" Bind="Condition.Comments" /></td></tr>
    </table>
    <p>
      <wx:Button ID="btSave" runat="server" Text="Save" Method="OnConditionSave" />
      <wx:Button ID="btCancel" runat="server" Text="Cancel" Method="OnConditionCancel" />
    </p>
  </form>
</body>
</html>
