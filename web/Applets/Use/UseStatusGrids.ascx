<%@ Control Language="C#" %>
<wx:GroupBox ID="gbStatus" runat="server" GroupBoxTitle="Status" EnableViewState="false">
  <wx:Grid ID="gMiscStatus" runat="server" Title="Required fields and formulas">
    <Columns>
      <wx:GridColumn ID="gcTitleM" Title="Check" />
      <wx:GridColumn ID="gcItemDescriptionM" Title="Item" />
      <wx:GridColumn ID="gcStatusM" Title="Status" />
    </Columns>
  </wx:Grid>
  <wx:Grid ID="gRequiredStatus" runat="server" Title="Required fields">
    <Columns>
      <wx:GridColumn ID="gcTitleRF" Title="Check" />
      <wx:GridColumn ID="gcItemDescriptionRF" Title="Item" />
      <wx:GridColumn ID="gcStatusRF" Title="Status" />
    </Columns>
  </wx:Grid>
  <wx:Grid ID="gOpenCaseStatus" runat="server" Title="Open cases">
    <Columns>
      <wx:GridColumn ID="gcTitleOC" Title="Check" />
      <wx:GridColumn ID="gcStatusOC" Title="Status" />
    </Columns>
  </wx:Grid>
  <wx:Grid ID="gCondStatus" runat="server" Title="Conditions">
    <Columns>
      <wx:GridColumn ID="gcTitleC" Title="Check" />
      <wx:GridColumn ID="gcStatusC" Title="Status" />
    </Columns>
  </wx:Grid>
  <wx:Grid ID="gLicenseStatus" runat="server" Title="Required licenses">
    <Columns>
      <wx:GridColumn ID="gcTitlePF" Title="Check" />
      <wx:GridColumn ID="gcStatusPF" Title="Status" />
    </Columns>
  </wx:Grid>
  <wx:Grid ID="gFeeStatus" runat="server" Title="Fees">
    <Columns>
      <wx:GridColumn ID="gcTitleFee" Title="Check" />
      <wx:GridColumn ID="gcStatusFee" Title="Status" />
    </Columns>
  </wx:Grid>
  <wx:Grid ID="gInspStatus" runat="server" Title="Inspections">
    <Columns>
      <wx:GridColumn ID="gcTitleI" Title="Check" />
      <wx:GridColumn ID="gcStatusI" Title="Status" />
    </Columns>
  </wx:Grid>
  <wx:Grid ID="grevStatus" runat="server" Title="Reviews">
    <Columns>
      <wx:GridColumn ID="gcTitleR" Title="Check" />
      <wx:GridColumn ID="gcStatusR" Title="Status" />
    </Columns>
  </wx:Grid>
</wx:GroupBox>
