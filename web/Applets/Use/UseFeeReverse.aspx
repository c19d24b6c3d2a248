<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Reverse Payment</title></head>
<body>
  <form runat="server">
    <h1>Reverse Payment</h1>
    <table>
      <tr><td>Payment</td><td><wx:Label ID="lbPaymentKey" runat="server" Bind="Payment.PaymentKey" /></td></tr>
      <tr><td>Date</td><td><wx:Label ID="lbPaymentDate" runat="server" Bind="Payment.PaymentDate" /></td></tr>
      <tr><td>Amount</td><td><wx:Label ID="lbAmount" runat="server" Bind="Payment.Amount" /></td></tr>
      <tr><td>Reason</td><td><wx:EditBox ID="ebComments" runat="server" Required="true" /></td></tr>
    </table>
    <p>
      <wx:Button ID="btnReverse" runat="server" Text="Reverse" Method="OnReversePayment" />
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="CloseWindow" />
    </p>
  </form>
</body>
</html>
