<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseConditionMultiApproval" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Approve Conditions</title></head>
<body>
  <form runat="server">
    <h1>Approve Conditions</h1>
    <wx:GroupBox ID="GroupBox5" runat="server" GroupBoxTitle="Values for the selected conditions">
      <table>
        <tr><td>Condition Type</td><td><wx:EditBox ID="ebConditionType" runat="server" Bind="Condition.ConditionType.Code" PopupMethod="UseConditionTypePopup" /></td></tr>
        <tr><td>Assigned To (employee #)</td><td><wx:EditBox ID="ebAssignedTo" runat="server" Bind="Condition.AssignedTo.EmployeeID" /></td></tr>
        <tr><td>Approval</td><td><wx:EditBox ID="ebApproval" runat="server" Bind="Condition.ApprovalCode.Code" /></td></tr>
        <tr><td>Approved By (employee #)</td><td><wx:EditBox ID="ebApprovedBy" runat="server" Bind="Condition.ApprovedBy.EmployeeID" Enabled="false" /></td></tr>
        <tr><td>Comments</td><td><wx:HTMLComments ID="HTMLComments2" runat="server" Bind="Condition.Comments" /></td></tr>
      </table>
    </wx:GroupBox>
    <wx:NavigationBar ID="NBUseConditions" runat="server">
      <wx:Button ID="btSave" runat="server" Text="Save" Method="OnConditionSave" />
      <wx:Button ID="btClose" runat="server" Text="Close" Method="OnCloseCondition" />
    </wx:NavigationBar>
  </form>
</body>
</html>
