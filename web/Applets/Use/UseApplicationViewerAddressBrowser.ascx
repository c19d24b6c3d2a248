<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseApplicationViewerAddressBrowser" %>
<p>Address: <wx:Label ID="lbAddressLink" runat="server" Text="View" InfoViewer="OnAddressInfoViewer" />
  <wx:EditBox ID="ebAddress" runat="server" Bind="UseApplication.Address.HouseNumber" Enabled="false" Columns="6" />
  <wx:Label ID="lbStreetName" runat="server" Bind="UseApplication.Address.StreetName" />,
  <wx:Label ID="lbCity" runat="server" Bind="UseApplication.Address.City" /></p>
