<%@ Control Language="C#" %>
<h1>Milestones</h1>
<wx:Grid ID="gdSearch" runat="server" KeyBind="Code">
  <Columns>
    <wx:GridColumn ID="gcCode" Bind="ApplicationProcessState.Code" Title="Milestone" />
    <wx:GridColumn ID="gcApplType" Bind="ApplicationProcessState.ApplicationType.ApplicationType" Title="Application Type" />
    <wx:GridColumn ID="gcSequence" Bind="ApplicationProcessState.Sequence" Title="Order" />
    <wx:GridColumn ID="gcComments" Bind="ApplicationProcessState.Comments" Title="Comments" />
    <wx:GridColumn ID="gcKey" Bind="ApplicationProcessState.ProcessStateKey" HideAlways="true" />
  </Columns>
</wx:Grid>
<p>
  <wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnSelect" />
  <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancel" />
</p>
