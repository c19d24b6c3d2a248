<%@ Control Language="C#" %>
<p>Parcel ID <wx:EditBox ID="ebParcelID" runat="server" Bind="UseApplication.Parcel.ParcelID" ChangeMethod="OnParcelIDChanged" PopupMethod="OnParcelPopup" /></p>
