/*
 * Renders one forum thread page and records the visitor's online presence. On the first GET it
 * increments the thread's view count and loads the forum, thread and starting post into labels. It
 * then fills `dt` through `Bind`, shows ten rows per page with a `PagedDataSource`, and builds two
 * identical pager strings from the 1-based `page` query value. Every request, postbacks included,
 * then inserts or refreshes the online record keyed by session ID. `Button1_Click` adds a reply
 * under the starting post, `LbtnLookLz_Click` toggles between all posts and the starter's posts
 * only, and the protected helpers look up per-author figures by user name.
 */
using System;
using System.Data;
using EvreTix.Common;
using EvreTix.Components;
using System.Web.UI;
using EvreTix.Model;
using EvreTix.BLL;

public partial class Forum_Thread : System.Web.UI.Page
{
    protected B_User ull = new B_User();
    protected B_BBS_Users user = new B_BBS_Users();
    protected B_BBS_UserOnline oll = new B_BBS_UserOnline();
    protected B_IPScaner ips = new B_IPScaner();
    /// <summary>
    /// `bpost`/`postB` and `bbl`/`tll` are separate instances of the same business types, and each
    /// is created fresh for every request.
    /// </summary>
    protected B_BBS_Posts bpost = new B_BBS_Posts();
    protected B_BBS_Posts postB = new B_BBS_Posts();
    protected B_BBS_Threads bbl = new B_BBS_Threads();
    protected B_BBS_Threads tll = new B_BBS_Threads();
    protected B_BBS_Forums fll = new B_BBS_Forums();
    protected M_BBS_Forums mbf = new M_BBS_Forums();

    protected M_BBS_Threads mll = new M_BBS_Threads();
    protected M_BBS_Posts postM = new M_BBS_Posts();
    protected M_BBS_UserOnline oinfo = new M_BBS_UserOnline();
    protected M_BBS_Posts post = new M_BBS_Posts();

    protected M_UserInfo userinfo = new M_UserInfo();
    protected M_BBS_Users bbsuser = new M_BBS_Users();
    /// <summary>
    /// Filled by `Bind` with either all posts or the starter's posts. `Page_Load` pages over it, so
    /// `Bind` must run before the `PagedDataSource` is built. If the toggle label matches neither
    /// expected text, it stays an empty table and paging yields zero pages.
    /// </summary>
    protected DataTable dt = new DataTable();

    /// <summary>
    /// Zero-based page index: the 1-based `page` query value minus one, or 0 when the parameter is
    /// absent.
    /// </summary>
    protected int CurrentPageNum;

    protected DateTime BaseOnlineTime = System.DateTime.Now;

    /// <summary>
    /// Set from the query string in `Page_Load` and `LbtnLookLz_Click` only, so on other postbacks
    /// it keeps its default of 0 and `GetTid` returns 0.
    /// </summary>
    protected int tid;

    protected int fid;

    //对该论坛当前在线用户数
    protected int BaseOnline;

    //论坛总在线用户数
    protected int Allonline;



    /// <summary>
    /// Both image values are computed only on the first load; on a postback they keep their empty
    /// initial values.
    /// </summary>
    protected string topuserface = "";
    protected string selfface = "";


