<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Associated Site</title></head>
<body>
  <form runat="server">
    <h1>Associated Site</h1>
    <table>
      <tr><td>Site Type</td><td>
        <wx:DropDownBox ID="ddbSiteType" runat="server">
          <wx:DropDownItem Value="address" Text="Address" />
          <wx:DropDownItem Value="parcel" Text="Parcel" />
          <wx:DropDownItem Value="property" Text="Property" />
        </wx:DropDownBox></td></tr>
      <tr><td>Address (house number and street) or ID</td><td><wx:EditBox ID="ebSiteID" runat="server" Required="true" /></td></tr>
    </table>
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="btOk" runat="server" Text="OK" Method="OnSiteSelectOk" />
      <wx:Button ID="btCancel" runat="server" Text="Cancel" Method="OnSiteSelectCancel" />
    </wx:NavigationBar>
  </form>
</body>
</html>
