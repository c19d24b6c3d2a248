<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseApplicationBlank" %>
