<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Pay Fees</title></head>
<body>
  <form runat="server">
    <h1>Pay Fees</h1>
    <p>Application <wx:Label ID="lbApplicationNumber" runat="server" Bind="UseApplication.ApplicationNumber" /></p>
    <wx:Grid ID="gFees" runat="server" Bind="UseApplication.Application.Fees">
      <Columns>
        <wx:GridColumn ID="gcDescription" Bind="Description" Title="Fee" />
        <wx:GridColumn ID="gcAmount" Bind="Amount" Title="Amount" />
        <wx:GridColumn ID="gcAmountPaid" Bind="AmountPaid" Title="Paid" />
        <wx:GridColumn ID="gcBalance" Bind="Balance" Title="Balance" />
      </Columns>
    </wx:Grid>
    <p>To pay: <wx:Label ID="lbTotalUnpaid" runat="server" Bind="UseApplication.Application.TotalUnpaidFees" /></p>
    <p>Paid by <wx:EditBox ID="ebComments" runat="server" /></p>
    <p>
      <wx:Button ID="btnPay" runat="server" Text="Pay" Method="OnPayFees" />
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="CloseWindow" />
    </p>
  </form>
</body>
</html>
