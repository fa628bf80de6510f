<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Default.aspx.cs" Inherits="Forum_Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>论坛首页</title>
</head>
<body>
<form id="form1" runat="server">
    <div id="header">
        <h1><a href="Default.aspx"><asp:Literal ID="Literal1" runat="server" /></a></h1>
        <div id="ad_headerbanner" runat="server"></div>
        <p><asp:Label ID="Label1" runat="server" /> <asp:Button ID="Button1" runat="server" Text="退出" OnClick="Button1_Click" /></p>
    </div>
    <div id="PageTopBody" runat="server"></div>
    <div id="ad_text" runat="server"></div>
    <p>会员总数: <asp:Label ID="UserTotal" runat="server" />, 今日主题: <asp:Label ID="lblNum" runat="server" />, 昨日主题: <asp:Label ID="lblBeforeNum" runat="server" /></p>
    <asp:Literal ID="FourmList" runat="server" />
    <div class="mainbox">
        <h3>最新主题</h3>
        <ul>
        <asp:Repeater ID="Repeater1" runat="server">
            <ItemTemplate><li><a href="Thread.aspx?ThreadID=<%# Eval("ThreadID") %>&amp;FID=<%# Eval("ForumID") %>"><%# Server.HtmlEncode(Eval("Topic").ToString()) %></a> <cite><%# Eval("PostAuthor") %></cite></li></ItemTemplate>
        </asp:Repeater>
        </ul>
    </div>
    <div class="mainbox">
        <h3>在线用户</h3>
        <p>当前在线 <%= Allonline %> 人, 最高记录 <%= BaseOnline %> 人, 发生于 <%= BaseOnlineTime %></p>
    </div>
    <div class="mainbox">
        <h3>友情链接</h3>
        <asp:Repeater ID="UrlList" runat="server">
            <ItemTemplate><a href="<%# Eval("LinkUrl") %>"><%# Eval("LinkName") %></a> </ItemTemplate>
        </asp:Repeater>
    </div>
    <div id="ad_footerbanner" runat="server"></div>
    <p id="footer"><asp:Literal ID="TimeSpan" runat="server" /></p>
</form>
</body>
</html>
