<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplicationDetailLog" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Application Detail Log</title></head>
<body>
  <form runat="server">
    <h1>Change log</h1>
    <wx:GroupBox ID="GroupBox1" runat="server">
      <p>Detail <wx:EditBox ID="ebDescription" runat="server" Bind="Detail.ApplicationDetailType.Description" Enabled="false" /></p>
      <wx:Grid ID="gDetailsLog" runat="server" Bind="DetailLog">
        <Columns>
          <wx:GridColumn ID="gridColumn1" Bind="ChangeDateTime" Title="Changed" />
          <wx:GridColumn ID="gridColumn2" Bind="ChangedBy" Title="By" />
          <wx:GridColumn ID="gridColumn3" Bind="Description" Title="Change" />
        </Columns>
      </wx:Grid>
    </wx:GroupBox>
    <wx:NavigationBar ID="nbDetail" runat="server">
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="CloseWindow" />
    </wx:NavigationBar>
  </form>
</body>
</html>