    protected void Page_Load(object sender, System.EventArgs e)
    {
        // All rendering runs only on the initial request; a postback skips straight to the
        // online-user bookkeeping at the end of the method.
        if (!(IsPostBack))
        {
            System.Web.UI.HtmlControls.HtmlMeta meta = new System.Web.UI.HtmlControls.HtmlMeta();
            System.Web.UI.HtmlControls.HtmlMeta meta1 = new System.Web.UI.HtmlControls.HtmlMeta();
            System.Web.UI.HtmlControls.HtmlMeta meta2 = new System.Web.UI.HtmlControls.HtmlMeta();
            meta.Name = "keywords";
            meta.Content = SiteConfig.BbsBasicSettingsConfig.MetaKeywords;
            meta1.Name = "description";
            meta1.Content = SiteConfig.BbsBasicSettingsConfig.MetaDescription;
            meta2.Name = "GENERATOR";
            meta2.Content = "EvreTix!Forum 2009 MSSQL(Build: 1.0.0.091227)";
            this.Page.Header.Controls.Add(meta);
            this.Page.Header.Controls.Add(meta1);
            this.Page.Header.Controls.Add(meta2);

            // The key "script" identifies the block, so registering again under the same key
            // within a request adds nothing more.
            this.Page.RegisterClientScriptBlock("script", "<script language=\"JavaScript\" type=\"text/javascript\">InitThemes('default');</script>");

            //论坛名称设置
            this.ForumName.Text = SiteConfig.BbsBasicSettingsConfig.ForumName;
            this.tid = DataConverter.CLng(Request.QueryString["ThreadID"]);
            this.fid = DataConverter.CLng(Request.QueryString["FID"]);
            //实例化Tthreads及Tforums类

            B_BBS_Threads bll = new B_BBS_Threads();
            M_BBS_Threads model = new M_BBS_Threads();
            // Runs on every non-postback load, so a refresh counts as another view.
            bbl.AddThreadTotalViews(tid);
            EvreTix.Model.M_BBS_Forums fmodel = fll.GetSelect(this.fid);

            model = bll.GetSelect(this.tid);
            //分面包条路径
            ForumLink.Text = "<a href=\"ShowForum.aspx?fid=" + this.fid + "\">" + fmodel.ForumName + "</a> » " + Server.HtmlEncode(model.Topic);
            // This post's `PostID` is also what `Button1_Click` uses as the parent of new replies;
            // its author and encoded body fill the lead labels.
            postM = this.postB.GetSelectZposts(tid);
            lblPostAuthor.Text = this.postM.PostAuthor;
            lblBody.Text = Server.HtmlEncode(this.postM.Body);
            //绑定帖子标题信息
            lblTitle.Text = Server.HtmlEncode(model.Topic);
            lblCont.Text = Server.HtmlEncode(model.Description);
            //绑定楼主用户信息
            lblUserName.Text = model.PostAuthor;
            string author = model.PostAuthor;

            //获取当前帖子楼主相关信息
            this.bbsuser = user.GetBBsUserByName(author);
            topuserface = this.GetUserFace(author);
            selfface = this.GetUserFace(ull.GetLogin().UserName);
            lblTotalPosts.Text = bbsuser.TotalPosts.ToString();
            lblUserMoney.Text = bbsuser.UserMoney.ToString();
            lblUserRegisterTime.Text = bbsuser.UserRegisterTime.ToLongDateString();
            lblReputation.Text = bbsuser.Reputation.ToString();
            GetForumName(fid);

            //绑定论坛帖子评论信息
            //获取评论帖子数
            if (LbtnLookLz.Text == "只看该作者")
            {
                Bind(true);
            }
            else if (LbtnLookLz.Text == "显示全部")
            {
                Bind(false);
            }


            // The query value is 1-based and the data source index is 0-based, e.g. page=3 becomes
            // index 2.
            if ((Request.QueryString["page"] != null))
            {
                CurrentPageNum = System.Convert.ToInt32(Request.QueryString["page"]) - 1;
            }

            System.Web.UI.WebControls.PagedDataSource dtsPostList = new System.Web.UI.WebControls.PagedDataSource();
            dtsPostList.DataSource = this.dt.DefaultView;
            dtsPostList.CurrentPageIndex = CurrentPageNum;
            dtsPostList.PageSize = 10;

            // Read before `AllowPaging` is set to true, so `Count` is the total number of rows in
            // `dt`, not the number on the current page. Moving this line below the next one would
            // change the page count.
            int PostCount = dtsPostList.Count;
            dtsPostList.AllowPaging = true;
            this.Repeater1.DataSource = dtsPostList;
            this.Repeater1.DataBind();
            int TotalPages = dtsPostList.PageCount;
            CurrentPageNum = dtsPostList.CurrentPageIndex;
            int pages = postB.GetReplyCounts(tid, postM.PostID);
            // Ceiling division by the page size: 23 rows gives 23/10 + 1 = 3 pages, 20 rows gives
            // 2, and 0 rows gives 0.
            if (PostCount % dtsPostList.PageSize == 0)
            {
                pages = PostCount / dtsPostList.PageSize;
            }
            else
            {
                pages = PostCount / dtsPostList.PageSize + 1;
            }
            // `i` is the 1-based page used only for building links. A value above the last page is
            // pulled down to `pages`, e.g. page=9 with 3 pages gives i = 3.
            int i = 1;
            if ((Request.QueryString["page"] != null))
            {
                i = System.Convert.ToInt32(Request.QueryString["page"]);
                if (i >= pages) { i = pages; }
            }
            // With fewer than ten pages, every page gets a link, e.g. 7 pages gives links 1..7.
            // Zero pages gives no links at all.
            if (pages < 10)
            {
                for (int k = 1; k <= pages; k++)
                {
                    lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + k + "&fid=" + this.fid + "'>" + k + "</a>";
                    lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + k + "&fid=" + this.fid + "'>" + k + "</a>";
                }
            }
            else if (i == 1)
            {
                for (int k = 1; k <= 10; k++)
                {
                    lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + k + "&fid=" + this.fid + "'>" + k + "</a>";
                    lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + k + "&fid=" + this.fid + "'>" + k + "</a>";
                }
                lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&fid=" + this.fid + "&page=" + pages + "'>...." + pages + "</a>";
                lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&fid=" + this.fid + "&page=" + pages + "'>....." + pages + "</a>";
            }
            else if (i == 2)
            {
                lblPage1.Text = lblPage1.Text + "<a  href='Thread.aspx?ThreadID=" + this.tid + "&page=" + (i - 1) + "&fid=" + this.fid + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + (i - 1) + "&fid=" + this.fid + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                for (int k = 1; k <= 10; k++)
                {
                    lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + k + "&fid=" + this.fid + "'>" + k + "</a>";
                    lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + k + "&fid=" + this.fid + "'>" + k + "</a>";
                }
                lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&fid=" + this.fid + "&page=" + pages + "'>...." + pages + "</a>";
                lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&fid=" + this.fid + "&page=" + pages + "'>...." + pages + "</a>";
            }
            else if (i == 3)
            {
                lblPage1.Text = lblPage1.Text + "<a  href='Thread.aspx?ThreadID=" + this.tid + "&page=" + (i - 1) + "&fid=" + this.fid + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + (i - 1) + "&fid=" + this.fid + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                for (int k = 1; k <= 10; k++)
                {
                    lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + k + "&fid=" + this.fid + "'>" + k + "</a>";
                    lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + k + "&fid=" + this.fid + "'>" + k + "</a>";
                }
                lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&fid=" + this.fid + "&page=" + pages + "'>...." + pages + "</a>";
                lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&fid=" + this.fid + "&page=" + pages + "'>...." + pages + "</a>";
            }
            else if (pages - 10 <= i && i != pages)
            {
                lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + 1 + "&fid=" + this.fid + "'>1....</a>";
                lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + 1 + "&fid=" + this.fid + "'>1....</a>";
                lblPage1.Text = lblPage1.Text + "<a  href='Thread.aspx?ThreadID=" + this.tid + "&page=" + (i - 1) + "&fid=" + this.fid + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                lblPage2.Text = lblPage2.Text + "<a  href='Thread.aspx?ThreadID=" + this.tid + "&page=" + (i - 1) + "&fid=" + this.fid + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                int z;
                if (pages - 8 >= i)
                {
                    for (z = i - 2; z <= i + 8; z++)
                    {
                        lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + z + "&fid=" + this.fid + "'>" + z + "</a>";
                        lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + z + "&fid=" + this.fid + "'>" + z + "</a>";
                    }
                }
                else
                {
                    for (z = Math.Max(pages - 10, 1); z <= pages; z++)
                    {
                        lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + z + "&fid=" + this.fid + "'>" + z + "</a>";
                        lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + z + "&fid=" + this.fid + "'>" + z + "</a>";
                    }
                }
                lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&fid=" + this.fid + "&page=" + pages + "'>...." + pages + "</a>";
                lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&fid=" + this.fid + "&page=" + pages + "'>....." + pages + "</a>";
            }
            else if (i == pages)
            {
                lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + 1 + "&fid=" + this.fid + "'>1....</a>";
                lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + 1 + "&fid=" + this.fid + "'>1....</a>";
                lblPage1.Text = lblPage1.Text + "<a  href='Thread.aspx?ThreadID=" + this.tid + "&page=" + (i - 1) + "&fid=" + this.fid + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                lblPage2.Text = lblPage2.Text + "<a  href='Thread.aspx?ThreadID=" + this.tid + "&page=" + (i - 1) + "&fid=" + this.fid + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                for (int k = Math.Max(i - 10, 1); k <= i; k++)
                {
                    lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + k + "&fid=" + this.fid + "'>" + k + "</a>";
                    lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + k + "&fid=" + this.fid + "'>" + k + "</a>";
                }
            }
            else
            {
                lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + 1 + "&fid=" + this.fid + "'>1....</a>";
                lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + 1 + "&fid=" + this.fid + "'>1....</a>";
                lblPage1.Text = lblPage1.Text + "<a  href='Thread.aspx?ThreadID=" + this.tid + "&page=" + (i - 1) + "&fid=" + this.fid + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                lblPage2.Text = lblPage2.Text + "<a  href='Thread.aspx?ThreadID=" + this.tid + "&page=" + (i - 1) + "&fid=" + this.fid + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&fid=" + this.fid + "&page=" + (i - 2) + "'>" + (i - 2) + "</a>";
                lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&fid=" + this.fid + "&page=" + (i - 1) + "'>" + (i - 1) + "</a>";
                lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&fid=" + this.fid + "&page=" + (i - 2) + "'>" + (i - 2) + "</a>";
                lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&fid=" + this.fid + "&page=" + (i - 1) + "'>" + (i - 1) + "</a>";
                for (int k = i; k <= i + 7; k++)
                {
                    lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + k + "&fid=" + this.fid + "'>" + k + "</a>";
                    lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&page=" + k + "&fid=" + this.fid + "'>" + k + "</a>";
                }
                lblPage1.Text = lblPage1.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&fid=" + this.fid + "&page=" + pages + "'>...." + pages + "</a>";
                lblPage2.Text = lblPage2.Text + "<a href='Thread.aspx?ThreadID=" + this.tid + "&fid=" + this.fid + "&page=" + pages + "'>...." + pages + "</a>";
            }
            // Only a page before the last gets a "next" link to i+1. With 0 pages, i = 1 is not
            // less than 0, so no link is added.
            if (i < pages)
            {
                lblPage1.Text = lblPage1.Text + "<a class='next' href='Thread.aspx?ThreadID=" + this.tid + "&page=" + (i + 1) + "&fid=" + this.fid + "'>下一页</a>";
                lblPage2.Text = lblPage2.Text + "<a class='next' href='Thread.aspx?ThreadID=" + this.tid + "&page=" + (i + 1) + "&fid=" + this.fid + "'>下一页</a>";
            }
        }
        // Runs on every request, postbacks included. Each session has one record, keyed by
        // `Session.SessionID`, which is inserted the first time and updated afterwards. Both
        // branches write the same values: forum and thread IDs of 0, an empty topic, and an empty
        // user name for visitors who are not logged in.
        if (!oll.FindSessionID(Session.SessionID))
        {
            this.oinfo = new M_BBS_UserOnline();
            oinfo.ComeTime = System.DateTime.Now;
            oinfo.ForumID = 0;
            oinfo.ForumName = (SiteConfig.BbsBasicSettingsConfig.ForumName);
            oinfo.IPAddress = (ips.GetWebIp());
            oinfo.LastTime = System.DateTime.Now;
            oinfo.SessionID = (Session.SessionID);
            oinfo.ThreadID = 0;
            oinfo.Topic = "";
            oinfo.UserName = (ull.CheckLogin()) ? ull.GetLogin().UserName : ("");
            oll.GetInsert(oinfo);
        }
        else
        {
            oinfo = oll.FindbySessionID(Session.SessionID);
            oinfo.ComeTime = System.DateTime.Now;
            oinfo.ForumID = 0;
            oinfo.ForumName = (SiteConfig.BbsBasicSettingsConfig.ForumName);
            oinfo.IPAddress = (ips.GetWebIp());
            oinfo.LastTime = System.DateTime.Now;
            oinfo.SessionID = (Session.SessionID);
            oinfo.ThreadID = 0;
            oinfo.Topic = "";
            oinfo.UserName = (ull.CheckLogin()) ? ull.GetLogin().UserName : ("");
            oll.GetUpdate(oinfo);
        }

    }
    private M_BBS_Forums GetForumName(int fid)
    {
        return fll.GetSelect(fid);
    }
    /// <summary>
    /// Reads `ThreadID` from the query again, so it also works on postbacks where the `tid` field
    /// is still 0. Each branch queries twice, once for `dt` and once to bind `Repeater1` directly.
    /// On first load, `Page_Load` rebinds the repeater to the paged view. On a toggle postback that
    /// paging code is skipped, so this unpaged binding is what renders.
    /// </summary>
    private void Bind(bool showAll)
    {
        int tid = DataConverter.CLng(Request.QueryString["ThreadID"]);
        if (showAll == true)
        {
            this.dt = bpost.GetPostByTid(tid);
            this.Repeater1.DataSource = bpost.GetPostByTid(tid);
            this.Repeater1.DataBind();
        }
        else if (showAll == false)
        {

            // The starting post's author is the filter for the only-this-author view.
            M_BBS_Posts model = new M_BBS_Posts();
            B_BBS_Posts bll = new B_BBS_Posts();
            model = bll.GetSelectZposts(tid);
            this.dt = bpost.GetPostByTidPts(tid, model.PostAuthor);
            Repeater1.DataSource = bpost.GetPostByTidPts(tid, model.PostAuthor);
            Repeater1.DataBind();
        }
    }
    //时差判断
    protected static string GetDayDiff(string MostDate)
    {

        // Uses the absolute gap via `Duration()`, so a date in the future is measured the same as
        // one in the past.
        DateTime MostDay = DataConverter.CDate(MostDate);  //设定显示日期   
        string TimeDiff = null;   //数值   
        System.TimeSpan TimeBetween = new System.TimeSpan(MostDay.Ticks);
        TimeDiff = "";
        TimeSpan TSpan = new System.TimeSpan(System.DateTime.Now.Ticks);
        TimeSpan TimeDays = TimeBetween.Subtract(TSpan).Duration();
        // Under 24 hours but on a different calendar date still reads as yesterday. For example,
        // 23:50 yesterday seen at 00:20 gives Days = 0 and different dates. On the same date it
        // falls to hours, then minutes, then seconds, and ten seconds or less shows the just-now
        // text.
        if ((TimeDays.Days == 0))    //若时间间隔为 0      
        {
            if (System.DateTime.Now.Date != MostDay.Date)
            {
                TimeDiff = " 昨天 " + MostDay.ToShortTimeString();    //下面5句按时间间隔返回相应的时间状态   
            }
            else if (TimeDays.Hours > 0)
            {
                TimeDiff = TimeDays.Hours + " 小时前";
            }
            else if (TimeDays.Minutes > 0)
            {
                TimeDiff = TimeDays.Minutes + " 分钟前";
            }
            else if (TimeDays.Seconds > 10)
            {
                TimeDiff = TimeDays.Seconds + " 秒钟前";
            }
            else
            {
                TimeDiff = " 刚刚";
            }
        }
        else
        {
            // These checks are not exclusive: each later match overwrites the text, so the largest
            // threshold reached wins. For example, 2 days 5 hours ends on the day-before-yesterday
            // text with the time, and 12 days gives " 12 天前".
            if (TimeDays.Days >= 1)
            {
                TimeDiff = " 昨天 " + MostDay.ToShortTimeString();
            }
            if (TimeDays.Days >= 2)
            {
                TimeDiff = " 前天 " + MostDay.ToShortTimeString();
            }
            if (TimeDays.Days >= 3)
            {
                TimeDiff = " 3 天前";
            }
            if (TimeDays.Days >= 4)
            {
                TimeDiff = " 4 天前";
            }
            if (TimeDays.Days >= 5)
            {
                TimeDiff = " 5 天前";
            }
            if (TimeDays.Days >= 6)
            {
                TimeDiff = " 6 天前";
            }
            if (TimeDays.Days >= 7)
            {
                TimeDiff = " " + TimeDays.Days + " 天前";
            }
        }
        return TimeDiff;
    }
    protected void Button1_Click(object sender, System.EventArgs e)
    {


        // Reads IDs from the query because this handler runs on a postback, where the first-load
        // code that sets the `tid`/`fid` fields is skipped.
        int tid = DataConverter.CLng(Request.QueryString["ThreadID"]);
        int fid = DataConverter.CLng(Request.QueryString["FID"]);
        this.mll = tll.GetSelect(tid);
        // A locked thread (`IsLocked` == 1) gets an alert and no post is inserted.
        if ((mll.IsLocked == 1))
        {
            function.JsAlert("对不起，本帖被锁定，不能发表回复!", "Thread.aspx?ThreadID=" + tid + "");

        }
        else
        {
            ull.CheckIsLogin();
            M_BBS_Posts model = new M_BBS_Posts();
            B_BBS_Posts bll = new B_BBS_Posts();
            model = bll.GetSelectZposts(tid);
            post.ThreadID = tid;
            post.Body = this.txtNew.Text;
            post.PostDate = System.DateTime.Now;
            // Every reply is attached to the thread's starting post as parent, whichever post the
            // reader is responding to.
            post.ParentID = (model.PostID);
            userinfo = ull.GetLogin();
            post.PostAuthor = userinfo.UserName;
            int result = bpost.GetInsert(post);
            // A positive result from `GetInsert` counts as success; only then is the thread's
            // reply total incremented.
            if (result > 0)
            {
                tll.AddThreadTotalReplies(tid);
                function.JsAlert("回复成功！", "Thread.aspx?ThreadID=" + tid + "&FID=" + fid + "");

            }
            else
            {
                function.JsAlert("回复失败！", "Thread.aspx?ThreadID=" + tid + "&FID=" + fid + "");

            }
        }
    }
    /// <summary>
    /// Each of these helpers does its own `GetBBsUserByName` lookup on every call; nothing is
    /// cached between calls or between helpers.
    /// </summary>
    protected string GetRegisterTime(string username)
    {
        return user.GetBBsUserByName(username).UserRegisterTime.ToLongDateString();
    }
    protected int GetTotalPosts(string username)
    {
        return user.GetBBsUserByName(username).TotalPosts;
    }
    protected int GetUserMoney(string username)
    {
        return user.GetBBsUserByName(username).UserMoney;
    }
    protected int GetReputation(string username)
    {
        return user.GetBBsUserByName(username).Reputation;
    }
    protected string GetUserName(string username)
    {
        return user.GetBBsUserByName(username).UserName;
    }
    /// <summary>
    /// Returns the field as it stands: the query value after first load or after
    /// `LbtnLookLz_Click`, and 0 on other postbacks.
    /// </summary>
    protected int GetTid()
    {
        return tid;
    }
    protected int GetFid()
    {
        return fid;
    }



    /// <summary>
    /// Sets `tid` and `fid` so `GetTid`/`GetFid` return real values during this postback's render.
    /// It then flips the label and binds the opposite view: the first label switches to
    /// starter-only posts, the second back to all posts. The result is unpaged, as `Page_Load`
    /// skips paging on postback.
    /// </summary>
    protected void LbtnLookLz_Click(object sender, System.EventArgs e)
    {
        tid = DataConverter.CLng(Request.QueryString["ThreadID"]);
        fid = DataConverter.CLng(Request.QueryString["FID"]);
        if (LbtnLookLz.Text == "只看该作者")
        {
            LbtnLookLz.Text = "显示全部";
            this.Bind(false);
        }
        else if (LbtnLookLz.Text == "显示全部")
        {
            LbtnLookLz.Text = "只看该作者";
            this.Bind(true);
        }
    }
    /// <summary>
    /// Two lookups: the user name resolves to a `UserID`, which then fetches the base user record
    /// whose `UserFace` is returned.
    /// </summary>
    protected string GetUserFace(string username)
    {
        int uid = ull.GetUserIDByUserName(username).UserID;
        return ull.GetUserBaseByuserid(uid).UserFace;
    }
}
