<%@ Control Language="C#" %>
<h1>Use Applications</h1>
<table>
  <tr><td>Application #</td><td><wx:EditBox ID="ebAPNo" runat="server" Bind="UseApplication.ApplicationNumber" /></td>
      <td>Application Type</td><td><wx:EditBox ID="ebApplType" runat="server" Bind="UseApplication.ApplicationType.ApplicationType" /></td></tr>
  <tr><td>Application Name</td><td><wx:EditBox ID="ebApplicationName" runat="server" Bind="UseApplication.ApplicationName" /></td>
      <td>Applicant Type</td><td><wx:DropDownBox ID="ddbApplicantType" runat="server">
        <wx:DropDownItem Value="Default" Text="" />
        <wx:DropDownItem Value="Owner" Text="Owner" />
        <wx:DropDownItem Value="Organization" Text="Organization" />
        <wx:DropDownItem Value="Consultant" Text="Consultant" /></wx:DropDownBox></td></tr>
</table>
<wx:AssetControl ID="AssetControl1" runat="server" />
<p>
  <wx:Button ID="btnSearch" runat="server" Text="Search" Method="OnSearch" />
  <wx:Button ID="btnClear" runat="server" Text="Clear" Method="OnClear" />
</p>
<wx:Grid ID="gdSearch" runat="server" KeyBind="ApplicationNumber">
  <Columns>
    <wx:GridColumn ID="gcApplNo" Bind="UseApplication.ApplicationNumber" Title="Application #" />
    <wx:GridColumn ID="gcApplType" Bind="UseApplication.ApplicationType.ApplicationType" Title="Type" />
    <wx:GridColumn ID="gcApplName" Bind="UseApplication.ApplicationName" Title="Name" />
    <wx:GridColumn ID="gcStatus" Bind="UseApplication.UseApplicationStatus.Code" Title="Status" />
    <wx:GridColumn ID="gcApplKey" Bind="UseApplication.UseApplicationKey" HideAlways="true" />
  </Columns>
</wx:Grid>
<p>
  <wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnSelect" />
  <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancel" />
</p>
