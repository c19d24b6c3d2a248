<%@ Control Language="C#" Inherits="Welririx.CDR.Use.StartUseApplicantsTab" %>
<wx:GroupBox ID="gbApplicants" runat="server" GroupBoxTitle="Primary Applicant">
  <p><asp:Label ID="TextOwnerName" runat="server" /></p>
  <p>Applicant type
    <wx:DropDownBox ID="ddbApplicantType" runat="server" Bind="PrimaryApplicant.ApplicantType" ChangeMethod="OnSelectApplicantType">
      <wx:DropDownItem ID="ddiPropertyOwner" Value="Owner" Text="Property owner" />
      <wx:DropDownItem ID="ddiContractor" Value="Professional" Text="Contractor" />
      <wx:DropDownItem ID="ddiSubcontractor" Value="Consultant" Text="Subcontractor" />
      <wx:DropDownItem ID="ddiLicensed" Value="Licensed" Text="Licensed contact" />
      <wx:DropDownItem ID="ddiOtherContact" Value="Other" Text="Other contact" />
    </wx:DropDownBox>
    Capacity <wx:EditBox ID="ebCapacityType" runat="server" Bind="PrimaryApplicant.Capacity.Code" />
    <wx:CheckBox ID="cbRespAccountHolder" runat="server" Text="Responsible account holder" Bind="PrimaryApplicant.IsRespAccountHolder" /></p>
  <wx:UserControlContainer ID="uccApplicantSwap" runat="server" />
</wx:GroupBox>
<wx:Grid ID="gUseApplicantGrid" runat="server" Title="Applicants" Bind="UseApplication.Applicants"
  AddMethod="OnApplicantRowAdd" ChangeMethod="OnApplicantRowChange" DeleteMethod="OnApplicantRowDelete">
  <Columns>
    <wx:GridColumn ID="ColAPLKey" Bind="ApplicantKey" Title="Key" HideAlways="true" />
    <wx:GridColumn ID="ColPrimary" Bind="IsPrimaryApplicant" Title="Primary" />
    <wx:GridColumn ID="ColRespAccountHolder" Bind="IsRespAccountHolder" Title="Account holder" />
    <wx:GridColumn ID="ColApplicantType" Bind="ApplicantType" Title="Type" />
    <wx:GridColumn ID="ColCapacity" Bind="Capacity.Code" Title="Capacity" />
    <wx:GridColumn ID="ColFirstName" Bind="Contact.Identity.FirstName" Title="First name" />
    <wx:GridColumn ID="ColLastName" Bind="Contact.Identity.LastName" Title="Last name" />
    <wx:GridColumn ID="ColCompany" Bind="Contact.Identity.OrganizationName" Title="Company" />
    <wx:GridColumn ID="ColDayPhone" Bind="Contact.Phone" Title="Phone" />
    <wx:GridColumn ID="ColEmail" Bind="Contact.Email" Title="E-mail" />
  </Columns>
</wx:Grid>
