<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseApplViewerTabFees" %>
<wx:GroupBox ID="gbFeeBalances" runat="server" GroupBoxTitle="Fee balances">
  Unpaid fees <wx:EditBox ID="ebUnpaidFees" runat="server" Bind="UseApplication.Application.TotalUnpaidFees" Enabled="false" />
</wx:GroupBox>
<wx:TextTemplate ID="ttActFeesCreateFeeLink" runat="server"><wx:Label ID="labelActFeesCreateFeeLink" runat="server" Text="Add a fee" InfoViewer="OnFeeAddRow" /></wx:TextTemplate>
<wx:TextTemplate ID="ttReviewAllDeposits" runat="server"><wx:Label ID="labelActFeesViewAllDepositsLink" runat="server" Text="View all deposits" InfoViewer="OnViewAllDeposits" /></wx:TextTemplate>
<wx:Grid ID="gAllFees" runat="server" Bind="UseApplication.Application.Fees" Title="Fees" AddMethod="OnFeeAddRow">
  <Columns>
    <wx:GridColumn ID="gcFeeDesc" Title="Fee" Bind="Description" />
    <wx:GridColumn ID="gcAppliedDate" Title="Assessed" Bind="AssessedDate" />
    <wx:GridColumn ID="gcAmount" Title="Amount" Bind="Amount" />
    <wx:GridColumn ID="gcAmountPaid" Title="Paid" Bind="AmountPaid" />
    <wx:GridColumn ID="gcBalance" Title="Balance" Bind="Balance" />
  </Columns>
</wx:Grid>
<wx:Grid ID="gTransactionsOf" runat="server" Bind="UseApplication" Title="Fee transactions">
  <Columns><wx:GridColumn ID="gcTransactionsOf" Title="Of the application" Bind="ApplicationNumber" Zoom="Welririx.CDR.Use.UseViewTransactionApplet" /></Columns>
</wx:Grid>
<wx:GroupArea ID="GBFeePayments" runat="server">
  <wx:TextTemplate ID="ttReverseLastPaymentLink" runat="server"><wx:Label ID="labelReverseLastPaymentLink" runat="server" Text="Reverse the last payment" InfoViewer="OnReverseLastPayment" /></wx:TextTemplate>
  <wx:TextTemplate ID="ttVoidLastPaymentLink" runat="server"><wx:Label ID="labelVoidLastPaymentLink" runat="server" Text="Void the last payment" InfoViewer="OnVoidLastPayment" /></wx:TextTemplate>
  <wx:Label ID="labelReviewAllPayments" runat="server" Text="Review all payments" InfoViewer="OnReviewAllPayments" />
  <wx:UserControlContainer ID="uccActFeePaymentSwap" runat="server" />
</wx:GroupArea>
