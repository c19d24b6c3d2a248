<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseApplViewerTabAttachments" %>
<wx:AttachmentsCtl ID="AttachmentsCtl1" runat="server">No attachments are kept.</wx:AttachmentsCtl>
