<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Group Add</title></head>
<body>
  <form runat="server">
    <h1>Group Add</h1>
    <table>
      <tr><td>Application Type</td><td><wx:EditBox ID="APTypeEditBox" runat="server" Bind="ApplicationTypeComponent.ApplicationType" Required="true"
        PopupMethod="APTypePopupSearch" ChangeMethod="OnApTypeChanged" /></td></tr>
      <tr><td>Sites</td><td>
        <wx:DropDownBox ID="ddbSite" runat="server" AutoPostBack="true" ChangeMethod="OnSelectSiteRule">
          <wx:DropDownItem Value="EnterPrimarySites" Text="Enter the primary sites" />
          <wx:DropDownItem Value="CopyPrimarySite" Text="Copy the primary site" />
          <wx:DropDownItem Value="None" Text="No primary site" />
        </wx:DropDownBox></td></tr>
      <tr><td>Number to create</td><td><wx:EditBox ID="ebNumberToCreate" runat="server" DataType="Integer" /></td></tr>
    </table>
    <wx:UserControlContainer ID="uccAddressParcel" runat="server" />
    <wx:GroupBox ID="gbCopy" runat="server" GroupBoxTitle="Copy from the application">
      <wx:CheckBox ID="cbApData" runat="server" Text="Application data" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:CheckBox ID="cbApplicants" runat="server" Text="Applicants" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:CheckBox ID="cbAssociated" runat="server" Text="Associated sites" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:CheckBox ID="cbDetails" runat="server" Text="Details" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:CheckBox ID="cbAttachments" runat="server" Text="Attachments" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:CheckBox ID="cbBonds" runat="server" Text="Bonds" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:CheckBox ID="cbValuations" runat="server" Text="Valuations" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:CheckBox ID="cbPlanCopies" runat="server" Text="Plan copies" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:CheckBox ID="cbParentChild" runat="server" Text="Parent and child links" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:CheckBox ID="cbWorkOrder" runat="server" Text="Work orders" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:CheckBox ID="cbBuilding" runat="server" Text="Building permit links" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:CheckBox ID="cbPlanning" runat="server" Text="Planning links" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:CheckBox ID="cbLicense" runat="server" Text="Licence links" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:CheckBox ID="cbTradeLicense" runat="server" Text="Trade licence links" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:CheckBox ID="cbProject" runat="server" Text="Project links" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:CheckBox ID="cbCase" runat="server" Text="Case links" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
    </wx:GroupBox>
    <p><wx:CheckBox ID="cbCreateAsGroup" runat="server" Text="Create as the group" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:EditBox ID="ebApGroupName" runat="server" /></p>
    <p><wx:CheckBox ID="cbCreateLink" runat="server" Text="Link to the application, as" SelectMethod="OnSelectCheckBox" DeselectMethod="OnDeSelectCheckBox" />
      <wx:EditBox ID="ebCapacity" runat="server" Enabled="false" /></p>
    <p><wx:Button ID="btnCreate" runat="server" Text="Create" Method="OnCreateApplicationGroup" />
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="OnClose" /></p>
  </form>
</body>
</html>
