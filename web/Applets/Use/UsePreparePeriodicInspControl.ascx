<%@ Control Language="C#" %>
<h2>Prepare periodic inspections of Use applications</h2>
<table>
  <tr><td>Application Type</td><td><wx:EditBox ID="APTypeEditBox" runat="server" /></td></tr>
  <tr><td>Inspection Type</td><td><wx:EditBox ID="ebInspType" runat="server" PopupMethod="OnInspectionTypePopup" /></td></tr>
  <tr><td>Records per commit</td><td><wx:EditBox ID="ebNumOfRec" runat="server" DataType="Integer" Required="true" /></td></tr>
</table>
