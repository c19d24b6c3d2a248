<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseInformationViewerSearch" %>
<!DOCTYPE html>
<html>
<head><title>Use application information viewer</title></head>
<body>
  <form runat="server">
    <h1>Use application information viewer</h1>
    <wx:GroupBox ID="GBSearch" runat="server" GroupBoxTitle="Search">
      <table>
        <tr><td>Application number</td><td><wx:EditBox ID="EBApplicationNumber" runat="server" Bind="SearchApplication.ApplicationNumber" PopupMethod="OnApplicationNoPopup" /></td></tr>
        <tr><td>Application name</td><td><wx:EditBox ID="EBApplicationName" runat="server" Bind="SearchApplication.ApplicationName" /></td></tr>
      </table>
      <wx:Label ID="lblAddress" runat="server" Text="Address" />
      <wx:UserControlContainer ID="UserControlContainer2" runat="server" AppletMoniker="Welririx.Property.AddressSearchApplet" />
      <p>
        <wx:Button ID="btnSearch" runat="server" Text="Search" Method="OnSearchApplications" />
        <wx:Button ID="btnClear" runat="server" Text="Clear" Method="OnClear" />
      </p>
    </wx:GroupBox>
    <wx:NavigationBar ID="NBApplicationInformationViewer" runat="server">
      <wx:Button ID="btnViewPrev" runat="server" Text="Previous" Method="OnViewPrevious" />
      <wx:Button ID="btnViewNext" runat="server" Text="Next" Method="OnViewNext" />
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
    <wx:UserControlContainer ID="uccInformationSwap" runat="server" />
  </form>
</body>
</html>
