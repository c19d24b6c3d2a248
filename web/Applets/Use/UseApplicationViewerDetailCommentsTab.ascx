<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseApplicationViewerDetailCommentsTab" %>
<wx:HTMLComments ID="hcComments" runat="server" Bind="ApplicationDetail.Comments" />
