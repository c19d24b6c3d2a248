<%@ Control Language="C#" Inherits="Welririx.CDR.Use.StartUseSiteTab" %>
<wx:GroupBox ID="gbSites" runat="server" GroupBoxTitle="Primary Site">
  <p>Project number <wx:EditBox ID="ebProjNumber" runat="server" ChangeMethod="OnProjectNumberValidate" PopupMethod="OnProjectPopup" /></p>
  <p>Site type
    <wx:DropDownBox ID="ddbSiteType" runat="server" AutoPostBack="true" ChangeMethod="OnSelectSiteRule">
      <wx:DropDownItem ID="ddiAddress" Value="address" Text="Address" />
      <wx:DropDownItem ID="ddiParcel" Value="parcel" Text="Parcel" />
      <wx:DropDownItem ID="ddiProperty" Value="property" Text="Property" />
    </wx:DropDownBox></p>
  <wx:UserControlContainer ID="ctlInfo" runat="server" />
</wx:GroupBox>
<wx:GroupBox ID="gbLinkedSites" runat="server" GroupBoxTitle="Linked Sites">
  <wx:Grid ID="grLinkSite" runat="server" Bind="UseApplication.LinkedSites">
    <Columns>
      <wx:GridColumn ID="gcLinkKey" Bind="AssociatedPropertyKey" Title="Key" HideAlways="true" />
      <wx:GridColumn ID="gcLinkType" Bind="Type" Title="Type" />
      <wx:GridColumn ID="gcLinkDescript" Bind="Address.StreetName" Title="Street" ZoomDelegate="OnLocationInfoViewer" />
      <wx:GridColumn ID="gcLinkParcel" Bind="Parcel.ParcelID" Title="Parcel" ZoomDelegate="OnLocationInfoViewer" />
    </Columns>
  </wx:Grid>
</wx:GroupBox>
<wx:GroupBox ID="gbAssociatedSites" runat="server" GroupBoxTitle="Associated Sites">
  <wx:Grid ID="grAssocProp" runat="server" Bind="UseApplication.AssociatedSites" AddMethod="OnAssocPropAdd" DeleteMethod="OnAssocPropDelete">
    <Columns>
      <wx:GridColumn ID="gcPropKey" Bind="AssociatedPropertyKey" Title="Key" HideAlways="true" />
      <wx:GridColumn ID="gcAssocType" Bind="Type" Title="Type" />
      <wx:GridColumn ID="gcDescript" Bind="Address.StreetName" Title="Street" ZoomDelegate="OnLocationInfoViewer" />
      <wx:GridColumn ID="gcParcel" Bind="Parcel.ParcelID" Title="Parcel" ZoomDelegate="OnLocationInfoViewer" />
    </Columns>
  </wx:Grid>
</wx:GroupBox>
