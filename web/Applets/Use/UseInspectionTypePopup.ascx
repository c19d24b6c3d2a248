<%@ Control Language="C#" %>
<h1>Inspection Types</h1>
<wx:Grid ID="gdSearch" runat="server">
  <Columns>
    <wx:GridColumn ID="gcCode" Bind="InspectionType.Code" Title="Code" />
    <wx:GridColumn ID="gcDescription" Bind="InspectionType.Description" Title="Description" />
  </Columns>
</wx:Grid>
<p>
  <wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnSelect" />
  <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancel" />
</p>
