<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head><title>Remove From Group</title></head>
<body>
  <form runat="server">
    <h1>Remove From Group</h1>
    <wx:Grid ID="gApplicationGroups" runat="server" Title="Application groups" Bind="UseApplication.Application.ApplicationGroupLinks">
      <Columns>
        <wx:GridColumn ID="gcGroupName" Bind="ApplicationGroup.ApplicationGroupName" Title="Group Name" />
        <wx:GridColumn ID="gcGroupKey" Bind="ApplicationGroup.ApplicationGroupKey" HideAlways="true" />
      </Columns>
    </wx:Grid>
    <p><wx:Button ID="btnOK" runat="server" Text="Remove from the groups checked" Method="OnRemoveFromApplicationGroup" /></p>
  </form>
</body>
</html>
