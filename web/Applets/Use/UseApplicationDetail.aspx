<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Application Details</title></head>
<body>
  <form runat="server">
    <h1>Details of <wx:Label ID="lbApplicationNumber" runat="server" Bind="UseApplication.ApplicationNumber" /></h1>
    <wx:Grid ID="gDetails" runat="server" Bind="UseApplication.ApplicationDetails" ChangeMethod="OnSelectDetail">
      <Columns>
        <wx:GridColumn ID="gcDetailType" Bind="ApplicationDetailType.Description" Title="Detail" Zoom="Welririx.CDR.Use.UseApplicationViewerDetailApplet" />
        <wx:GridColumn ID="gcValue" Bind="Value" Title="Value" />
        <wx:GridColumn ID="gcComments" Bind="Comments" Title="Comments" />
        <wx:GridColumn ID="gcLog" Bind="ApplicationDetailKey" Title="Change log" Zoom="Welririx.CDR.Use.UseApplicationDetailLogApplet" />
      </Columns>
    </wx:Grid>
    <table>
      <tr><td>Detail</td><td><wx:Label ID="lbDetailType" runat="server" Bind="ApplicationDetail.ApplicationDetailType.Description" /></td></tr>
      <tr><td>Value</td><td><wx:EditBox ID="ebValue" runat="server" Bind="ApplicationDetail.Value" /></td></tr>
      <tr><td>Comments</td><td><wx:HTMLComments ID="hcComments" runat="server" Bind="ApplicationDetail.Comments" /></td></tr>
    </table>
    <p>
      <wx:Button ID="btnSave" runat="server" Text="Save" Method="OnSaveDetail" />
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="CloseWindow" />
    </p>
  </form>
</body>
</html>
