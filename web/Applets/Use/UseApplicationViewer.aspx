<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplicationViewer" %>
<!DOCTYPE html>
<html>
<head><title>Use application</title></head>
<body>
  <form runat="server">
    <wx:NavigationBar ID="nbUseApplViewer" runat="server">
      <wx:Button ID="btnViewPrev" runat="server" Text="Previous" Method="InfoPreviousButtonClicked" />
      <wx:Button ID="btnViewNext" runat="server" Text="Next" Method="InfoNextButtonClicked" />
      <wx:Button ID="btnCheckStatus" runat="server" Text="Check status" Method="OnCheckStatus" />
      <wx:Button ID="btnInformation" runat="server" Text="Procedures" Method="OpenSOP" />
      <wx:Button ID="btnMapDrawer" runat="server" Text="Notifications" Method="OnGenerateNotification" />
      <wx:Button ID="btReports" runat="server" Text="Reports" />
      <wx:GroupArea ID="btAction" runat="server">
        Actions:
        <wx:MenuCommand ID="mcChangeApplicationInfo" runat="server" Text="Change job description" Method="OnChangeAPInfo" />
        <wx:MenuCommand ID="mcChangeSites" runat="server" Text="Change sites" Method="OnChangeSitePropertyInfo" />
        <wx:MenuCommand ID="mcChangeApplicants" runat="server" Text="Change applicants" Method="OnChangeApplicants" />
        <wx:MenuCommand ID="mcChangeStatusState" runat="server" Text="Change status" Method="OnChangeStatusState" />
        <wx:MenuCommand ID="mcChangeContractorLicense" runat="server" Text="Change associated licenses" Method="OnChangeContractorLicense" />
        <wx:MenuCommand ID="mcGroupAdd" runat="server" Text="Group add" Method="OnGroupAdd" />
        <wx:MenuCommand ID="mcCreateWorkOrder" runat="server" Text="Create work order" Method="OnCreateWorkOrder" />
        <wx:MenuCommand ID="mcSupervisorOverride" runat="server" Text="Supervisor override" Method="OnSupervisorOverride" />
      </wx:GroupArea>
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="OnCloseWindow" />
    </wx:NavigationBar>
    <wx:GroupBox ID="GBInformation" runat="server">
      <wx:UserControlContainer ID="uccHeader" runat="server" />
      <wx:UserControlContainer ID="uccTabPages" runat="server" />
    </wx:GroupBox>
  </form>
</body>
</html>
