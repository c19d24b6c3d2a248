<%@ Control Language="C#" %>
<%-- Stand-in for the platform's contact entry form (Welririx.Resources.ContactControlApplet). --%>
<table>
  <tr><td>First name</td><td><wx:EditBox ID="ebFirstName" runat="server" /></td></tr>
  <tr><td>Last name</td><td><wx:EditBox ID="ebLastName" runat="server" /></td></tr>
  <tr><td>Organization</td><td><wx:EditBox ID="ebOrganization" runat="server" /></td></tr>
  <tr><td>Phone</td><td><wx:EditBox ID="ebPhone" runat="server" /></td></tr>
  <tr><td>E-mail</td><td><wx:EditBox ID="ebEmail" runat="server" /></td></tr>
  <tr><td>Contractor ID</td><td><wx:EditBox ID="ebContractorId" runat="server" Visible="false" /></td></tr>
</table>
