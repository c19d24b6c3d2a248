<%@ Control Language="C#" %>
<h2>Periodic inspections of Use applications</h2>
<table>
  <tr><td>Application Type</td><td><wx:EditBox ID="APTypeEditBox" runat="server" /></td></tr>
  <tr><td>Inspection Type</td><td><wx:EditBox ID="ebInspType" runat="server" PopupMethod="OnInspectionTypePopup" /></td></tr>
  <tr><td>Number of days</td><td><wx:EditBox ID="ebNumOfDays" runat="server" DataType="Integer" Required="true" /></td></tr>
  <tr><td>Records per commit</td><td><wx:EditBox ID="ebNumOfRec" runat="server" DataType="Integer" Required="true" /></td></tr>
</table>
