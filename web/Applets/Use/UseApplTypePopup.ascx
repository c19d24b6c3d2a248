<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseApplTypePopup" %>
<h1>Application Types</h1>
<p>Application Type <wx:EditBox ID="ebApplType" runat="server" Bind="ApplicationType.ApplicationType" />
  Description <wx:EditBox ID="ebDescript" runat="server" Bind="ApplicationType.Description" />
  <wx:CheckBox ID="ckEffectiveOnly" runat="server" Text="Effective only" Checked="true" /></p>
<p><wx:Button ID="btnSearch" runat="server" Text="Search" Method="OnSearch" />
  <wx:Button ID="btnClear" runat="server" Text="Clear" Method="OnClear" /></p>
<wx:SearchGridLayout ID="cvDiv" runat="server">
  <wx:Grid ID="gdSearch" runat="server">
    <Columns>
      <wx:GridColumn ID="APTYPE" Bind="ApplicationType.ApplicationType" Title="Application Type" />
      <wx:GridColumn ID="DESCRIPT" Bind="ApplicationType.Description" Title="Description" />
    </Columns>
  </wx:Grid>
</wx:SearchGridLayout>
<p><wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnSelect" />
  <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancel" /></p>
