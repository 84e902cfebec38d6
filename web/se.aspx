<%@ Page Language="C#" Inherits="landelia.SearchPage" %>
<html><head><meta charset="utf-8"><title>search</title></head><body>
<form method="get" action="se.aspx">
<input name="keyword" value="<%= Server.HtmlEncode(keyword) %>"><input type="hidden" name="a" value="1">
<input type="submit" value="search">
</form>
<p><%= Message %></p>
<asp:Label id="MessageLabel" runat="server" />
<% for (int i = 0; i < 10; i++) if (Results[i, 0] != null) { %>
<div class="result"><a href="<%= Server.HtmlEncode(Results[i, 2]) %>"><%= Server.HtmlEncode(Results[i, 1]) %></a>
<p><%= Server.HtmlEncode(Results[i, 0]) %></p>
<%= Server.HtmlEncode(Results[i, 3]) %>
<a href="show.aspx?url=<%= Server.UrlEncode(Results[i, 5]) %>&amp;url1=<%= Server.UrlEncode(Results[i, 2]) %>&amp;tb=<%= Server.UrlEncode(Results[i, 4]) %>&amp;keyword=<%= Server.UrlEncode(keyword) %>">snapshot</a></div>
<% } %>
<p><asp:Label id="NextPageLabel" runat="server" /></p>
<p><asp:Label id="SessionLinksLabel" runat="server" /></p>
<table><tr><asp:Label id="RelatedLabel" runat="server" /></table>
<a href="add.aspx">add a site</a>
</body></html>
