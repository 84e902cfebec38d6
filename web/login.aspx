<%@ Page Language="C#" Inherits="landelia.LoginPage" %>
<html><head><meta charset="utf-8"><title>login</title></head><body>
<form runat="server">
user <asp:TextBox id="user" runat="server" />
password <asp:TextBox id="pass" TextMode="Password" runat="server" />
<asp:Button id="LoginButton" Text="login" OnCommand="ckuser" runat="server" />
</form>
</body></html>
