<%@ Page Language="C#" Inherits="zalnerix.admin" %>
<html><head><meta charset="utf-8"><title>ask admin</title></head><body>
<form runat="server" action="admin.aspx">
pages <asp:Label id="lblPageCount" runat="server" />
records <asp:Label id="lblRecordCount" runat="server" />
page <asp:Label id="lblCurrentPage" runat="server" />
<%= mblist %>
<%= pagelist %>
<input type="hidden" name="rnd" value="<%= Server.HtmlEncode(urlid) %>">
title <input name="title" value="<%= Server.HtmlEncode(urlsrc) %>">
content <textarea name="content"><%= Server.HtmlEncode(lestr) %></textarea>
date <%= Server.HtmlEncode(datetr) %> price <%= Server.HtmlEncode(PriceStr) %>
hot <input name="hot" value="<%= Server.HtmlEncode(datesettr) %>">
<input type="hidden" name="page" value="<%= Server.HtmlEncode(Request["PageIndex"]) %>">
<input type="hidden" name="keyword" value="<%= Server.HtmlEncode(urlid) %>">
<asp:Button id="SubmitButton" Text="Submit" OnCommand="HandleCommand" runat="server" />
</form>
</body></html>
