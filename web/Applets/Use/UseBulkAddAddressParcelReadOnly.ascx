<%@ Control Language="C#" %>
<wx:Grid ID="grCopySite" runat="server" Title="Site of the application" Bind="CopySiteProperties" Enabled="false">
  <Columns>
    <wx:GridColumn ID="gcCopyType" Bind="Type" Title="Type" />
    <wx:GridColumn ID="gcCopyHouse" Bind="Address.HouseNumber" Title="Number" />
    <wx:GridColumn ID="gcCopyStreet" Bind="Address.StreetName" Title="Street" />
    <wx:GridColumn ID="gcCopyParcel" Bind="Parcel.ParcelID" Title="Parcel" />
    <wx:GridColumn ID="gcCopyProperty" Bind="Property.PropertyID" Title="Property" />
  </Columns>
</wx:Grid>
