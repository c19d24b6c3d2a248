<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplicantEdit" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Use Application Applicant</title></head>
<body>
  <form runat="server">
    <h1>Applicant</h1>
    <wx:GroupBox ID="GroupBox1" runat="server">
      <p><asp:Label ID="TextOwnerName" runat="server" /></p>
      <p>Applicant type
        <wx:DropDownBox ID="ddbApplicantType" runat="server" Bind="Applicant.ApplicantType" ChangeMethod="OnSelectApplicantType">
          <wx:DropDownItem ID="ddiContact" Value="Owner" Text="Property owner" />
          <wx:DropDownItem ID="ddiContractor" Value="Professional" Text="Contractor" />
          <wx:DropDownItem ID="ddiSubcontractor" Value="Consultant" Text="Subcontractor" />
          <wx:DropDownItem ID="ddiOtherContact" Value="Other" Text="Other contact" />
        </wx:DropDownBox>
        Capacity <wx:EditBox ID="ebCapacityType" runat="server" Bind="Applicant.Capacity.Code" /></p>
      <p><wx:CheckBox ID="PrimaryApplCheckBox" runat="server" Text="Primary applicant" Bind="Applicant.IsPrimaryApplicant" />
        <wx:CheckBox ID="RespAccountHolderCheckBox" runat="server" Text="Responsible account holder" Bind="Applicant.IsRespAccountHolder" /></p>
      <p>Effective <wx:EditBox ID="ebEffectiveDate" runat="server" DataType="DateTime" Bind="Applicant.EffectiveDate" />
        Expires <wx:EditBox ID="ebExpireDate" runat="server" DataType="DateTime" Bind="Applicant.ExpireDate" /></p>
      <wx:UserControlContainer ID="uccApplicantSwap" runat="server" />
    </wx:GroupBox>
    <wx:GroupBox ID="gbOtherApplicantComments" runat="server" GroupBoxTitle="Comments">
      <wx:HTMLComments ID="PropOwnerEditComments" runat="server" Bind="Applicant.Comments" />
    </wx:GroupBox>
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="button1" runat="server" Text="Save" Method="OnUseApplicantEditSave" />
      <wx:Button ID="button2" runat="server" Text="Cancel" Method="OnApplicantModalClose" />
    </wx:NavigationBar>
  </form>
</body>
</html>
