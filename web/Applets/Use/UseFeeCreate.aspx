<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Add Fee</title></head>
<body>
  <form runat="server">
    <h1>Add Fee</h1>
    <p>Application <wx:Label ID="lbApplicationNumber" runat="server" Bind="UseApplication.ApplicationNumber" /></p>
    <table>
      <tr><td>Fee code</td><td><wx:DropDownBox ID="ddbFeeCode" runat="server" ItemsFrom="FeeCode.Code" Required="true"><wx:DropDownItem Value="" Text="" /></wx:DropDownBox></td></tr>
      <tr><td>Amount</td><td><wx:EditBox ID="ebAmount" runat="server" DataType="Decimal" Required="true" /></td></tr>
    </table>
    <p>
      <wx:Button ID="btnSave" runat="server" Text="Save" Method="OnSaveFee" />
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="OnCloseFee" />
    </p>
  </form>
</body>
</html>
