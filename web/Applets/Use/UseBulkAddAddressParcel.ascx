<%@ Control Language="C#" %>
<wx:Grid ID="grAddressProperties" runat="server" Title="Sites" Bind="NewSiteProperties" AddMethod="OnSitePropAdd" DeleteMethod="OnSitePropDelete">
  <Columns>
    <wx:GridColumn ID="gcSiteType" Bind="Type" Title="Type" />
    <wx:GridColumn ID="gcSiteHouse" Bind="Address.HouseNumber" Title="Number" />
    <wx:GridColumn ID="gcSiteStreet" Bind="Address.StreetName" Title="Street" />
    <wx:GridColumn ID="gcSiteParcel" Bind="Parcel.ParcelID" Title="Parcel" />
    <wx:GridColumn ID="gcSiteProperty" Bind="Property.PropertyID" Title="Property" />
  </Columns>
</wx:Grid>
<wx:MapDrawer ID="mdAddressGIS" runat="server" />
