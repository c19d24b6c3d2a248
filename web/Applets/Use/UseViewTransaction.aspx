<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseViewTransaction" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Transactions</title></head>
<body>
  <form runat="server">
    <h1>Fee transactions</h1>
    <wx:GroupBox ID="GroupBox1" runat="server">
      <wx:Grid ID="gFeeTransactions" runat="server" Bind="UseApplication.Application.FeeTransactions">
        <Columns>
          <wx:GridColumn ID="gcTransactionDate" Bind="TransactionDate" Title="Date" />
          <wx:GridColumn ID="gcTransactionType" Bind="TransactionType" Title="Type" />
          <wx:GridColumn ID="gcDescription" Bind="Description" Title="Description" />
          <wx:GridColumn ID="gcAmount" Bind="Amount" Title="Amount" />
        </Columns>
      </wx:Grid>
    </wx:GroupBox>
    <wx:NavigationBar ID="nbBldgWorkBenchEdit" runat="server">
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="CloseWindow" />
    </wx:NavigationBar>
  </form>
</body>
</html>
