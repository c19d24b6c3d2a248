<%@ Page Language="C#" Inherits="Welririx.CDR.Use.StartUseApplication" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Create Use Application</title></head>
<body>
  <form runat="server">
    <h1>Create Use Application</h1>
    <p>Application Type
      <wx:EditBox ID="APTypeEditBox" runat="server" Bind="UseApplication.ApplicationType.ApplicationType" Required="true"
        PopupMethod="APTypePopupSearch" ChangeMethod="OnApplicationTypeChange" />
      <wx:Button ID="btnStartInfo" runat="server" Text="Start information" Method="OpenStartInstructions" Enabled="false" /></p>
    <wx:TabPane ID="tpApplInfo" runat="server">
      <wx:TabPage ID="tpgApplSites" runat="server" Title="Sites" Rule="Rule_swpSites" SelectMethod="OnSelectSitesTab" />
      <wx:TabPage ID="tpgApplApplicants" runat="server" Title="Applicants" Rule="Rule_swpApplicants" SelectMethod="OnSelectApplicantsTab" />
      <wx:TabPage ID="tpgApplJobDescription" runat="server" Title="Job Description" Rule="Rule_swpJobDescription" SelectMethod="OnSelectJobDescriptionTab" />
      <wx:TabPage ID="tpgApplDetails" runat="server" Title="Details" Rule="Rule_swpDetails" SelectMethod="OnSelectWorkbenchTab" />
    </wx:TabPane>
    <p>
      <wx:Button ID="btnSave" runat="server" Text="Save" Method="OnSaveClick" />
      <wx:Button ID="btnClear" runat="server" Text="Clear" Method="OnClearClick" />
      <wx:Button ID="btnHome" runat="server" Text="Close" Method="OnHomeClick" />
    </p>
  </form>
</body>
</html>
