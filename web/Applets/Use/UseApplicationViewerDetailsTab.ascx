<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseApplicationViewerDetailsTab" %>
<table>
  <tr><td>Application</td><td><wx:Label ID="lbApplicationNumber" runat="server" Bind="ApplicationDetail.UseApplication.ApplicationNumber" /></td></tr>
  <tr><td>Detail</td><td><wx:Label ID="lbDetailType" runat="server" Bind="ApplicationDetail.ApplicationDetailType.Description" /></td></tr>
  <tr><td>Value</td><td><wx:EditBox ID="ebValue" runat="server" Bind="ApplicationDetail.Value" /></td></tr>
</table>
