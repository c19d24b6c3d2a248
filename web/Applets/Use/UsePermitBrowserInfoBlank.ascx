<%@ Control Language="C#" %>
<p>You may not view this application.</p>
