<%@ Control Language="C#" %>
<p>Search for an application by its number or name.</p>
