<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UsePermitBrowserInfo" %>
<h2>Use permit <wx:Label ID="lbUseApplViewer" runat="server" Bind="UseApplication.ApplicationNumber" InfoViewer="OnUseApplViewer" /></h2>
<table>
  <tr><td>Application number</td><td><wx:EditBox ID="ebAPNo" runat="server" Bind="UseApplication.ApplicationNumber" Enabled="false" /></td></tr>
  <tr><td>Type</td><td><wx:Label ID="lbApplicationType" runat="server" Bind="UseApplication.ApplicationType.ApplicationType" /> -
      <wx:Label ID="lbApplicationTypeDesc" runat="server" Bind="UseApplication.ApplicationType.Description" /></td></tr>
  <tr><td>Primary applicant</td><td><wx:Label ID="lbPrimaryFirstName" runat="server" Bind="UseApplication.PrimaryApplicant.Contact.Identity.FirstName" />
      <wx:Label ID="lbPrimaryLastName" runat="server" Bind="UseApplication.PrimaryApplicant.Contact.Identity.LastName" /></td></tr>
</table>
<wx:GroupBox ID="gbProcStatus" runat="server" GroupBoxTitle="Status">
  Status <wx:EditBox ID="ebState" runat="server" Bind="UseApplication.UseApplicationStatus.Code" Enabled="false" />
  Milestone <wx:EditBox ID="ebProcessStatus" runat="server" Bind="UseApplication.ProcessState.Code" Enabled="false" />
</wx:GroupBox>
<wx:GroupBox ID="gbStatusDates" runat="server" GroupBoxTitle="Dates">
  Finalized <wx:EditBox ID="ebFinalDttm" runat="server" Bind="UseApplication.FinalizedDateTime" DataType="DateTime" Enabled="false" />
  Expires <wx:EditBox ID="ebExpireDttm" runat="server" Bind="UseApplication.ExpireDateTime" DataType="DateTime" Enabled="false" />
</wx:GroupBox>
<wx:HTMLComments ID="hcComments" runat="server" Bind="UseApplication.Comments" Enabled="false" />
<wx:Grid ID="gStatus" runat="server" Bind="UseApplication.StatusLogs" Title="Status log">
  <Columns>
    <wx:GridColumn ID="gcStatusChanged" Title="Changed" Bind="ChangeDateTime" />
    <wx:GridColumn ID="gcStatusMilestone" Title="Milestone" Bind="ToProcessState.Code" />
    <wx:GridColumn ID="gcStatusStatus" Title="Status" Bind="ToStatus.Code" />
  </Columns>
</wx:Grid>
