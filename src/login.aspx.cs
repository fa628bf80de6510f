/*
 * Runs the forum login page. Each load, postbacks included, first calls CheckIsLogin, then fills
 * the title, meta tags and banners. It also inserts or refreshes this session's online record,
 * which carries a login-page suffix on its forum name. Submitting the form authenticates the
 * entered name and password; a failure shows an error pointing back to this page, and a success
 * sets the login state and redirects home.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvreTix.BLL;
using EvreTix.Common;
using EvreTix.Components;
using EvreTix.Model;

public partial class Forum_login : System.Web.UI.Page
{
    /// <summary>
    /// A separate B_User instance, used only to set the login state after authentication; ull
    /// handles the other checks.
    /// </summary>
    B_User buser = new B_User();
    protected B_BBS_Groups gll = new B_BBS_Groups();
    protected B_BBS_Forums fll = new B_BBS_Forums();
    protected B_User ull = new B_User();
    protected B_BBS_Threads tll = new B_BBS_Threads();
    protected B_BBS_UserOnline oll = new B_BBS_UserOnline();
    protected B_IPScaner ips = new B_IPScaner();
    protected DateTime BaseOnlineTime = DateTime.Now;
    protected int BaseOnline;
    protected int Allonline;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Called first on every load, before any header or online-record work.
        this.ull.CheckIsLogin();
        Literal1.Text = SiteConfig.BbsBasicSettingsConfig.ForumName;
        HtmlMeta h1 = new HtmlMeta();
        HtmlMeta h2 = new HtmlMeta();
        HtmlMeta h3 = new HtmlMeta();
        h1.Name = "keywords";
        h1.Content = SiteConfig.BbsBasicSettingsConfig.MetaKeywords;
        h2.Name = "description";
        h2.Content = SiteConfig.BbsBasicSettingsConfig.MetaDescription;
        h3.Name = "GENERATOR";
        h3.Content = "ZoomLa!Forum 2009 MSSQL(Build: 1.0.0.091227)";
        this.Page.Header.Controls.Add(h1);
        this.Page.Header.Controls.Add(h2);
        this.Page.Header.Controls.Add(h3);
        this.Page.RegisterClientScriptBlock("script", "<script language=\"JavaScript\" type=\"text/javascript\">InitThemes('default');</script>");
        GetLocalTimespan();
        Literal ltHeaderBanner = new Literal();
        ltHeaderBanner.Text = SiteConfig.BbsAdvancedSet.TopRightBanner;
        ad_headerbanner.Controls.Add(ltHeaderBanner);
        ad_footerbanner.InnerHtml = SiteConfig.BbsAdvancedSet.BottomPage;
        PageTopBody.InnerHtml = SiteConfig.BbsAdvancedSet.PageTopBody;
        if (!oll.FindSessionID(Session.SessionID))
        {
            M_BBS_UserOnline om = new M_BBS_UserOnline();
            om.ComeTime = DateTime.Now;
            om.ForumID = 0;
            // The stored forum name carries the suffix "-登陆论坛" (login forum), unlike the home
            // page's record.
            om.ForumName = SiteConfig.BbsBasicSettingsConfig.ForumName + "-登陆论坛";
            om.IPAddress = ips.GetWebIp();
            om.LastTime = DateTime.Now;
            om.SessionID = Session.SessionID;
            om.ThreadID = 0;
            om.Topic = "";
            om.UserName = ull.CheckLogin() ? ull.GetLogin().UserName : "";
            oll.GetInsert(om);
        }
        else
        {
            M_BBS_UserOnline om = oll.FindbySessionID(Session.SessionID);
            om.ComeTime = DateTime.Now;
            om.ForumID = 0;
            om.ForumName = SiteConfig.BbsBasicSettingsConfig.ForumName + "-登陆论坛";
            om.IPAddress = ips.GetWebIp();
            om.LastTime = DateTime.Now;
            om.SessionID = Session.SessionID;
            om.ThreadID = 0;
            om.Topic = "";
            om.UserName = ull.CheckLogin() ? ull.GetLogin().UserName : "";
            oll.GetUpdate(om);
        }
    }
    /// <summary>
    /// 显示本地时区及当前时间
    /// </summary>
    private void GetLocalTimespan()
    {
        int _hours; string _timespan;
        // Only the hour part of the UTC offset is shown: +5:30 appears as "GMT+5", -5 as "GMT-5".
        TimeSpan span = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
        _hours = span.Hours;
        _timespan = "";
        if (_hours > 0)
            _timespan = "+";
        _timespan = "GMT" + _timespan + _hours;
        TimeSpan.Text = _timespan + ", " + System.DateTime.Now + ",";
    }

    protected void loginsubmit_Click(object sender, EventArgs e)
    {
        string username = username1.Text;
        string password = password1.Text;
        M_UserInfo mu = new M_UserInfo();

        // The returned model's IsNull flag, not a null reference, marks a failed login.
        mu = ull.AuthenticateUser(username, password);

        if (mu.IsNull)
        {
            // On failure the error message is written with this login page as the path to return
            // to.
            function.WriteErrMsg("<li>用户名或密码错误！</li>", "/Forum/login.aspx");
        }
        else
        {
            // The login state is stored with the "Day" argument before the redirect to the home
            // page.
            buser.SetLoginState(mu, "Day");
            Response.Redirect("Default.aspx");
        }
    }
}
