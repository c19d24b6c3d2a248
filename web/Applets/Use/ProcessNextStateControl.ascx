<%@ Control Language="C#" Inherits="Welririx.CDR.Use.ProcessNextStateControl" %>
<h2><wx:Label ID="Label1" runat="server" Text="Process next state of Use applications" /></h2>
<table>
  <tr><td>Application Type</td><td><wx:EditBox ID="ebApplType" runat="server" /></td></tr>
  <tr><td>Work Type</td><td><wx:EditBox ID="ebWorkType" runat="server" /></td></tr>
  <tr><td>Priority</td><td><wx:EditBox ID="ebPriority" runat="server" /></td></tr>
  <tr><td><wx:Label ID="lbRecordTitle" runat="server" Text="Records per commit" /></td>
      <td><wx:EditBox ID="ebNumOfRec" runat="server" DataType="Integer" Required="true" /></td></tr>
</table>
