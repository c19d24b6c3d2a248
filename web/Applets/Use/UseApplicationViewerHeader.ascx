<%@ Control Language="C#" %>
<p>
  <wx:Label ID="labelAppStat1" runat="server" /> &middot;
  <wx:Label ID="labelAppStat2" runat="server" /> &middot;
  <wx:Label ID="labelAppStat3" runat="server" />
  <wx:Label ID="labelBillingAccountNumber" runat="server" />
</p>
<table>
  <tr><td>Application number</td><td colspan="3"><wx:EditBox ID="ebAPNo" runat="server" Bind="UseApplication.ApplicationNumber" Enabled="false" /></td></tr>
  <tr><td>Application type</td><td><wx:EditBox ID="ebApplicationType" runat="server" Bind="UseApplication.ApplicationType.ApplicationType" Enabled="false" /></td>
      <td colspan="2"><wx:EditBox ID="ebApplTypeDesc" runat="server" Bind="UseApplication.ApplicationType.Description" Enabled="false" /></td></tr>
  <tr><td>Primary applicant</td><td><wx:EditBox ID="ebPrimaryAppl" runat="server" Bind="PrimaryApplicant.Identity.FirstName" Enabled="false" /></td>
      <td colspan="2"><wx:EditBox ID="ebPrimaryApplLastName" runat="server" Bind="PrimaryApplicant.Identity.LastName" Enabled="false" /></td></tr>
  <tr><td>Location</td><td colspan="3"><wx:EditBox ID="ebLocation" runat="server" Bind="UseApplication.Location" Enabled="false" /></td></tr>
</table>
<wx:UserControlContainer ID="uccPrimarySiteBrowser" runat="server" />
