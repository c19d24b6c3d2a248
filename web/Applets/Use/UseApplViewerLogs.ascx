<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseApplViewerLogs" %>
<wx:GroupBox ID="gbLog" runat="server" GroupBoxTitle="Event log">
  <wx:Grid ID="gEventLog" runat="server" Bind="UseApplication.EventLogs" AddMethod="OngEventLogRowAdd" ChangeMethod="OngEventLogRowChange">
    <Columns>
      <wx:GridColumn ID="gcLogType" Title="Event" Bind="LogType" />
      <wx:GridColumn ID="gcLogFromDate" Title="From" Bind="LogFromDate" />
      <wx:GridColumn ID="gcLogToDate" Title="To" Bind="LogToDate" />
      <wx:GridColumn ID="gcStartedBy" Title="Started by" Bind="StartedBy" />
      <wx:GridColumn ID="gcStoppedBy" Title="Stopped by" Bind="StoppedBy" />
      <wx:GridColumn ID="gdTotalTime" Title="Total time" Bind="TotalTime" />
      <wx:GridColumn ID="gcLogComments" Title="Comments" Bind="Comments" />
    </Columns>
  </wx:Grid>
</wx:GroupBox>
<wx:GroupBox ID="gbStatus" runat="server" GroupBoxTitle="Status log">
  <wx:Grid ID="gStatus" runat="server" Bind="UseApplication.StatusLogs">
    <Columns>
      <wx:GridColumn ID="gcStatusChanged" Title="Changed" Bind="ChangeDateTime" />
      <wx:GridColumn ID="gcStatusMilestone" Title="Milestone" Bind="ToProcessState.Code" />
      <wx:GridColumn ID="gcStatusStatus" Title="Status" Bind="ToStatus.Code" />
      <wx:GridColumn ID="gcStatusChangedBy" Title="By" Bind="ChangedBy" />
      <wx:GridColumn ID="gcStatusComments" Title="Comments" Bind="Comments" />
    </Columns>
  </wx:Grid>
</wx:GroupBox>
