<%@ Control Language="C#" %>
<%-- Stand-in for the platform's address search fields. --%>
<table>
  <tr><td>House number</td><td><wx:EditBox ID="ebHouseNumber" runat="server" /></td></tr>
  <tr><td>Street</td><td><wx:EditBox ID="ebStreetName" runat="server" /></td></tr>
  <tr><td>City</td><td><wx:EditBox ID="ebCity" runat="server" /></td></tr>
</table>
