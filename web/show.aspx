<%@ Page Language="C#" Inherits="landelia.SnapshotPage" %>
<html><head><meta charset="utf-8"><title>snapshot</title></head><body>
<h1><%= Title %></h1>
<p><%= Server.HtmlEncode(CreatedAt) %> <a href="<%= Server.HtmlEncode(SourceUrl) %>"><%= Server.HtmlEncode(SourceUrl) %></a></p>
<div><%= Content %></div>
</body></html>
