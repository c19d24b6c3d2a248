<%@ Control Language="C#" %>
<%@ Register TagPrefix="use" TagName="InspectionSchedules" Src="UseApplViewerTabInspSched.ascx" %>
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
<use:InspectionSchedules ID="uccInspSched" runat="server" />
