<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseApplViewerTabApplicants" %>
<wx:GroupBox ID="gbApplicants" runat="server" GroupBoxTitle="Applicants">
  <wx:Grid ID="gApplicants" runat="server" Bind="UseApplication.Applicants">
    <Columns>
      <wx:GridColumn ID="gcApplicantLastName" Title="Last name" Bind="Contact.Identity.LastName" />
      <wx:GridColumn ID="gcApplicantFirstName" Title="First name" Bind="Contact.Identity.FirstName" />
      <wx:GridColumn ID="gcApplicantCoName" Title="Company" Bind="Contact.Identity.OrganizationName" />
      <wx:GridColumn ID="gcApplicantCapacityType" Title="Applicant type" Bind="ApplicantType" />
      <wx:GridColumn ID="gcApplicantCapacity" Title="Capacity" Bind="Capacity.Code" />
      <wx:GridColumn ID="gcPrimaryApplicant" Title="Primary" Bind="IsPrimaryApplicant" />
      <wx:GridColumn ID="gcRespAccountHolder" Title="Account holder" Bind="IsRespAccountHolder" />
      <wx:GridColumn ID="gcApplicantEffective" Title="Effective" Bind="EffectiveDate" />
      <wx:GridColumn ID="gcApplicantExpire" Title="Expires" Bind="ExpireDate" />
      <wx:GridColumn ID="gcApplicantComments" Title="Comments" Bind="Comments" />
    </Columns>
  </wx:Grid>
</wx:GroupBox>
