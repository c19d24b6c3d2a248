<%@ Control Language="C#" %>
<h1>Periodic inspection schedules</h1>
<p><wx:CheckBox ID="ckEffectiveOnly" runat="server" Checked="true" Text="Effective only" /></p>
<wx:Grid ID="gdSearch" runat="server">
  <Columns>
    <wx:GridColumn ID="gcInspectionTypeKey" Bind="PeriodicInspectionScheduleSetup.InspectionType.InspectionTypeKey" Title="Key" HideAlways="true" />
    <wx:GridColumn ID="gcCode" Bind="PeriodicInspectionScheduleSetup.InspectionType.Code" Title="Inspection type" />
    <wx:GridColumn ID="gcDescription" Bind="PeriodicInspectionScheduleSetup.InspectionType.Description" Title="Description" />
  </Columns>
</wx:Grid>
<p>
  <wx:Button ID="btnSearch" runat="server" Text="Search" Method="OnSearch" />
  <wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnSelect" />
  <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancel" />
</p>
