<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseConditionTypePopup" %>
<h1>Condition Types</h1>
<p><wx:CheckBox ID="cbEffectiveOnly" runat="server" Text="Effective only" Checked="true" />
  <wx:Button ID="btnSearch" runat="server" Text="Search" Method="OnSearch" /></p>
<wx:Grid ID="gdSearch" runat="server" KeyBind="Code">
  <Columns>
    <wx:GridColumn ID="gcKey" Bind="ConditionType.ConditionTypeKey" Title="Key" HideAlways="true" />
    <wx:GridColumn ID="gcCode" Bind="ConditionType.Code" Title="Code" />
    <wx:GridColumn ID="gcDescription" Bind="ConditionType.Description" Title="Description" />
    <wx:GridColumn ID="gcSupervisor" Bind="ConditionType.IsSupervisorApprovalRequired" Title="Supervisor Approval" />
  </Columns>
</wx:Grid>
<p>
  <wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnSelect" />
  <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancel" />
</p>
