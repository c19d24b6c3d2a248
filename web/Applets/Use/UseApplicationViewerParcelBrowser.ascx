<%@ Control Language="C#" %>
<p>Parcel: <wx:Label ID="lbParcelLink" runat="server" Text="View" InfoViewer="OnParcelInfoViewer" />
  <wx:EditBox ID="ebParcel" runat="server" Bind="UseApplication.Parcel.ParcelID" Enabled="false" />
  Address: <wx:Label ID="lbAddressLink" runat="server" Text="View" InfoViewer="OnAddressInfoViewer" />
  <wx:EditBox ID="ebAddress" runat="server" Bind="UseApplication.Address.HouseNumber" Enabled="false" Columns="6" />
  <wx:Label ID="lbStreetName" runat="server" Bind="UseApplication.Address.StreetName" /></p>
