<%@ Control Language="C#" %>
<wx:Grid ID="GDUseValuation0" runat="server" Bind="UseApplication.Valuations" Title="Valuations" AddMethod="OnValuationAdd" ChangeMethod="OnValuationUpdate" DeleteMethod="OnValuationDelete">
  <Columns>
    <wx:GridColumn ID="gcUseGroup" Title="Use group" Bind="ValuationSetup.UseGroup.Code" />
    <wx:GridColumn ID="gcConstructionType" Title="Construction type" Bind="ValuationSetup.ConstructionType.Code" />
    <wx:GridColumn ID="gcValuationArea" Title="Area" Bind="UseArea" />
    <wx:GridColumn ID="gcValuation" Title="Valuation" Bind="CalculatedValuation" />
  </Columns>
</wx:Grid>
