<%@ Page Language="C#" AutoEventWireup="true" Src="Topic.aspx.cs" Inherits="Forum_Topic" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>发表回复</title>
</head>
<body>
<form id="form1" runat="server">
    <div id="header">
        <h1><a href="Default.aspx"><asp:Literal ID="ForumName" runat="server" /></a></h1>
        <div id="ad_headerbanner" runat="server"></div>
    </div>
    <div id="PageTopBody" runat="server"></div>
    <p id="nav"><a href="Default.aspx">首页</a> » <asp:Literal ID="ForumLink" runat="server" /></p>
    <asp:HiddenField ID="HiddenField1" runat="server" />
    <asp:HiddenField ID="HiddenField2" runat="server" />
    <asp:HiddenField ID="HiddenField3" runat="server" />
    <div class="mainbox">
        <h3>发表回复</h3>
        <asp:TextBox ID="TxtBody" runat="server" TextMode="MultiLine" Rows="10" Columns="60" />
        <p><asp:Button ID="postsubmit" runat="server" Text="发表回复" OnClick="postsubmit_Click" /></p>
    </div>
    <div id="ad_footerbanner" runat="server"></div>
    <p id="footer"><asp:Literal ID="TimeSpan" runat="server" /></p>
</form>
</body>
</html>
