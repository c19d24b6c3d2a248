<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseValuation" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Valuation</title></head>
<body>
  <form runat="server">
    <h1>Valuation of <wx:Label ID="lbApplicationNumber" runat="server" Bind="UseApplication.ApplicationNumber" /></h1>
    <p>Application valuation: <wx:Label ID="lbApplicationValuation" runat="server" Bind="UseApplication.CalculatedValuation" /></p>
    <wx:NavigationBar ID="NBUseValuation" runat="server">
      <wx:Button ID="btnSave" runat="server" Text="Save" Method="OnValuationSave" />
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="OnCloseValuation" />
    </wx:NavigationBar>
    <wx:GroupBox ID="GroupBox1" runat="server" GroupBoxTitle="Valuation setup">
      <table>
        <tr><td>Use group</td><td><wx:EditBox ID="EBUseGroup" runat="server" Bind="Valuation.ValuationSetup.UseGroup.Code" ChangeMethod="OnValuationSetupChange" PopupMethod="OnValuationSetupPopup" /></td></tr>
        <tr><td>Construction type</td><td><wx:EditBox ID="EBConstructionType" runat="server" Bind="Valuation.ValuationSetup.ConstructionType.Code" ChangeMethod="OnValuationSetupChange" /></td></tr>
        <tr><td>Modifier</td><td><wx:EditBox ID="EBModifier" runat="server" Bind="Valuation.ValuationSetup.ValuationModifier.Code" ChangeMethod="OnValuationSetupChange" /></td></tr>
        <tr><td>Multiplier</td><td><wx:EditBox ID="EBMultiplier" runat="server" Bind="Valuation.ValuationSetup.Multiplier" DataType="Decimal" Enabled="false" /></td></tr>
      </table>
    </wx:GroupBox>
    <wx:GroupBox ID="GroupBox5" runat="server" GroupBoxTitle="Valuation">
      <table>
        <tr><td>Area (sq ft)</td><td><wx:EditBox ID="EBUseArea" runat="server" Bind="Valuation.UseArea" DataType="Decimal" Required="true" ChangeMethod="OnAreaChange" /></td></tr>
        <tr><td>Calculated valuation</td><td><wx:EditBox ID="EBCalculatedValuation" runat="server" Bind="Valuation.CalculatedValuation" DataType="Decimal" Enabled="false" /></td></tr>
        <tr><td>Description</td><td><wx:EditBox ID="ebDescription" runat="server" Bind="Valuation.Description" /></td></tr>
        <tr><td>Actual valuation of the application</td><td><wx:EditBox ID="ebActualValuation" runat="server" Bind="UseApplication.ActualValuation" DataType="Decimal" /></td></tr>
      </table>
      <wx:HTMLComments ID="HTMLComments1" runat="server" Bind="Valuation.Comments" />
    </wx:GroupBox>
  </form>
</body>
</html>
