<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplicantEdit" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Use Application Applicant</title></head>
<body>
  <form runat="server">
    <h1>Applicant</h1>
    <p><asp:Label ID="TextOwnerName" runat="server" /></p>
    <wx:GroupBox ID="GroupBox1" runat="server">
      <table>
        <tr><td>Applicant Type</td><td>
          <wx:DropDownBox ID="ddbApplicantType" runat="server" Bind="Applicant.ApplicantType" ChangeMethod="OnSelectApplicantType">
            <wx:DropDownItem Value="Owner" Text="Owner" />
            <wx:DropDownItem Value="ContractorOrLicensed" Text="Contractor" />
            <wx:DropDownItem Value="ContractorOrPropertyOwner" Text="Contractor or Property Owner" />
            <wx:DropDownItem Value="Licensed" Text="Licensed Contractor" />
            <wx:DropDownItem Value="Professional" Text="Professional" />
            <wx:DropDownItem Value="Other" Text="Other" />
          </wx:DropDownBox></td></tr>
        <tr><td>Capacity</td><td><wx:EditBox ID="ebCapacityType" runat="server" Enabled="false" /></td></tr>
        <tr><td>Primary Applicant</td><td><wx:CheckBox ID="PrimaryApplCheckBox" runat="server" Bind="Applicant.IsPrimaryApplicant" /></td></tr>
        <tr><td>Effective</td><td><wx:EditBox ID="ebEffectiveDate" runat="server" Bind="Applicant.EffectiveDate" DataType="DateTime" /></td></tr>
        <tr><td>Expires</td><td><wx:EditBox ID="ebExpireDate" runat="server" Bind="Applicant.ExpireDate" DataType="DateTime" /></td></tr>
        <tr><td>Contact</td><td><wx:UserControlContainer ID="uccApplicantSwap" runat="server" /></td></tr>
      </table>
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
