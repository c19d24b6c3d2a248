<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseChangeApplicantsFailedApplications" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Failed Applications</title></head>
<body>
  <form runat="server">
    <h1>Failed Applications</h1>
    <wx:GroupBox ID="GroupBox3" runat="server">
      <p>The applicants of these applications were not changed.</p>
      <wx:Grid ID="gApplicants" runat="server" Title="Applications" Bind="FailedApplications">
        <Columns>
          <wx:GridColumn ID="gcApplicationNumber" Title="Application #" Bind="ApplicationNumber" />
          <wx:GridColumn ID="gcApplicationName" Title="Name" Bind="ApplicationName" />
        </Columns>
      </wx:Grid>
    </wx:GroupBox>
    <wx:NavigationBar ID="nbBldgChangeApplicants" runat="server">
      <wx:Button ID="button1" runat="server" Text="Close" Method="OnCloseFailedApplications" />
    </wx:NavigationBar>
  </form>
</body>
</html>
