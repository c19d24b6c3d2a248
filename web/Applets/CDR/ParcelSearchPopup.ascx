<%@ Control Language="C#" %>
<h1>Parcels</h1>
<p>Parcel ID <wx:EditBox ID="ebParcelID" runat="server" Bind="Parcel.ParcelID" />
  <wx:Button ID="btnSearch" runat="server" Text="Search" Method="OnSearch" /></p>
<wx:Grid ID="gdSearch" runat="server">
  <Columns>
    <wx:GridColumn ID="gcParcelID" Bind="Parcel.ParcelID" Title="Parcel ID" />
  </Columns>
</wx:Grid>
<p>
  <wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnSelect" />
  <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancel" />
</p>
