<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseApplViewerTabProfessionalLicense" %>
<wx:GroupArea ID="GBRegLic" runat="server">
  <wx:Grid ID="gRequiredLicenses" runat="server" Bind="UseApplication.ApplicantLicenseChecks" Title="Required licenses">
    <Columns>
      <wx:GridColumn ID="gcRequiredLicense" Title="License" Bind="RequiredContractorLicense.LicenseNumber" />
      <wx:GridColumn ID="gcRequiredLicenseType" Title="Type" Bind="RequiredContractorLicense.LicenseType.Code" />
    </Columns>
  </wx:Grid>
</wx:GroupArea>
<wx:GroupArea ID="GBProfLic" runat="server">
  <wx:Grid ID="gContractorLicenses" runat="server" Bind="UseApplication.Applicants" Title="Applicants' contractor licenses">
    <Columns>
      <wx:GridColumn ID="gcContractorName" Title="Applicant" Bind="Contact.Identity.LastName" />
      <wx:GridColumn ID="gcContractorCompany" Title="Company" Bind="Contact.Identity.OrganizationName" />
      <wx:GridColumn ID="gcContractorId" Title="Contractor" Bind="Contact.Identity.ContractorId" />
    </Columns>
  </wx:Grid>
</wx:GroupArea>
