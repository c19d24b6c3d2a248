<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseApplicationViewerDetails" %>
<wx:Grid ID="gridApplicationDetails" runat="server" Bind="UseApplication.ApplicationDetails" Title="Application details" AddMethod="OnAddDetail" ChangeMethod="OnEditDetail" DeleteMethod="DeleteGridRows">
  <Columns>
    <wx:GridColumn ID="gcKey" Title="Key" Bind="ApplicationDetailKey" HideAlways="true" />
    <wx:GridColumn ID="Description" Title="Detail" Bind="ApplicationDetailType.Description" Zoom="Welririx.CDR.Use.UseApplicationViewerDetailApplet" ZoomDelegate="AfterDetailZoom" />
    <wx:GridColumn ID="gcValue" Title="Value" Bind="Value" />
    <wx:GridColumn ID="gLog" Title="Comments" Bind="Comments" />
  </Columns>
</wx:Grid>
