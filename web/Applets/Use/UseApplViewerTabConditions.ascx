<%@ Control Language="C#" %>
<wx:GroupBox ID="gbConditions" runat="server" GroupBoxTitle="Conditions">
  <wx:Grid ID="gConditions" runat="server" Bind="UseApplication.Conditions" PrimaryColumn="gcConditionKey" AddMethod="OnConditionAdd" ChangeMethod="OnConditionChange" DeleteMethod="OnConditionDelete">
    <Columns>
      <wx:GridColumn ID="gcConditionKey" Title="Key" Bind="ConditionKey" HideAlways="true" />
      <wx:GridColumn ID="gcConditionType" Title="Condition" Bind="ConditionType.Code" />
      <wx:GridColumn ID="gcConditionDescription" Title="Description" Bind="ConditionType.Description" />
      <wx:GridColumn ID="gcApprovalCode" Title="Approval" Bind="ApprovalCode.Code" />
      <wx:GridColumn ID="gcApplied" Title="Applied" Bind="AppliedDateTime" />
      <wx:GridColumn ID="gcApproved" Title="Approved" Bind="ApprovedDateTime" />
      <wx:GridColumn ID="gcConditionComments" Title="Comments" Bind="Comments" />
    </Columns>
  </wx:Grid>
  <wx:Label ID="lbApprove" runat="server" Text="Approve the selected conditions" />
</wx:GroupBox>
