<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Record Review Result</title></head>
<body>
  <form runat="server">
    <h1>Record Review Result</h1>
    <wx:Grid ID="gSelected" runat="server">
      <Columns>
        <wx:GridColumn ID="gcApplication" Title="Application" />
        <wx:GridColumn ID="gcDescription" Title="Review" />
        <wx:GridColumn ID="gcStatus" Title="Result" />
      </Columns>
    </wx:Grid>
    <table>
      <tr><td>Result</td><td><wx:DropDownBox ID="ddbResult" runat="server" Required="true"><wx:DropDownItem Value="" Text="" /><wx:DropDownItem Value="Passed" Text="Passed" /><wx:DropDownItem Value="Failed" Text="Failed" /></wx:DropDownBox></td></tr>
      <tr><td>Date</td><td><wx:EditBox ID="ebResultDate" runat="server" DataType="DateTime" Required="true" /></td></tr>
      <tr><td>Comments</td><td><wx:HTMLComments ID="hcComments" runat="server" /></td></tr>
    </table>
    <wx:UserControlContainer ID="uccConditionGrid" runat="server" AppletMoniker="Welririx.CDR.Use.UseConditionGridApplet" Bind="UseApplication.UseApplicationKey" />
    <p>
      <wx:Button ID="btnSave" runat="server" Text="Save" Method="OnSaveResult" />
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="CloseWindow" />
    </p>
  </form>
</body>
</html>
