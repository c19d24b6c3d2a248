<%@ Control Language="C#" %>
<wx:GroupBox ID="gbInspections" runat="server" GroupBoxTitle="Inspections">
  <wx:Grid ID="gInspections" runat="server" Bind="UseApplication.Inspections" AddMethod="OnCreateInspection">
    <Columns>
      <wx:GridColumn ID="gcInspectionKey" Title="Key" Bind="InspectionKey" HideAlways="true" />
      <wx:GridColumn ID="gcInspectionType" Title="Inspection" Bind="InspectionType.Code" />
      <wx:GridColumn ID="gcInspectionScheduled" Title="Scheduled" Bind="ScheduledDate" />
      <wx:GridColumn ID="gcInspector" Title="Inspector" Bind="Inspector" />
      <wx:GridColumn ID="gcInspectionStatus" Title="Status" Bind="Status" />
    </Columns>
  </wx:Grid>
  <wx:Label ID="lbRecordInspectionResults" runat="server" Text="Record results" />
</wx:GroupBox>
<wx:GroupBox ID="gbInspectionSchedules" runat="server" GroupBoxTitle="Periodic inspection schedules">
  <wx:Grid ID="gInspectionSchedules" runat="server" Bind="UseApplication.PeriodicInspections" AddMethod="OnAddInspectionSchedule" ChangeMethod="OnEditInspectionSchedule">
    <Columns>
      <wx:GridColumn ID="gcScheduleInspectionType" Title="Inspection" Bind="InspectionType.Code" />
      <wx:GridColumn ID="gcScheduleNext" Title="Next" Bind="NextScheduled" />
    </Columns>
  </wx:Grid>
</wx:GroupBox>
