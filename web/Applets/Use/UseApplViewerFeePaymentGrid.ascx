<%@ Control Language="C#" %>
<wx:Grid ID="gFeePayments" runat="server" Bind="UseApplication.Application.FeePayments" Title="Payments">
  <Columns>
    <wx:GridColumn ID="gcFeePaymentKey" Title="Payment" Bind="PaymentKey" />
    <wx:GridColumn ID="gcPaymentDate" Title="Date" Bind="PaymentDate" />
    <wx:GridColumn ID="gcPaymentStatus" Title="Status" Bind="PaymentStatus" />
    <wx:GridColumn ID="gcPaymentAmount" Title="Amount" Bind="Amount" />
  </Columns>
</wx:Grid>
