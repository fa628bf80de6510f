<%@ Page Language="C#" AutoEventWireup="true" CodeFile="ShowForum.aspx.cs" Inherits="Forum_ShowForum" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>版块</title>
</head>
<body>
<form id="form1" runat="server">
    <div id="header">
        <h1><a href="Default.aspx"><asp:Literal ID="Literal1" runat="server" /></a></h1>
        <div id="ad_headerbanner" runat="server"></div>
    </div>
    <div id="PageTopBody" runat="server"></div>
    <div id="ad_text" runat="server"></div>
    <p id="nav"><a href="Default.aspx">首页</a> » <asp:Literal ID="ForumName" runat="server" /></p>
    <div id="forumheader">
        <h2><asp:Literal ID="Forumtxt" runat="server" /></h2>
        <p>主题: <asp:Literal ID="TotalThreads" runat="server" />, 帖数: <asp:Literal ID="TotalPosts" runat="server" /></p>
        <p><asp:Literal ID="ForumDescription" runat="server" /></p>
        <p><asp:Literal ID="Moderated" runat="server" /></p>
        <div id="modarea" runat="server"><h3>版规</h3><asp:Literal ID="rule" runat="server" /></div>
    </div>
    <asp:Literal ID="FourmList" runat="server" />
    <asp:PlaceHolder runat="server" Visible="false">
        <asp:Label ID="FirstPage" runat="server" /><asp:Label ID="RePage" runat="server" /><asp:Label ID="NextPage" runat="server" /><asp:Label ID="EndPage" runat="server" />
        <asp:Label ID="CurrentPage" runat="server" /><asp:Label ID="PageCount" runat="server" /><asp:Label ID="PageSize" runat="server" /><asp:Label ID="Count" runat="server" />
    </asp:PlaceHolder>
    <div class="pages"><asp:Label ID="Label1" runat="server" /></div>
    <table class="threadlist">
        <asp:Repeater ID="ShowList" runat="server">
            <ItemTemplate>
        <tr class="sticky"><td><%# GetThreadImg(Eval("ThreadID")) %></td><td><%# GetThreadEmoticon(Eval("ThreadID")) %></td>
            <th><a href="ShowForum.aspx?fid=<%# Eval("ForumID") %>&amp;type=<%# Server.UrlEncode(Eval("Category").ToString()) %>"><%# getcategory(Eval("Category").ToString()) %></a> <a href="Thread.aspx?ThreadID=<%# Eval("ThreadID") %>&amp;FID=<%# Eval("ForumID") %>"><%# Server.HtmlEncode(Eval("Topic").ToString()) %></a> <%# GetJingImg(Eval("ThreadID")) %></th>
            <td><%# Eval("PostAuthor") %> <%# GetDayDiff(Eval("PostTime").ToString()) %></td><td><%# Eval("TotalReplies") %> / <%# Eval("TotalViews") %></td></tr>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Repeater ID="PostList" runat="server">
            <ItemTemplate>
        <tr><td><%# GetThreadImg(Eval("ThreadID")) %></td><td><%# GetThreadEmoticon(Eval("ThreadID")) %></td>
            <th><a href="ShowForum.aspx?fid=<%# Eval("ForumID") %>&amp;type=<%# Server.UrlEncode(Eval("Category").ToString()) %>"><%# getcategory(Eval("Category").ToString()) %></a> <a href="Thread.aspx?ThreadID=<%# Eval("ThreadID") %>&amp;FID=<%# Eval("ForumID") %>"><%# Server.HtmlEncode(Eval("Topic").ToString()) %></a> <%# GetJingImg(Eval("ThreadID")) %></th>
            <td><%# Eval("PostAuthor") %> <%# GetDayDiff(Eval("PostTime").ToString()) %></td><td><%# Eval("TotalReplies") %> / <%# Eval("TotalViews") %></td></tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <div class="pages"><asp:Label ID="Label2" runat="server" /></div>
    <div id="ad_footerbanner" runat="server"></div>
    <p id="footer"><asp:Literal ID="TimeSpan" runat="server" /></p>
</form>
</body>
</html>
