<%@ Control Language="C#" %>
<h1>Bonds</h1>
<table>
  <tr><td>Bond number</td><td><wx:EditBox ID="ebBondNumber" runat="server" Bind="Bond.BondNumber" /></td></tr>
  <tr><td>Surety</td><td><wx:EditBox ID="ebSurety" runat="server" Bind="Bond.Surety" /></td></tr>
</table>
<p><wx:Button ID="btnSearch" runat="server" Text="Search" Method="OnSearch" /></p>
<wx:Grid ID="gdSearch" runat="server">
  <Columns>
    <wx:GridColumn ID="gcBondNumber" Bind="Bond.BondNumber" Title="Bond number" />
    <wx:GridColumn ID="gcSurety" Bind="Bond.Surety" Title="Surety" />
    <wx:GridColumn ID="gcAmount" Bind="Bond.Amount" Title="Amount" />
  </Columns>
</wx:Grid>
<p>
  <wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnSelect" />
  <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancel" />
</p>
