<%@ Page Language="C#" Inherits="landelia.AddSitePage" %>
<html><head><meta charset="utf-8"><title>add a site</title></head><body>
<form runat="server">
<p><asp:Label id="StatementLabel" runat="server" /></p>
<asp:Button id="ReturnButton" Text="同意" OnCommand="ShowAddForm" runat="server" />
<asp:TextBox id="url" runat="server" />
<asp:DropDownList id="TypeList" runat="server">
<asp:ListItem Value="综合">综合</asp:ListItem>
<asp:ListItem Value="新闻">新闻</asp:ListItem>
<asp:ListItem Value="个人">个人</asp:ListItem>
</asp:DropDownList>
<asp:Button id="AddButton" Text="提交" OnCommand="add_action" runat="server" />
<p><asp:Label id="StatusLabel" runat="server" /></p>
</form>
</body></html>
