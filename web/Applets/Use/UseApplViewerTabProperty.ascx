<%@ Control Language="C#" %>
<wx:GroupBox ID="gbAssocProp" runat="server" GroupBoxTitle="Associated sites">
  <wx:Grid ID="grAssocProp" runat="server" Bind="UseApplication.AssociatedSites" AddMethod="OnAssocPropAdd" ChangeMethod="OnAssocPropChange" DeleteMethod="OnAssocPropDelete">
    <Columns>
      <wx:GridColumn ID="gcAssocType" Title="Site" Bind="Type" ZoomDelegate="OnLocationInfoViewer" />
      <wx:GridColumn ID="gcAssocHouseNumber" Title="House number" Bind="Address.HouseNumber" />
      <wx:GridColumn ID="gcAssocStreet" Title="Street" Bind="Address.StreetName" />
      <wx:GridColumn ID="gcAssocParcel" Title="Parcel" Bind="Parcel.ParcelID" />
      <wx:GridColumn ID="gcAssocProperty" Title="Property" Bind="Property.PropertyID" />
      <wx:GridColumn ID="gcAssocRelationship" Title="Relationship" Bind="SiteRelationship.Code" />
      <wx:GridColumn ID="gcAssocComments" Title="Comments" Bind="Comments" />
    </Columns>
  </wx:Grid>
  <wx:Label ID="lbFillAssocProp" runat="server" Text="Fill from the primary site" InfoViewer="OnFillAssociatedProperties" />
</wx:GroupBox>
<wx:GroupBox ID="gbLinkSite" runat="server" GroupBoxTitle="Linked locations">
  <wx:Grid ID="grLinkSite" runat="server" Bind="UseApplication.LinkedSites">
    <Columns>
      <wx:GridColumn ID="gcLinkType" Title="Site" Bind="Type" ZoomDelegate="OnLocationInfoViewer" />
      <wx:GridColumn ID="gcLinkHouseNumber" Title="House number" Bind="Address.HouseNumber" />
      <wx:GridColumn ID="gcLinkStreet" Title="Street" Bind="Address.StreetName" />
      <wx:GridColumn ID="gcLinkParcel" Title="Parcel" Bind="Parcel.ParcelID" />
    </Columns>
  </wx:Grid>
</wx:GroupBox>
