<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseContractorLicenseGrid" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Change Associated Licenses</title></head>
<body>
  <form runat="server">
    <h1>Change Associated Licenses</h1>
    <p>Application # <wx:EditBox ID="ebApNumber" runat="server" Bind="UseApplication.ApplicationNumber" Enabled="false" /></p>
    <wx:Grid ID="GDUseContractorLicenseGrid0" runat="server" Bind="UseApplication.Applicants" Title="Applicants">
      <Columns>
        <wx:GridColumn ID="GDColApplicantKey" Bind="ApplicantKey" Title="Key" HideAlways="true" />
        <wx:GridColumn ID="GDColUseApplicant" Bind="Contact.Identity.LastName" Title="Applicant" />
        <wx:GridColumn ID="GDColContractor" Bind="Contact.Identity.OrganizationName" Title="Contractor" />
        <wx:GridColumn ID="GDColApplicantType" Bind="ApplicantType" Title="Applicant Type" />
        <wx:GridColumn ID="GDColCapacity" Bind="Capacity.Code" Title="Capacity" />
        <wx:GridColumn ID="GDColPrimary" Bind="IsPrimaryApplicant" Title="Primary" />
        <wx:GridColumn ID="GDColEffective" Bind="EffectiveDate" Title="Effective" />
        <wx:GridColumn ID="GDColExpire" Bind="ExpireDate" Title="Expires" />
      </Columns>
    </wx:Grid>
    <p><wx:Button ID="btLicProfSelect" runat="server" Text="Show Licenses of the Applicant" Method="OnLicProfSelect" /></p>
    <wx:Grid ID="GDUseContractorLicenseGridEdit0" runat="server" Title="Associated Licenses" AddMethod="OnContractorLicenseAdd" DeleteMethod="OnContractorLicenseDelete">
      <Columns>
        <wx:GridColumn ID="gcLicNumber" Title="License #" />
        <wx:GridColumn ID="gcLicType" Title="Type" />
        <wx:GridColumn ID="gcFirstName" Title="First Name" />
        <wx:GridColumn ID="gcLastName" Title="Last Name" />
        <wx:GridColumn ID="gcExpire" Title="Expires" />
        <wx:GridColumn ID="gcIsInactive" Title="Inactive" />
        <wx:GridColumn ID="gcInactiveDate" Title="Inactive Since" />
      </Columns>
    </wx:Grid>
    <wx:NavigationBar ID="NBUseContractorLicenseGrid" runat="server">
      <wx:Button ID="btClose" runat="server" Text="Close" Method="OnContractorLicenseEditClose" />
    </wx:NavigationBar>
  </form>
</body>
</html>
