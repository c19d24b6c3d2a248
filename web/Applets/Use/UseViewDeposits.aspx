<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseViewDeposits" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Deposits</title></head>
<body>
  <form runat="server">
    <h1>Deposits</h1>
    <wx:Grid ID="gDeposits" runat="server" Bind="UseApplication.Application.DepositAccounts">
      <Columns>
        <wx:GridColumn ID="gcDescription" Bind="Description" Title="Deposit" />
        <wx:GridColumn ID="gcDepositDate" Bind="DepositDate" Title="Date" />
        <wx:GridColumn ID="gcDeposited" Bind="Deposited" Title="Deposited" />
        <wx:GridColumn ID="gcApplied" Bind="Applied" Title="Applied" />
        <wx:GridColumn ID="gcBalance" Bind="Balance" Title="Balance" />
      </Columns>
    </wx:Grid>
    <wx:NavigationBar ID="NBUseViewDeposits" runat="server">
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="CloseWindow" />
    </wx:NavigationBar>
  </form>
</body>
</html>
