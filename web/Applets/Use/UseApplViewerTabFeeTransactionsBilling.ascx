<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseApplViewerTabFeeTransactionsBilling" %>
<wx:Grid ID="gFeeTransactions" runat="server" Title="Fee transactions">
  <Columns>
    <wx:GridColumn ID="gcTranDateTime" Title="Date" Bind="TransactionDate" />
    <wx:GridColumn ID="gcTranType" Title="Type" Bind="TransactionType" />
    <wx:GridColumn ID="gcFeeDescription" Title="Description" Bind="Description" />
    <wx:GridColumn ID="gcTranAmt" Title="Amount" Bind="Amount" />
  </Columns>
</wx:Grid>
