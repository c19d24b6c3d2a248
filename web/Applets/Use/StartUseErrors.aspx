<%@ Page Language="C#" Inherits="Welririx.CDR.Use.StartUseErrors" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Use Application Errors</title></head>
<body>
  <form runat="server">
    <wx:GroupBox ID="gbSummary" runat="server" GroupBoxTitle="The application cannot be saved">
      <wx:Grid ID="gdErrors" runat="server">
        <Columns>
          <wx:GridColumn ID="colKey" Title="Key" HideAlways="true" />
          <wx:GridColumn ID="colError" Title="Error" />
          <wx:GridColumn ID="colDescription" Title="Description" />
        </Columns>
      </wx:Grid>
    </wx:GroupBox>
    <wx:NavigationBar ID="nbUseForm" runat="server">
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="CloseView" />
    </wx:NavigationBar>
  </form>
</body>
</html>
