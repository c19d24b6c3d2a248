<%@ Control Language="C#" %>
<h1>Valuation setups</h1>
<wx:Grid ID="gdSearch" runat="server">
  <Columns>
    <wx:GridColumn ID="gcKey" Bind="ValuationSetup.ValuationSetupKey" Title="Key" HideAlways="true" />
    <wx:GridColumn ID="gcUseGroup" Bind="ValuationSetup.UseGroup.Code" Title="Use group" />
    <wx:GridColumn ID="gcConstructionType" Bind="ValuationSetup.ConstructionType.Code" Title="Construction type" />
    <wx:GridColumn ID="gcModifier" Bind="ValuationSetup.ValuationModifier.Code" Title="Modifier" />
    <wx:GridColumn ID="gcMultiplier" Bind="ValuationSetup.Multiplier" Title="Multiplier" />
  </Columns>
</wx:Grid>
<p>
  <wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnSelect" />
  <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancel" />
</p>
