/*
 * Renders the reply-posting page for a forum thread and saves the submitted reply. Page_Load runs
 * on every request, including the postback from the submit button. It sends users who are not
 * logged in to login.aspx, adds the forum's meta tags and breadcrumb link, and inserts or updates
 * this session's online-user record. On that postback, postsubmit_Click runs after Page_Load. It
 * refuses locked threads, stores TxtBody's text as a new post, and increments the thread's reply
 * and view counters.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Components;
using EvreTix.Common;

public class Forum_Topic : System.Web.UI.Page
{
    protected int BaseOnline;
    protected int Allonline;

    protected HtmlHead Head1;
    protected HtmlGenericControl PageTopBody;
    protected HtmlGenericControl ad_headerbanner;
    protected Literal ForumName;
    protected Literal ForumLink;
    protected HiddenField HiddenField1;
    protected HiddenField HiddenField2;
    protected HiddenField HiddenField3;
    protected TextBox TxtBody;
    protected Button postsubmit;
    protected HtmlGenericControl ad_footerbanner;
    protected Literal TimeSpan;
    protected HtmlForm form1;
    
    protected B_BBS_Forums fll = new B_BBS_Forums();
    protected B_BBS_Groups gll = new B_BBS_Groups();
    protected B_User ull = new B_User();
    protected B_BBS_Posts pll = new B_BBS_Posts();
    /// <summary>
    /// Filled field by field and inserted by postsubmit_Click; the page object is created per
    /// request, so each request starts with a fresh instance.
    /// </summary>
    protected M_BBS_Posts mbp = new M_BBS_Posts();
    protected B_BBS_Threads tll = new B_BBS_Threads();
    protected M_BBS_Threads mbth = new M_BBS_Threads();
    protected B_BBS_UserOnline oll = new B_BBS_UserOnline();
    protected M_UserInfo usfo = new M_UserInfo();
    protected B_IPScaner ips = new B_IPScaner();


    protected DateTime BaseOnlineTime = DateTime.Now;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The one-argument Redirect ends the response, so nothing below runs for anonymous users.
        if (!ull.CheckLogin())
        {
            Response.Redirect("login.aspx");
        }

        ForumName.Text = SiteConfig.BbsBasicSettingsConfig.ForumName;


        HtmlMeta hk = new HtmlMeta();
        HtmlMeta hd = new HtmlMeta();
        HtmlMeta hg = new HtmlMeta();

        hk.Name = "keywords";
        hk.Content = SiteConfig.BbsBasicSettingsConfig.MetaKeywords;
        hd.Name = "description";
        hd.Content = SiteConfig.BbsBasicSettingsConfig.MetaDescription;
        hg.Name = "GENERATOR";
        hg.Content = "ZoomLa!Forum 2009 MSSQL(Build: 1.0.0.091227)";

        Page.Header.Controls.Add(hk);
        Page.Header.Controls.Add(hd);
        Page.Header.Controls.Add(hg);
        Page.RegisterClientScriptBlock("script", "<script language=\"JavaScript\" type=\"text/javascript\">InitThemes('default');</script>");


        // The forum id comes from the fid query string; the returned forum supplies the name and
        // id used in the breadcrumb and the online record.
        int forumid = DataConverter.CLng(Request.QueryString["fid"]);

        M_BBS_Forums ml = fll.GetSelect(forumid);

        ForumLink.Text = "<a href=\"ShowForum.aspx?fid=" + forumid + "\">" + ml.ForumName + "</a> » 发表回复";


        // Keeps one online record per session: the first request inserts it, and later requests,
        // postbacks included, refresh that record's times, forum and user name. ThreadID stays 0
        // and Topic empty on this page.
        if (!oll.FindSessionID(Session.SessionID))
        {
            M_BBS_UserOnline mul = new M_BBS_UserOnline();


            mul.ComeTime = System.DateTime.Now;
            mul.ForumID = ml.ForumID;
            mul.ForumName = SiteConfig.BbsBasicSettingsConfig.ForumName + "-" + ml.ForumName + "发表回复";
            mul.IPAddress = ips.GetWebIp();
            mul.LastTime = System.DateTime.Now;
            mul.SessionID = Session.SessionID;
            mul.ThreadID = 0;
            mul.Topic = "";
            mul.UserName = ull.CheckLogin() ? ull.GetLogin().UserName : "";
            oll.GetInsert(mul);
        }
        else
        {
            M_BBS_UserOnline mul1 = oll.FindbySessionID(Session.SessionID);

            mul1.ComeTime = System.DateTime.Now;
            mul1.ForumID = ml.ForumID;
            mul1.ForumName = SiteConfig.BbsBasicSettingsConfig.ForumName + "-" + ml.ForumName + "发表回复";
            mul1.IPAddress = ips.GetWebIp();
            mul1.LastTime = System.DateTime.Now;
            mul1.SessionID = Session.SessionID;
            mul1.ThreadID = 0;
            mul1.Topic = "";
            mul1.UserName = ull.CheckLogin() ? ull.GetLogin().UserName : "";
            oll.GetUpdate(mul1);
        }
    }
    protected void postsubmit_Click(object sender, EventArgs e)
    {
        // The thread id comes only from the ThreadID query string, so the page URL must carry it
        // for the reply to reach the right thread.
        int ThreadID = DataConverter.CLng(Request.QueryString["ThreadID"]);
        int ForumId = DataConverter.CLng(Request.QueryString["FID"]);
        mbth = tll.GetSelect(ThreadID);

		// A thread whose IsLocked equals 1 gets an alert and a redirect back to the thread, and no
		// post is written.
		if (mbth.IsLocked == 1)
        {
            function.JsAlert("对不起，本帖被锁定，不能发表回复!", "Thread.aspx?ThreadID=" + ThreadID);
            return;
        }


        ull.CheckIsLogin();

        M_BBS_Posts ml = new M_BBS_Posts();
        B_BBS_Posts bl = new B_BBS_Posts();
        // The new reply's ParentID is the PostID of the post that GetSelectZposts returns for this
        // thread.
        ml = bl.GetSelectZposts(ThreadID);

        mbp.ThreadID = ThreadID;
        mbp.Body = TxtBody.Text;
        mbp.PostDate = DateTime.Now;
        mbp.ParentID = ml.PostID;
        usfo = ull.GetLogin();
        mbp.PostAuthor = usfo.UserName;

        // The return value is treated as a row count: only a value above zero updates the thread,
        // so a return of 1 increments replies and views once each before redirecting to the thread
        // with its forum id.
        int count = pll.GetInsert(mbp);

        if (count > 0)
        {
            tll.AddThreadTotalReplies(ThreadID);
            tll.AddThreadTotalViews(ThreadID);
            function.JsAlert("回贴成功！", "Thread.aspx?ThreadID=" + ThreadID + "&FID=" + ForumId);
            return;
        }
        else
        {
            function.JsAlert("回贴失败！", "Thread.aspx?ThreadID=" + ThreadID + "&FID=" + ForumId);
        }
    }
}
