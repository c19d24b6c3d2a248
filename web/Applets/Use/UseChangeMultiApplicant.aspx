<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseChangeMultiApplicant" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Change Applicants</title></head>
<body>
  <form runat="server">
    <h1>Change Applicants</h1>
    <p>Change: <wx:DropDownBox ID="ddbChangeType" runat="server" ChangeMethod="OnChangeAction">
        <wx:DropDownItem Value="Add" Text="Add the applicant" />
        <wx:DropDownItem Value="Replace" Text="Replace the primary applicant" />
        <wx:DropDownItem Value="Remove" Text="Remove the applicant" />
      </wx:DropDownBox></p>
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
    <wx:NavigationBar ID="NBBldgChangeMultiApplicant" runat="server">
      <wx:Button ID="button1" runat="server" Text="Save" Method="OnChangeMultipleApplicants" />
      <wx:Button ID="button2" runat="server" Text="Cancel" Method="OnUseChangeApplicantsCancel" />
    </wx:NavigationBar>
  </form>
</body>
</html>
