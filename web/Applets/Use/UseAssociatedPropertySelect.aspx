<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Site</title></head>
<body>
  <form runat="server">
    <h1>Site</h1>
    <p>Site type
      <wx:DropDownBox ID="ddbSiteType" runat="server">
        <wx:DropDownItem Value="Address" Text="Address" />
        <wx:DropDownItem Value="Parcel" Text="Parcel" />
        <wx:DropDownItem Value="Property" Text="Property" />
      </wx:DropDownBox></p>
    <wx:GroupBox ID="gbAddress" runat="server" GroupBoxTitle="Address">
      <wx:UserControlContainer ID="uccSiteAddress" runat="server" AppletMoniker="Welririx.Property.AddressFullApplet" Bind="AssociatedProperty.Address.AddressKey" />
    </wx:GroupBox>
    <p>Parcel ID <wx:EditBox ID="ebParcelID" runat="server" /></p>
    <p>Property ID <wx:EditBox ID="ebPropertyID" runat="server" /></p>
    <p><wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnSelect" />
      <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancel" /></p>
  </form>
</body>
</html>
