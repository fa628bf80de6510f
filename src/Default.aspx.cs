/*
 * Renders the forum home page. Every request binds the recent-thread repeater, refreshes this
 * session's online record and shows either a greeting with logout or a login link. The first,
 * non-postback load also does the rest. It sets meta tags, builds the custom-ad table, fills the
 * thread counts for today and yesterday and places the banners. It then builds the whole board
 * list as HTML by filling XML templates, one fragment per group and one cell per board, and
 * finally binds the link list. The business objects are shared fields, created fresh for each
 * request.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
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
using System.Xml;

public partial class Forum_Default : System.Web.UI.Page
{
    protected B_BBS_Groups gll = new B_BBS_Groups();
    protected B_BBS_Forums fll = new B_BBS_Forums();
    protected B_BBS_Links link = new B_BBS_Links();
    protected B_User ull = new B_User();
    protected B_BBS_UserOnline oll = new B_BBS_UserOnline();
    protected B_IPScaner ips = new B_IPScaner();
    protected B_BBS_Threads tll = new B_BBS_Threads();
    /// <summary>
    /// Set only on a first load; on postbacks these keep their defaults (the construction time and
    /// 0).
    /// </summary>
    protected DateTime BaseOnlineTime = DateTime.Now;
    protected int BaseOnline;
    protected int Allonline;
    /// <summary>
    /// Group id resolved from the "ghid" query value; it selects whether one group or all groups
    /// are listed.
    /// </summary>
    protected int GHID;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Bound outside the IsPostBack check, so the repeater reloads on every request, postbacks
        // included.
        Repeater1.DataSource = tll.GetFiveThreads();
        Repeater1.DataBind();


        if (!IsPostBack)
        {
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
            // Registered only on first load; the fixed key "script" keeps a second registration
            // with that key from being emitted.
            this.Page.RegisterClientScriptBlock("script", "<script language=\"JavaScript\" type=\"text/javascript\">InitThemes('default');</script>");


            // Number of ad cells per table row.
            int i = 3;

            Table tb = new Table();
            tb.Style.Add("width", "100%");
            tb.HorizontalAlign = HorizontalAlign.Center;

            B_BBS_CustomAds badd = new B_BBS_CustomAds();

            DataTable dtad = badd.Select_All();
            if (dtad != null)
            {
                TableRow trow = new TableRow();

                int curCol = 0;//当前列数，没加表行
                for (int j = 0; j < dtad.Rows.Count; j++)
                {
                    curCol++;
                    TableCell tcell = new TableCell();
                    tcell.HorizontalAlign = HorizontalAlign.Center;

                    Literal Linhtml = new Literal();
                    Linhtml.Text = dtad.Rows[j]["Title"].ToString();

                    // Integer division: 100 / 3 gives 33, so each ad cell is styled "33%".
                    tcell.Style.Add("width", (100 / i).ToString() + "%");

                    tcell.Controls.Add(Linhtml);
                    trow.Cells.Add(tcell);

                    // Once the third cell is added, the row is closed and a new row begins, so ad
                    // cells wrap three to a row.
                    if (curCol % i == 0)//加表行
                    {
                        tb.Rows.Add(trow);
                        curCol = 0;
                        trow = new TableRow();
                    }
                    else
                    {
                        tb.Rows.Add(trow);
                    }
                }

                ad_text.Controls.Add(tb);
            }

            UserTotal.Text = ull.GetUserNameListTotal("").ToString();
            GetLocalTimespan();

            B_BBS_Threads bt = new B_BBS_Threads();
            // The day bounds are built as text from the short date string plus fixed times, so
            // they follow the server's date format.
            string strDate1 = DateTime.Now.Date.ToShortDateString() + " 00:00:00";
            string strDate2 = DateTime.Now.Date.ToShortDateString() + " 23:59:59";
            // The count shown is the number of rows returned, not a value read from a count
            // column.
            lblNum.Text = bt.SelectCountByTime(strDate1, strDate2).Rows.Count.ToString();
            // The same day bounds one day back: yesterday's threads.
            string strYesterday = DateTime.Now.Date.AddDays(-1).ToShortDateString();
            lblBeforeNum.Text = bt.SelectCountByTime(strYesterday + " 00:00:00", strYesterday + " 23:59:59").Rows.Count.ToString();
            #region 首屏广告
            Literal ltHeaderBanner = new Literal();
            ltHeaderBanner.Text = SiteConfig.BbsAdvancedSet.TopRightBanner;
            ad_headerbanner.Controls.Add(ltHeaderBanner);
            ad_footerbanner.InnerHtml = SiteConfig.BbsAdvancedSet.BottomPage;
            PageTopBody.InnerHtml = SiteConfig.BbsAdvancedSet.PageTopBody;
            #endregion
            BaseOnline = SiteConfig.BbsHomeShow.BestOnline;
            BaseOnlineTime = SiteConfig.BbsHomeShow.BestOnlineTime;

            Allonline = oll.Select_AllCount();
            #region 生成论坛列表
            // A DisplayMode above zero picks template "a", otherwise "b"; for example "2" gives
            // "a" and "0" gives "b".
            string _xmlkey = DataConverter.CLng(SiteConfig.BbsHomeShow.DisplayMode) > 0 ? "a" : "b";

            XmlDocument doc = new XmlDocument();
            doc.Load(Server.MapPath("Xml/ForumModel.xml"));


            XmlNodeList xnl = doc.SelectNodes("//forum[@Name='" + _xmlkey + "']");

            string str = xnl.Item(0).InnerXml;
            XmlDocument xdoc = new XmlDocument();
            // The chosen forum node's inner XML may hold several sibling elements, so it is
            // wrapped in a single <xml> root to parse.
            xdoc.LoadXml("<xml>" + str + "</xml>");

            // These four template strings are computed again for each group inside the loop below.
            string sXtemp = xdoc.SelectNodes("//Xtemp").Item(0).InnerXml; //分类板块列表项模板

            string lXtemp = xdoc.SelectNodes("//Xtemp").Item(0).OuterXml; //分类板块列表项模板

            string sTemplate = xdoc.SelectNodes("//template").Item(0).InnerXml; //板块列表项模板

            string lTemplate = xdoc.SelectNodes("//template").Item(0).OuterXml; //板块列表项模板

            GHID = DataConverter.CLng(Request.QueryString["ghid"]);
            M_BBS_Groups _gmod = gll.GetGroupByGID(GHID);
            Int32 _gid = _gmod.GroupID;
            // Group id 0 lists every group; any other id lists only that group.
            DataTable dt = (_gid == 0) ? gll.Select_All() : gll.Select_All(_gid);
            _xmlkey = (_gid > 0) ? _xmlkey : "b";

            StringBuilder _tMp = new StringBuilder();
            StringBuilder _strContent = new StringBuilder();

            foreach (System.Data.DataRow dr in dt.Rows)
            {

                string strType = _xmlkey;
                if (strType == "")
                    strType = _xmlkey;
                // ForumColumns decides the layout per group: above 0 gives the column layout "a",
                // otherwise "b".
                int colval = DataConverter.CLng(dr["ForumColumns"].ToString());
                if (colval > 0)
                {
                    strType = "a";
                }
                else
                {
                    strType = "b";
                }
                if (colval == 0)
                {
                    // A column count of 0 becomes 1, keeping the width division and the row-break
                    // modulo below from dividing by zero.
                    colval = 1;
                }
                // When a single group was chosen by ghid, layout "b" is forced whatever the
                // group's column count.
                strType = (_gid == 0) ? strType : "b";

                doc = new XmlDocument();
                // The template file is reloaded for every group, because each group may need a
                // different layout node.
                doc.Load(Server.MapPath("Xml/ForumModel.xml"));


                xnl = doc.SelectNodes("//forum[@Name='" + strType + "']");

                str = xnl.Item(0).InnerXml;


                xdoc = new XmlDocument();
                xdoc.LoadXml("<xml>" + str + "</xml>");

                sXtemp = xdoc.SelectNodes("//Xtemp").Item(0).InnerXml; //分类板块列表项模板

                lXtemp = xdoc.SelectNodes("//Xtemp").Item(0).OuterXml; //分类板块列表项模板

                sTemplate = xdoc.SelectNodes("//template").Item(0).InnerXml; //板块列表项模板

                lTemplate = xdoc.SelectNodes("//template").Item(0).OuterXml; //板块列表项模板

                // The full group fragment gets its name and id; its Xtemp part is swapped for the
                // generated rows after the board loop.
                string strYJLForum = str.Replace("{GroupName}", dr["GroupName"].ToString());
                strYJLForum = strYJLForum.Replace("{Groupid}", dr["GroupID"].ToString());

                DataTable childDT = fll.GetSelectByGroupID(DataConverter.CLng(dr["GroupID"]));

                StringBuilder _lTmp = new StringBuilder();

                int _boardsInLine = 0;

                int _boardCount = 0;

                // The outer Xtemp markup with placeholders filled is the exact text searched for
                // in strYJLForum later, so both must be filled the same way.
                string lineListTemplate = lXtemp
                    .Replace("{GroupName}", dr["GroupName"].ToString());
                lineListTemplate =
                            lineListTemplate.Replace("{Groupid}", dr["GroupID"].ToString());
                // Inner Xtemp: a wrapper for one row, into which that row's board cells replace
                // the outer template element.
                string lsub = sXtemp
                    .Replace("{GroupName}", dr["GroupName"].ToString());
                lsub =
                            lsub.Replace("{Groupid}", dr["GroupID"].ToString());

                foreach (System.Data.DataRow dto in childDT.Rows)
                {
                    _boardsInLine++;
                    _boardCount++;
                    string _str = sTemplate;
                    XmlDocument xdocForum = new XmlDocument();
                    // The board template is parsed only to find its parts, so it must be
                    // well-formed XML with a single root or LoadXml throws.
                    xdocForum.LoadXml(_str);
                    long totalThreads = DataConverter.CLng(dto["TotalThreads"].ToString());
                    long totalPosts = DataConverter.CLng(dto["TotalPosts"].ToString());
                    // A board with neither threads nor posts has its last-post area replaced by
                    // fixed text instead of the last-post placeholders.
                    if ((totalThreads == 0) && (totalPosts == 0))
                    {
                        XmlNodeList xnlp = xdocForum.SelectNodes("//td[@class='forumlast']");
                        if (xnlp.Count > 0)
                        {
                            string _strP;
                            _strP = (xnlp)[0].InnerXml;
                            // Text replacement of the cell's inner XML, so every identical
                            // occurrence in the template is replaced with "从未".
                            _str = _str.Replace(_strP, "从未");
                        }
                        else
                        {
                            XmlNode xnip = xdocForum.SelectSingleNode("//th[@class='new']");
                            // The //p query searches the whole board template, so the second
                            // paragraph is replaced only when the template holds exactly two p
                            // elements.
                            XmlNodeList xnlp2 = xnip.SelectNodes("//p");
                            if (xnlp2.Count == 2)
                            {
                                _str = _str.Replace(xnlp2[1].InnerXml, "无人发帖");
                            }
                            // Dropping the "new" class from the header cell.
                            _str = _str.Replace("class=\"new\"", "class=\"\"");
                        }

                    }
                    _str = _str.Replace("{forumid}", dto["ForumID"].ToString());
                    _str = _str.Replace("{forumname}", dto["ForumName"].ToString());
                    _str = _str.Replace("{TodayPosts}", dto["TodayPosts"].ToString());
                    _str = _str.Replace("{TotalThreads}", dto["TotalThreads"].ToString());
                    // Shown posts count replies plus threads: 40 posts and 12 threads display as
                    // 52.
                    _str = _str.Replace("{TotalPosts}", (DataConverter.CLng(dto["TotalPosts"].ToString()) + DataConverter.CLng(dto["TotalThreads"].ToString())).ToString());
                    _str = _str.Replace("{MostRecentThreadID}", dto["MostRecentThreadID"].ToString());
                    // The subject goes through BaseClass.CutText with limit 34 and suffix "...",
                    // and is HTML-encoded afterwards.
                    _str = _str.Replace("{MostRecentPostSubject}", Server.HtmlEncode(BaseClass.CutText(dto["MostRecentPostSubject"].ToString(), 34, "...")));
                    _str = _str.Replace("{MostRecentPostDate}", dto["MostRecentPostDate"].ToString());
                    // The author is URL-encoded here, not HTML-encoded.
                    _str = _str.Replace("{MostRecentPostAuthor}", Server.UrlEncode(dto["MostRecentPostAuthor"].ToString()));
                    // Cell width from the group's column count: 3 columns give "33%", 1 column
                    // gives "100%".
                    _str = _str.Replace("{forumwidth}", (100 / colval).ToString() + "%");
                    // Only a non-empty description is wrapped in <p>, so an empty one leaves no
                    // empty paragraph.
                    if (dto["ForumDescription"].ToString() != "")
                    {
                        _str = _str.Replace("{ForumDescription}", "<p>" + dto["ForumDescription"].ToString() + "</p>");
                    }
                    else
                    {
                        _str = _str.Replace("{ForumDescription}", "");
                    }

                    string _moderated = "";
                    string _moderatorLinks = "";
                    // A database null is DBNull.Value, not null, but its ToString() is empty, so
                    // the empty check below catches it too.
                    if (dto["Moderated"] != null)
                    {
                        _moderated = dto["Moderated"].ToString();
                        if (_moderated != "")
                        {
                            if (_moderated.IndexOf("|") > -1)
                            {
                                // Moderators are stored pipe-separated; empty entries are dropped,
                                // so "a|b|" yields two links.
                                string[] _tarr = _moderated.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string _item in _tarr)
                                {
                                    // The name is URL-encoded in the link and HTML-encoded in the
                                    // title and text.
                                    _moderatorLinks = _moderatorLinks + "<a href=space.aspx?username=" + Server.UrlEncode(_item) + " title=\"" + Server.HtmlEncode(_item) + "\">" + Server.HtmlEncode(_item) + "</a> ";
                                }
                            }
                            else
                            {
                                _moderatorLinks = _moderatorLinks + "<a href=space.aspx?username=" + Server.UrlEncode(dto["Moderated"].ToString()) + " title=\"" + Server.HtmlEncode(dto["Moderated"].ToString()) + "\">" + Server.HtmlEncode(dto["Moderated"].ToString()) + "</a> ";
                            }
                        }

                    }
                    if (_moderatorLinks != "")
                    {
                        _str = _str.Replace("{Moderated}", "<p>版主：" + _moderatorLinks + "</p>");
                    }
                    else
                    {
                        _str = _str.Replace("{Moderated}", "");
                    }
                    DateTime MostPostDay = DataConverter.CDate(dto["MostRecentPostDate"]);
                    string DateDiff = null;
                    TimeSpan ts1 = new TimeSpan(MostPostDay.Ticks);
                    TimeSpan ts2 = new TimeSpan(DateTime.Now.Ticks);
                    // Duration() makes the gap absolute, so a post date after now is treated like
                    // one the same distance in the past.
                    TimeSpan ts = ts1.Subtract(ts2).Duration();
                    DateDiff = GetDayDiff(ref MostPostDay, ref DateDiff, ref ts);
                    _str = _str.Replace("{DayDiff}", DateDiff);


                    _lTmp.AppendLine(_str);
                    // A full row is wrapped and flushed once colval boards are collected. With 3
                    // columns and 7 boards, rows flush after boards 3 and 6, and board 7 falls to
                    // the branch below.
                    if (_boardsInLine % colval == 0)
                    {
                        _tMp.AppendLine(
                        lsub
                            .Replace(lTemplate, _lTmp.ToString()));
                        _lTmp = new StringBuilder();
                        _boardsInLine = 0;
                    }
                    else if (childDT.Rows.Count == _boardCount)
                    {
                        if (strType == "a")
                        {
                            // Layout "a" pads the last short row: 7 boards in 3 columns give 3 - 7
                            // % 3 = 2 empty cells. Layout "b" is not padded.
                            int emptyCells = colval - (childDT.Rows.Count % colval);
                            for (int cell = 0; cell < emptyCells; cell++)
                            {
                                _lTmp.Append("<td></td>");
                            }
                        }
                        _tMp.AppendLine(
                        lsub
                            .Replace(lTemplate, _lTmp.ToString()));
                    }

                }
                // The group's Xtemp placeholder is replaced by all rows built for this group.
                strYJLForum = strYJLForum.Replace(lineListTemplate, _tMp.ToString());




                // Replacing the whole of str with strYJLForum simply yields strYJLForum, so this
                // appends the finished group.
                _strContent.AppendLine(str.Replace(str, strYJLForum));
                // _tMp is declared outside the group loop, so it must be reset or the rows would
                // carry into the next group.
                _tMp = new StringBuilder();
            }

            FourmList.Text = str.Replace(str, _strContent.ToString());

            Bind();
            #endregion
        }

        #region 记录在线人数-->
        // Runs on every request, postbacks included: a session without a record gets one inserted,
        // otherwise its record is refreshed.
        if (!oll.FindSessionID(Session.SessionID))
        {
            M_BBS_UserOnline om = new M_BBS_UserOnline();
            om.ComeTime = DateTime.Now;
            om.ForumID = 0;
            om.ForumName = SiteConfig.BbsBasicSettingsConfig.ForumName;
            om.IPAddress = ips.GetWebIp();
            om.LastTime = DateTime.Now;
            om.SessionID = Session.SessionID;
            om.ThreadID = 0;
            om.Topic = "";
            // A visitor who is not logged in is stored with an empty user name.
            om.UserName = ull.CheckLogin() ? ull.GetLogin().UserName : "";
            oll.GetInsert(om);
        }
        else
        {
            M_BBS_UserOnline om = oll.FindbySessionID(Session.SessionID);
            om.ComeTime = DateTime.Now;
            om.ForumID = 0;
            om.ForumName = SiteConfig.BbsBasicSettingsConfig.ForumName;
            om.IPAddress = ips.GetWebIp();
            om.LastTime = DateTime.Now;
            om.SessionID = Session.SessionID;
            om.ThreadID = 0;
            om.Topic = "";
            om.UserName = ull.CheckLogin() ? ull.GetLogin().UserName : "";
            oll.GetUpdate(om);
        }
        #endregion
        #region 判断是否显示-->
        {
            M_UserInfo mu = null;
            // GetLogin is called before CheckLogin, but its result is only read in the logged-in
            // branch.
            mu = ull.GetLogin();
            if (ull.CheckLogin())
            {
                // The user name is HTML-encoded before it goes into the greeting.
                Label1.Text = "欢迎你," + Server.HtmlEncode(mu.UserName);
                // The logout button is visible only to a logged-in user.
                Button1.Visible = true;
            }
            else
            {
                Label1.Text = "<a href='login.aspx?action=login'>登录</a>";
                Button1.Visible = false;
            }
        }
        #endregion

    }
    /// <summary>
    /// 显示本地时区及当前时间
    /// </summary>
    private void GetLocalTimespan()
    {
        int _hours; string _timespan;
        // Only the hour part of the UTC offset is used, so +5:30 shows as "GMT+5".
        TimeSpan span = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
        _hours = span.Hours;
        _timespan = "";
        if (_hours > 0)
            _timespan = "+";
        // A negative offset already prints its own minus, giving "GMT-5"; a zero offset gives
        // "GMT0".
        _timespan = "GMT" + _timespan + _hours;
        // TimeSpan here is the page's label control of that name, not the System type.
        TimeSpan.Text = _timespan + ", " + System.DateTime.Now + ",";
    }
    /// <summary>
    /// Turns the gap between a post time and now into a relative label. Only dateDiff is assigned,
    /// and it is also the return value.
    /// </summary>
    private static string GetDayDiff(ref System.DateTime MostDate, ref string dateDiff, ref System.TimeSpan ts)
    {
        if (ts.Days == 0)
        {
            // Under a day apart but on different calendar dates counts as yesterday. For example,
            // a 23:50 post seen at 00:10 shows "昨天 23:50", not 20 minutes.
            if (System.DateTime.Now.Date != MostDate.Date)
            {
                dateDiff = " 昨天 " + MostDate.ToShortTimeString();
            }
            else if (ts.Hours > 0)
            {
                dateDiff = ts.Hours + " 小时前";
            }
            else if (ts.Minutes > 0)
            {
                dateDiff = ts.Minutes + " 分钟前";
            }
            else if (ts.Seconds > 10)
            {
                // Gaps of 10 seconds or less fall through to "刚刚" (just now).
                dateDiff = ts.Seconds + " 秒钟前";

            }
            else
            {
                dateDiff = " 刚刚";
            }

        }
        else
        {
            // The checks are cumulative, so the largest threshold reached wins. A gap of 7 days
            // or more shows its number of days.
            if (ts.Days >= 1)
            {
                // For example, a gap of 2 days 3 hours passes the first two checks and ends as
                // "前天" (the day before yesterday) with the time.
                dateDiff = " 昨天 " + MostDate.ToShortTimeString();
            }
            if (ts.Days >= 2)
            {
                dateDiff = " 前天 " + MostDate.ToShortTimeString();
            }
            if (ts.Days >= 3)
            {
                dateDiff = " 三天前";
            }

            if (ts.Days >= 4)
            {
                dateDiff = " 四天前";
            }

            if (ts.Days >= 5)
            {
                dateDiff = " 五天前";
            }

            if (ts.Days >= 6)
            {
                dateDiff = " 六天前";
            }

            if (ts.Days >= 7)
            {
                dateDiff = " " + ts.Days + "天前";
            }
        }

        return dateDiff;
    }
    private void Bind()
    {
        // Fills the link list from every stored link record.
        DataTable dt = link.Select_All();

        UrlList.DataSource = dt;
        UrlList.DataBind();
    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        // Clears the login cookie, then reloads the home page so it renders for a guest.
        ull.ClearCookie();

        Response.Redirect("Default.aspx");
    }
}
