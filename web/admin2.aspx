<%@ Page Language="C#" Inherits="zalnerix.admin2" %>
<html><head><meta charset="utf-8"><title>spider admin</title></head><body>
<form runat="server">
<p><%= ErrorMessage %></p>
<%= ListResult %>
<asp:Label id="StatusLabel" runat="server" />
<asp:DropDownList id="DropDownAction" runat="server" />
<asp:DropDownList id="DropDownFile" runat="server" />
spider <asp:TextBox id="mainspider" runat="server" />
<asp:TextBox id="spiderid" runat="server" />
<asp:TextBox id="tableid" runat="server" />
<asp:TextBox id="tableorder" runat="server" />
<asp:TextBox id="ltot" runat="server" />
<asp:TextBox id="file" runat="server" />
<asp:TextBox id="InputPanel" runat="server" />
<asp:TextBox id="CountBox" runat="server" />
<asp:Button id="ButtonLoad" Text="next spider" OnCommand="LoadPageData" runat="server" />
<asp:Button id="bt7" Text="log due spiders" CommandArgument="admin import" OnCommand="ImportRecords" runat="server" />
<asp:Button id="ButtonEdit" Text="node" OnCommand="bt_tb_10" runat="server" />
<asp:Button id="bt9" Text="batch template" OnCommand="bt_tb_11" runat="server" />
<asp:Button id="ButtonAdd" Text="change template" OnCommand="bt_tb_2" runat="server" />
<asp:Button id="ButtonConfirm" Text="confirm" OnCommand="bt_tb_3" runat="server" />
<asp:Button id="ButtonCancel" Text="cancel" runat="server" />
<asp:Button id="ButtonShowTable" Text="show table" runat="server" />
<asp:Button id="RefreshButton" Text="refresh" runat="server" />
<asp:Button id="ClearButton" Text="clear" runat="server" />
<%= ReportText %>
<p><%= BuildSummary() %></p>
</form>
</body></html>
