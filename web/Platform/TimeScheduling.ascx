<%@ Control Language="C#" %>
<%-- Stand-in for the platform's time scheduling form: how many days apart a schedule recurs. --%>
<p>Every <wx:EditBox ID="ebRecurrenceDays" runat="server" Bind="TimeSchedule.RecurrenceDays" DataType="Integer" Required="true" /> days</p>
