<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseBulkAddApplications" %>
<wx:Grid ID="gdApplication" runat="server" Title="Applications created by Group Add" Bind="LinkedApplications">
  <Columns>
    <wx:GridColumn ID="gcApProdKey" Bind="Application2.ApplicationKey" Title="Application" ZoomDelegate="OnZoomLinkedApp" />
    <wx:GridColumn ID="gcFamilyEnum" Bind="Application2.CDRProductFamily" Title="Family" />
  </Columns>
</wx:Grid>
