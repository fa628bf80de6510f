<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Thread.aspx.cs" Inherits="Forum_Thread" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>帖子</title>
</head>
<body>
<form id="form1" runat="server">
    <div id="header"><h1><a href="Default.aspx"><asp:Literal ID="ForumName" runat="server" /></a></h1></div>
    <p id="nav"><a href="Default.aspx">首页</a> » <asp:Literal ID="ForumLink" runat="server" /></p>
    <p><a href="Topic.aspx?fid=<%= GetFid() %>&amp;ThreadID=<%= GetTid() %>">发表回复</a> <asp:LinkButton ID="LbtnLookLz" runat="server" Text="只看该作者" OnClick="LbtnLookLz_Click" /></p>
    <div class="pages"><asp:Label ID="lblPage1" runat="server" /></div>
    <div class="post">
        <div class="author">
            <img src="<%= topuserface %>" alt="" />
            <p><asp:Label ID="lblUserName" runat="server" /></p>
            <p>帖子: <asp:Label ID="lblTotalPosts" runat="server" /> 金钱: <asp:Label ID="lblUserMoney" runat="server" /> 声望: <asp:Label ID="lblReputation" runat="server" /></p>
            <p>注册: <asp:Label ID="lblUserRegisterTime" runat="server" /></p>
        </div>
        <h2><asp:Label ID="lblTitle" runat="server" /></h2>
        <p class="description"><asp:Label ID="lblCont" runat="server" /></p>
        <p>楼主: <asp:Label ID="lblPostAuthor" runat="server" /></p>
        <div class="body"><asp:Label ID="lblBody" runat="server" /></div>
    </div>
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate>
    <div class="post">
        <div class="author">
            <img src="<%# GetUserFace(Eval("PostAuthor").ToString()) %>" alt="" />
            <p><%# GetUserName(Eval("PostAuthor").ToString()) %></p>
            <p>帖子: <%# GetTotalPosts(Eval("PostAuthor").ToString()) %> 金钱: <%# GetUserMoney(Eval("PostAuthor").ToString()) %> 声望: <%# GetReputation(Eval("PostAuthor").ToString()) %></p>
            <p>注册: <%# GetRegisterTime(Eval("PostAuthor").ToString()) %></p>
        </div>
        <p>发表于 <%# GetDayDiff(Eval("PostDate").ToString()) %></p>
        <div class="body"><%# Server.HtmlEncode(Eval("Body").ToString()) %></div>
    </div>
        </ItemTemplate>
    </asp:Repeater>
    <div class="pages"><asp:Label ID="lblPage2" runat="server" /></div>
    <div class="mainbox">
        <h3>快速回复</h3>
        <img src="<%= selfface %>" alt="" />
        <asp:TextBox ID="txtNew" runat="server" TextMode="MultiLine" Rows="6" Columns="60" />
        <p><asp:Button ID="Button1" runat="server" Text="发表回复" OnClick="Button1_Click" /></p>
    </div>
</form>
</body>
</html>
