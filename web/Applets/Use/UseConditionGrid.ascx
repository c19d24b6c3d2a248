<%@ Control Language="C#" %>
<wx:Grid ID="gConditions" runat="server" Bind="UseApplication.Conditions" PrimaryColumn="gcConditionKey" Title="Conditions"
  AddMethod="OnConditionAdd" ChangeMethod="OnConditionChange" DeleteMethod="OnConditionDelete">
  <Columns>
    <wx:GridColumn ID="gcConditionKey" Bind="ConditionKey" Title="Key" HideAlways="true" />
    <wx:GridColumn ID="gcConditionType" Bind="ConditionType.Code" Title="Condition Type" />
    <wx:GridColumn ID="gcComments" Bind="Comments" Title="Comments" />
    <wx:GridColumn ID="gcAssignedTo" Bind="AssignedTo.LastName" Title="Assigned To" />
    <wx:GridColumn ID="gcApprovalCode" Bind="ApprovalCode.Code" Title="Approval" />
    <wx:GridColumn ID="gcApprovedBy" Bind="ApprovedBy.LastName" Title="Approved By" />
    <wx:GridColumn ID="gcApprovedDateTime" Bind="ApprovedDateTime" Title="Approved" />
    <wx:GridColumn ID="gcAppliedBy" Bind="AppliedBy.LastName" Title="Applied By" />
    <wx:GridColumn ID="gcAppliedDateTime" Bind="AppliedDateTime" Title="Applied" />
  </Columns>
</wx:Grid>
