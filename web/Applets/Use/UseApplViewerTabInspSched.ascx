<%@ Control Language="C#" Inherits="Welririx.CDR.UseApplViewerTabInspSched" %>
<wx:Grid ID="gInspectionSchedules" runat="server" Bind="UseApplication.PeriodicInspections" Title="Periodic inspection schedules"
  AddMethod="OnAddInspectionSchedule" ChangeMethod="OnEditInspectionSchedule">
  <Columns>
    <wx:GridColumn ID="gcInspectionType" Bind="InspectionType.Code" Title="Inspection type" />
    <wx:GridColumn ID="gcStartingDate" Bind="TimeSchedule.StartingDate" Title="Starting" />
    <wx:GridColumn ID="gcRecurrenceDays" Bind="TimeSchedule.RecurrenceDays" Title="Every (days)" />
    <wx:GridColumn ID="gcNextScheduled" Bind="NextScheduled" Title="Next" />
    <wx:GridColumn ID="gcAssignTo" Bind="AssignTo" Title="Assigned to" />
  </Columns>
</wx:Grid>
