<%@ Control Language="C#" %>
<p></p>
