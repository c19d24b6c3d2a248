<%@ Control Language="C#" %>
<wx:Grid ID="grBonds" runat="server" Bind="UseApplication.Application.BondApplications" Title="Bonds" DeleteMethod="OnRemoveBond">
  <Columns>
    <wx:GridColumn ID="gcBondNumber" Title="Bond" Bind="BondNumber" />
    <wx:GridColumn ID="gcBondAmount" Title="Amount" Bind="Amount" />
  </Columns>
</wx:Grid>
<p>Bond <wx:EditBox ID="ebBond" runat="server" PopupMethod="OnBondPopup" /></p>
