<%@ Control Language="C#" %>
<wx:Grid ID="grBonds" runat="server" Bind="UseApplication.Application.BondApplications" Title="Bonds" AddMethod="OnAddBond" DeleteMethod="OnRemoveBond">
  <Columns>
    <wx:GridColumn ID="gcBondNumber" Title="Bond" Bind="Bond.BondNumber" />
    <wx:GridColumn ID="gcBondAmount" Title="Amount" Bind="Bond.Amount" />
  </Columns>
</wx:Grid>
<p>Bond <wx:EditBox ID="ebBond" runat="server" Bind="BondApplication.Bond.BondKey" PopupMethod="OnBondPopup" /></p>
