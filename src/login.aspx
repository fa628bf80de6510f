<%@ Page Language="C#" AutoEventWireup="true" CodeFile="login.aspx.cs" Inherits="Forum_login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>登录论坛</title>
</head>
<body>
<form id="form1" runat="server">
    <div id="header">
        <h1><a href="Default.aspx"><asp:Literal ID="Literal1" runat="server" /></a></h1>
        <div id="ad_headerbanner" runat="server"></div>
    </div>
    <div id="PageTopBody" runat="server"></div>
    <div class="mainbox">
        <h3>登录</h3>
        <p>用户名: <asp:TextBox ID="username1" runat="server" /></p>
        <p>密码: <asp:TextBox ID="password1" runat="server" TextMode="Password" /></p>
        <p><asp:Button ID="loginsubmit" runat="server" Text="登录" OnClick="loginsubmit_Click" /></p>
    </div>
    <div id="ad_footerbanner" runat="server"></div>
    <p id="footer"><asp:Literal ID="TimeSpan" runat="server" /></p>
</form>
</body>
</html>
