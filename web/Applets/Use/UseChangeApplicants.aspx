<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseChangeApplicants" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Change Applicants</title></head>
<body>
  <form runat="server">
    <h1>Change Applicants</h1>
    <wx:GroupBox ID="GroupBox3" runat="server">
      <p>Application # <wx:EditBox ID="ebApNumber" runat="server" Bind="UseApplication.ApplicationNumber" Enabled="false" /></p>
      <wx:Grid ID="gApplicants" runat="server" Title="Applicants" Bind="UseApplication.Applicants"
          AddMethod="OnAddApplicant" ChangeMethod="OnUpdateApplicant" DeleteMethod="OnDeleteApplicant">
        <Columns>
          <wx:GridColumn ID="gcFirstName" Title="First Name" Bind="Contact.Identity.FirstName" />
          <wx:GridColumn ID="gcLastName" Title="Last Name" Bind="Contact.Identity.LastName" />
          <wx:GridColumn ID="gcOrganization" Title="Organization" Bind="Contact.Identity.OrganizationName" />
          <wx:GridColumn ID="gcApplicantType" Title="Applicant Type" Bind="ApplicantType" />
          <wx:GridColumn ID="gcPrimaryApplicant" Title="Primary" Bind="IsPrimaryApplicant" />
          <wx:GridColumn ID="gcRespAccountHolder" Title="Account Holder" Bind="IsRespAccountHolder" HideAlways="true" />
        </Columns>
      </wx:Grid>
    </wx:GroupBox>
    <wx:NavigationBar ID="nbUseChangeApplicants" runat="server">
      <wx:Button ID="button1" runat="server" Text="Finish" Method="OnUseChangeApplicantsFinish" />
      <wx:Button ID="button2" runat="server" Text="Cancel" Method="OnUseChangeApplicantsCancel" />
    </wx:NavigationBar>
  </form>
</body>
</html>
