<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseChangeSiteProperty" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Change Site/Property</title></head>
<body>
  <form runat="server">
    <h1>Change Application Type and Sites</h1>
    <wx:GroupBox ID="GroupBox1" runat="server" GroupBoxTitle="Application Type">
      <wx:EditBox ID="APTypeEditBox" runat="server" Bind="UseApplication.ApplicationType.ApplicationType" PopupMethod="APTypePopupSearch" />
    </wx:GroupBox>
    <h2>Primary Site</h2>
    <p>Site Type:
      <wx:DropDownBox ID="ddbSiteType" runat="server" ChangeMethod="OnSelectSiteRule" AutoPostBack="true">
        <wx:DropDownItem Value="address" Text="Address" />
        <wx:DropDownItem Value="parcel" Text="Parcel" />
        <wx:DropDownItem Value="property" Text="Property" />
      </wx:DropDownBox></p>
    <wx:UserControlContainer ID="ctlInfo" runat="server" />
    <wx:Grid ID="grLinkSite" runat="server" Title="Linked Locations" Bind="UseApplication.LinkedSites">
      <Columns>
        <wx:GridColumn ID="gcLinkType" Title="Type" Bind="Type" />
        <wx:GridColumn ID="gcLinkHouse" Title="House #" Bind="Address.HouseNumber" />
        <wx:GridColumn ID="gcLinkStreet" Title="Street" Bind="Address.StreetName" />
        <wx:GridColumn ID="gcLinkParcel" Title="Parcel ID" Bind="Parcel.ParcelID" />
      </Columns>
    </wx:Grid>
    <wx:Grid ID="grAssocProp" runat="server" Title="Associated Sites" Bind="UseApplication.AssociatedSites"
        AddMethod="OnAssocPropAdd" ChangeMethod="OnAssocPropChange" DeleteMethod="OnAssocPropDelete">
      <Columns>
        <wx:GridColumn ID="gcAssocType" Title="Type" Bind="Type" />
        <wx:GridColumn ID="gcAssocHouse" Title="House #" Bind="Address.HouseNumber" />
        <wx:GridColumn ID="gcAssocStreet" Title="Street" Bind="Address.StreetName" />
        <wx:GridColumn ID="gcAssocParcel" Title="Parcel ID" Bind="Parcel.ParcelID" />
        <wx:GridColumn ID="gcAssocProperty" Title="Property ID" Bind="Property.PropertyID" />
      </Columns>
    </wx:Grid>
    <wx:UserControlContainer ID="UserControlContainer1" runat="server" />
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="button1" runat="server" Text="Save" Method="OnUseChangeSitePropertySave" />
      <wx:Button ID="btFill" runat="server" Text="Refresh Sites" Method="RefreshAssocPropGrid" />
      <wx:Button ID="btCancel" runat="server" Text="Cancel" Method="OnUseChangeSitePropertyCancel" />
    </wx:NavigationBar>
  </form>
</body>
</html>
