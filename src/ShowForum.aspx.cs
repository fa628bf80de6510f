/*
 * Renders one forum's page from the fid query value: header meta tags, ad and banner areas from
 * site settings, a breadcrumb, moderator and rule text, a grid of child forums built from an XML
 * template, and thread lists with numbered page links. Data moves from the business-layer objects
 * held in fields, through string templates, into the page's literals and labels. Page_Load shares
 * the fid, forumPath and CurrentPageNum fields with its helpers. All rendering runs only when the
 * request is not a postback, but the session's online-user record is inserted or refreshed on
 * every request. The remaining helpers turn a thread id, category or date into an HTML fragment or
 * relative-time text.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Text;
using EvreTix.Model;

using EvreTix.BLL;
using EvreTix.Components;
using System.Collections.Generic;

using EvreTix.Common;


public partial class Forum_ShowForum : System.Web.UI.Page
{

    /// <summary>
    /// Business-layer objects, one set per page instance, shared by Page_Load and the helper
    /// methods that look up forums, threads, users, online records and the client IP.
    /// </summary>
    protected B_BBS_Groups gll = new B_BBS_Groups();
    protected B_BBS_Forums fll = new B_BBS_Forums();
    protected B_User ull = new B_User();
    protected B_BBS_Threads tll = new B_BBS_Threads();
    protected B_BBS_UserOnline oll = new B_BBS_UserOnline();
    protected B_IPScaner ips = new B_IPScaner();
    protected int BaseOnline;
    protected DateTime BaseOnlineTime = DateTime.Now;
    protected int Allonline;
    /// <summary>
    /// Forum id read from the fid query value at the start of every Page_Load and passed to every
    /// forum and thread lookup in the request.
    /// </summary>
    protected int fid;
    /// <summary>
    /// One-based page number for the 40-per-page thread lists; it defaults to 1 and is clamped to
    /// the last page when the page query value is larger.
    /// </summary>
    protected int pageIndex;

    /// <summary>
    /// Breadcrumb HTML accumulated by ForumList; each recursive call prepends one link, so it has
    /// to start empty for the result to hold only this forum's path.
    /// </summary>
    protected string forumPath = "";
    /// <summary>
    /// Zero-based index for the PagedDataSource pager; it stays 0 unless the Currentpage query
    /// value is given.
    /// </summary>
    int CurrentPageNum;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Read before the IsPostBack check because the online-user update at the end of Page_Load
        // uses fid on postbacks too.
        fid = DataConverter.CLng(Request.QueryString["fid"]);

        if (!IsPostBack)
        {

            Literal1.Text = SiteConfig.BbsBasicSettingsConfig.ForumName;
            HtmlMeta keywords = new HtmlMeta();
            HtmlMeta description = new HtmlMeta();
            HtmlMeta generator = new HtmlMeta();
            keywords.Name = "keywords";
            keywords.Content = SiteConfig.BbsBasicSettingsConfig.MetaKeywords;
            description.Name = "description";
            description.Content = SiteConfig.BbsBasicSettingsConfig.MetaDescription;
            generator.Name = "GENERATOR";
            generator.Content = "EvreTix!Forum 2009 MSSQL(Build: 1.0.0.091227)";
            this.Page.Header.Controls.Add(keywords);
            this.Page.Header.Controls.Add(description);
            this.Page.Header.Controls.Add(generator);
            // The "script" key means a second registration under the same key within one request
            // is ignored, so the InitThemes call appears once.
            this.Page.RegisterClientScriptBlock("script", "<script language=\"JavaScript\" type=\"text/javascript\">InitThemes('default');</script>");
            // Ads are laid out three to a row, and each cell gets 100 / 3 = 33 percent width by
            // integer division.
            int columns = 3;
            Table nTable = new Table();
            nTable.Style.Add("width", "100%");
            nTable.HorizontalAlign = HorizontalAlign.Center;
            B_BBS_CustomAds badsbll = new B_BBS_CustomAds();
            DataTable bdt = badsbll.Select_All();
            // When Select_All returns null, no ad table is added to ad_text at all.
            if (bdt != null)
            {
                TableRow ntr = new TableRow();
                int i = 0;
                for (int bl = 0; bl < bdt.Rows.Count; bl++)
                {
                    // i counts the cells in the current row; when it reaches a multiple of columns
                    // the row is closed and a fresh TableRow is started for the next ad.
                    i++;
                    TableCell ntc = new TableCell();
                    ntc.HorizontalAlign = HorizontalAlign.Center;
                    Literal ltb = new Literal();
                    ltb.Text = bdt.Rows[bl]["Title"].ToString();
                    ntc.Style.Add("width", (100 / columns)+"%");
                    ntc.Controls.Add(ltb);
                    ntr.Cells.Add(ntc);
                    if (i % columns == 0)
                    {
                        nTable.Rows.Add(ntr);
                        i = 0;
                        ntr = new TableRow();
                    }
                    else
                    {
                        nTable.Rows.Add(ntr);
                    }
                }
                ad_text.Controls.Add(nTable);
            }
            // Writes the server's UTC offset and current local time into the TimeSpan label before
            // the forum data is loaded.
            GetLocalTimespan();

            Literal imagead = new Literal();
          
            // Banner, footer and top-of-page HTML come straight from the advanced settings and are
            // inserted without encoding.
            imagead.Text = SiteConfig.BbsAdvancedSet.TopRightBanner;
            ad_headerbanner.Controls.Add(imagead);

            ad_footerbanner.InnerHtml = SiteConfig.BbsAdvancedSet.BottomPage;

            PageTopBody.InnerHtml = SiteConfig.BbsAdvancedSet.PageTopBody;



            // GetForumName and ForumList both load the current forum through fll.GetSelect;
            // ForumList also walks up the ParentID chain to build the breadcrumb text.
            M_BBS_Forums fmodel = GetForumName(fid);
            ForumName.Text = ForumList(fid) + "帖子列表";
            Forumtxt.Text = fmodel.ForumName;
            TotalThreads.Text = fmodel.TotalThreads.ToString();
            TotalPosts.Text = fmodel.TotalPosts.ToString();

            // An empty description leaves ForumDescription with whatever text the markup gave it.
            if (fmodel.ForumDescription != "")
            {
                ForumDescription.Text = "版块介绍: " + fmodel.ForumDescription;
            }

            string moderateds = "";
            string showmoderate = "";
            // Moderated holds either one name or several names joined by '|'. Each name becomes a
            // link to space.aspx with the name URL-encoded in the query and written as-is in the
            // title and link text. For example, "a||b" still gives two links because empty entries
            // are dropped.
            if (fmodel.Moderated != "")
            {
                moderateds = fmodel.Moderated;

                if (moderateds.IndexOf("|") > -1)
                {
                    string[] modelists = moderateds.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string s in modelists)
                    {
                        showmoderate = showmoderate + "<a href=space.aspx?name=" + Server.UrlEncode(s) + " title=" + s + ">" + s + "</a> ";
                    }
                }
                else
                {
                    showmoderate = showmoderate + "<a href=space.aspx?name=" + Server.UrlEncode(moderateds) + " title=" + moderateds + ">" + moderateds + "</a> ";
                }
            }

            if (showmoderate != "")
            {
                Moderated.Text = "版主: " + showmoderate;
            }
            else
            {
                Moderated.Text = "";
            }



            // Empty rules hide the whole modarea block rather than showing an empty rule label.
            if (fmodel.ForumRules != "")
            {
                rule.Text = fmodel.ForumRules;
            }
            else
            {
                modarea.Visible = false;
            }
            //<!--显示显示版块-->




            string xmlKey = DataConverter.CLng(SiteConfig.BbsHomeShow.DisplayMode) > 0 ? "a" : "b";

            // The template file has forum elements keyed by Name, and the home display mode picks
            // "a" when it is positive and "b" otherwise. If no element matches, Item(0) is null
            // and the next line throws.
            XmlDocument docForum = new XmlDocument();
            docForum.Load(Server.MapPath("Xml/ForumModel.xml"));
            XmlNodeList xmlGroupList = docForum.SelectNodes("//forum[@Name='" + xmlKey + "']");

            string str = xmlGroupList.Item(0).InnerXml;
            XmlDocument myxml1 = new XmlDocument();
            // The inner XML is wrapped in a made-up root so that a fragment with several top-level
            // elements parses. Xtemp is the wrapper for a row of forums, and template is a single
            // forum cell.
            myxml1.LoadXml("<xml>" + str + "</xml>");
            string groupTemp = myxml1.SelectNodes("//Xtemp").Item(0).InnerXml;
            string groupTempStr = myxml1.SelectNodes("//Xtemp").Item(0).OuterXml;
            string rowTemp = myxml1.SelectNodes("//template").Item(0).InnerXml;
            string rowTempStr = myxml1.SelectNodes("//template").Item(0).OuterXml;



            //<!-- 版块 -->
            StringBuilder stbGroup = new StringBuilder();
            StringBuilder stbRow = new StringBuilder();
            // The current forum is treated as a group heading with its own child forums listed
            // below it. The block runs only when the loaded forum has a positive ForumID;
            // otherwise stbGroup stays empty.
            M_BBS_Forums parentForum = fll.GetSelect(fid);
            xmlKey = "b";
            if (parentForum.ForumID > 0)
            {

                string xmlForumList = "a";

                if (xmlForumList == "")
                {
                    xmlForumList = xmlKey;
                }
                // The forum's own DisplayMode sets the layout. A positive value selects template
                // "a" and sets how many child forums share a row. Zero selects template "b", one
                // forum per row. For example, 3 gives cells of 100 / 3 = 33 percent.
                int displayMode = DataConverter.CLng(parentForum.DisplayMode);
                if (displayMode > 0)
                {
                    xmlForumList = "a";
                }
                else
                {
                    xmlForumList = "b";
                }
                if (displayMode == 0)
                {
                    // Zero is raised to 1 so that the width division and the rowCount modulo below
                    // never divide by zero.
                    displayMode = 1;
                }



                XmlDocument docForums = new XmlDocument();
                docForums.Load(Server.MapPath("Xml/ForumModel.xml"));
                XmlNodeList xmlForumsList = docForums.SelectNodes("//forum[@Name='" + xmlForumList + "']");

                string strForums = xmlForumsList.Item(0).InnerXml;
                XmlDocument myxmlForums = new XmlDocument();
                myxmlForums.LoadXml("<xml>" + strForums + "</xml>");
                string groupTempForums = myxmlForums.SelectNodes("//Xtemp").Item(0).InnerXml;
                string groupTempStrForums = myxmlForums.SelectNodes("//Xtemp").Item(0).OuterXml;
                string rowTempForums = myxmlForums.SelectNodes("//template").Item(0).InnerXml;
                string rowTempStrForums = myxmlForums.SelectNodes("//template").Item(0).OuterXml;


                // The whole forum element serves as the group shell. Its placeholders are filled
                // with this forum, and its group link is pointed from Default.aspx?ghid= to
                // ShowForum.aspx?fid=, so the heading links back to this page for the same forum.
                string tempGroup = strForums.Replace("{GroupName}", parentForum.ForumName);
                tempGroup = tempGroup.Replace("{Groupid}", parentForum.ForumID.ToString());
                tempGroup = tempGroup.Replace("Default.aspx?ghid=", "ShowForum.aspx?fid=");

                IList<M_BBS_Forums> fmlist = fll.GetListByGroupID(parentForum.ForumID);
                StringBuilder tempRow = new StringBuilder();
                // rowCount counts the forums in the row being built and resets after each full
                // row. forumCount counts every forum seen, so the last partial row can be
                // detected.
                int rowCount = 0;
                int forumCount = 0;
                // cStyle is the Xtemp element as it appears in the shell and is later swapped for
                // the finished rows. fStyle is its inner content, which wraps each row of forum
                // cells.
                string cStyle = groupTempStrForums.Replace("{GroupName}", parentForum.ForumName);
                cStyle = groupTempStrForums.Replace("{Groupid}", parentForum.ForumID.ToString());
                string fStyle = groupTempForums.Replace("{GroupName}", parentForum.ForumName);
                fStyle = groupTempForums.Replace("{Groupid}", parentForum.ForumID.ToString());
                if (fmlist != null)
                {
                    foreach (M_BBS_Forums subForum in fmlist)
                    {
                        rowCount++;
                        forumCount++;
                        string cRow = rowTempForums;
                        XmlDocument myxmlRow = new XmlDocument();
                        // The row template is parsed only to find marker elements for empty
                        // forums; all the actual edits are string replacements on cRow.
                        myxmlRow.LoadXml(cRow);

                        int threadCount = subForum.TotalThreads;
                        int postCount = subForum.TotalPosts;
                        // A forum with no threads and no posts gets no last-post details. If the
                        // row has a forumlast cell, its content becomes 从未. Otherwise, when the
                        // row has exactly two p elements, the second one's content becomes 无人发帖
                        // and the "new" class is cleared.
                        if (threadCount == 0 && postCount == 0)
                        {
                            XmlNodeList xmlNode = myxmlRow.SelectNodes("//td[@class='forumlast']");
                            if (xmlNode.Count > 0)
                            {
                                string str1 = xmlNode[0].InnerXml;
                                cRow = cRow.Replace(str1, "从未");
                            }
                            else
                            {
                                XmlNode xmlNode1 = myxmlRow.SelectSingleNode("//th[@class='new']");
                                XmlNodeList xmlNodeList = xmlNode1.SelectNodes("//p");
                                if (xmlNodeList.Count == 2)
                                {
                                    cRow = cRow.Replace(xmlNodeList[1].InnerXml, "无人发帖");
                                }
                                cRow = cRow.Replace("class=\"new\"", "class=\"\"");
                            }
                        }

                        cRow = cRow.Replace("{forumid}", subForum.ForumID.ToString());
                        cRow = cRow.Replace("{forumname}", subForum.ForumName);
                        cRow = cRow.Replace("{TodayPosts}", subForum.TodayPosts.ToString());
                        cRow = cRow.Replace("{TotalThreads}", subForum.TotalThreads.ToString());
                        // The {TotalPosts} placeholder shows replies plus threads, so 40 posts and
                        // 10 threads display as 50.
                        cRow = cRow.Replace("{TotalPosts}", (subForum.TotalPosts + subForum.TotalThreads).ToString());
                        cRow = cRow.Replace("{MostRecentThreadID}", subForum.MostRecentThreadID.ToString());
                        // The subject is cut by CutText to 34 with "..." and then HTML-encoded.
                        // The author is URL-encoded because it goes into a link query.
                        cRow = cRow.Replace("{MostRecentPostSubject}", Server.HtmlEncode(BaseClass.CutText(subForum.MostRecentPostSubject, 34, "...")));
                        cRow = cRow.Replace("{MostRecentPostDate}", subForum.MostRecentPostDate.ToString());
                        cRow = cRow.Replace("{MostRecentPostAuthor}", Server.UrlEncode(subForum.MostRecentPostAuthor));
                        cRow = cRow.Replace("{forumwidth}", (100 / displayMode).ToString() + "%");
                        if (subForum.ForumDescription != "")
                        {
                            cRow = cRow.Replace("{ForumDescription}", "<p>" + subForum.ForumDescription + "</p>");
                        }
                        else
                        {
                            cRow = cRow.Replace("{ForumDescription}", "");

                        }
                        // Reset for each child forum so the moderators of the previous forum do
                        // not carry into this row; the links here use the username query key.
                        moderateds = "";
                        showmoderate = "";
                        if (subForum.Moderated != null)
                        {
                            moderateds = subForum.Moderated;
                            if (moderateds != "")
                            {
                                if (moderateds.IndexOf("|") > -1)
                                {
                                    string[] modelists1 = moderateds.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                                    foreach (string s in modelists1)
                                    {
                                        showmoderate = showmoderate + "<a href=space.aspx?username=" + Server.UrlEncode(s) + " title=" + s + ">" + s + "</a> ";
                                    }
                                }
                                else
                                {
                                    showmoderate = showmoderate + "<a href=space.aspx?username=" + Server.UrlEncode(subForum.Moderated) + " title=" + subForum.Moderated + ">" + subForum.Moderated + "</a> ";
                                }
                            }
                        }

                        if (showmoderate != "")
                        {
                            cRow = cRow.Replace("{Moderated}", "<p>版主：" + showmoderate + "</p>");
                        }
                        else
                        {
                            cRow = cRow.Replace("{Moderated}", "");
                        }

                        // The date goes through ToString here and back through CDate inside
                        // GetDayDiff before it becomes relative text.
                        DateTime most1 = DataConverter.CDate(subForum.MostRecentPostDate);
                        string diff = null;

                        diff = GetDayDiff(most1.ToString());
                        cRow = cRow.Replace("{DayDiff}", diff);

                        tempRow.AppendLine(cRow);
                        // A row is flushed when rowCount hits a multiple of displayMode. With 3
                        // per row and 7 forums, rows flush after forums 3 and 6. Forum 7 is then
                        // the last one and leaves through the else branch.
                        if (rowCount % displayMode == 0)
                        {
                            // fStyle contains the template element's outer text, which is replaced
                            // by the accumulated cells to form one row.
                            stbRow.AppendLine(fStyle.Replace(rowTempStrForums, tempRow.ToString()));
                            tempRow = new StringBuilder();
                            rowCount = 0;
                        }
                        else if (fmlist.Count == forumCount)
                        {
                            if (xmlForumList == "a")
                            {
                                // Only the grid template pads the last partial row. For example, 7
                                // forums at 3 per row add 3 - 7 % 3 = 2 empty td cells, so the row
                                // has three cells.
                                for (int d = displayMode - fmlist.Count % displayMode, c = 0; c < d; c++)
                                {
                                    tempRow.Append("<td></td>");
                                }
                            }
                            stbRow.AppendLine(fStyle.Replace(rowTempStrForums, tempRow.ToString()));
                        }

                    }
                }
                // Replaces the Xtemp element in the shell with all the built rows to give the
                // finished group HTML.
                tempGroup = tempGroup.Replace(cStyle, stbRow.ToString());
                stbGroup.AppendLine(strForums.Replace(strForums, tempGroup));
                stbRow = new StringBuilder();
            }
            // When no group was built, stbGroup is empty and so is the forum list.
            FourmList.Text = str.Replace(str, stbGroup.ToString());




            // A PagedDataSource over every thread of the forum, 10 per page. It is used here only
            // to compute counts and the first, previous, next and last links.
            DataTable _dt = tll.Select_All(fid);
            PagedDataSource objPage = new PagedDataSource();
            objPage.DataSource = _dt.DefaultView;

            // Currentpage is zero-based; Convert.ToInt32 throws on a value that is not numeric.
            if (Request.QueryString["Currentpage"] != null)
            {
                CurrentPageNum = Convert.ToInt32(Request.QueryString["Currentpage"]);
            }

            objPage.CurrentPageIndex = CurrentPageNum;
            objPage.PageSize = 10;
            // 获得list中的行数。
            int pageCount = objPage.Count;

            // 改变PagedDataSource对象的AllowPaging属性。
            objPage.AllowPaging = true;

            // 获得总页数。
            int pageTotal = objPage.PageCount;

            // 获得当前页数。
            CurrentPageNum = objPage.CurrentPageIndex;

            // 保存前一页页数。
            int prevPage = CurrentPageNum - 1;

            // 保存下一页页数。
            int nextPage = CurrentPageNum + 1;

            // 保存尾页页数。
            int endPage = pageTotal - 1;


            // These first checks bound the link targets. On index 0, prevPage stays 0. On the last
            // index, nextPage stays the current index. For example, 25 threads give 3 pages, and
            // on index 2 both next and end are 2.
            if (CurrentPageNum <= 0)
            {
                prevPage = 0;
                RePage.Enabled = false;
            }
            if (CurrentPageNum >= objPage.PageCount - 1)
            {
                NextPage.Enabled = false;
                nextPage = CurrentPageNum;
            }

            PageSize.Text = objPage.PageSize.ToString();
            PageCount.Text = pageTotal.ToString();
            Count.Text = pageCount.ToString();
            CurrentPage.Text = (CurrentPageNum + 1).ToString();
            FirstPage.Text = "<a href=Default.aspx?Currentpage=" + 0 + ">首页</a>";
            RePage.Text = "<a href=Default.aspx?Currentpage=" + prevPage + ">上一页</a>";
            NextPage.Text = "<a href=Default.aspx?Currentpage=" + nextPage + ">下一页</a>";
            EndPage.Text = "<a href=Default.aspx?Currentpage=" + endPage + ">尾页</a>";
            // Both links are re-enabled here, and the checks below disable them and strip their
            // anchors where needed, so those later checks decide the final state.
            RePage.Enabled = true;
            NextPage.Enabled = true;

            if (CurrentPageNum == 0)
            {
                FirstPage.Text = "首页";
                FirstPage.Enabled = false;
            }
            if (CurrentPageNum <= 0)
            {
                RePage.Enabled = false;
                RePage.Text = "上一页";
            }
            if (CurrentPageNum >= objPage.PageCount - 1)
            {
                NextPage.Enabled = false;
                NextPage.Text = "下一页";
            }
            if (CurrentPageNum == pageTotal - 1)
            {
                EndPage.Enabled = false;
                EndPage.Text = "尾页";
            }
            Bind();



            int pageAllCount = 0;

            // The type query value filters the threads and defaults to 全部; the same value is used
            // for the count, the lists and the page links.
            string type = "全部";
            if (Request.QueryString["type"] != null)
            {
                type = Request.QueryString["type"];
            }
            // The page count uses ceiling division at 40 per page: 85 threads give 85 / 40 + 1 = 3
            // pages, 80 give exactly 2, and 0 give 0.
            if (tll.SelectCount(fid, type) % 40 == 0)
            {
                pageAllCount = tll.SelectCount(fid, type) / 40;
            }
            else
            {
                pageAllCount = tll.SelectCount(fid, type) / 40 + 1;
            }

            pageIndex = 1;
            if (Request.QueryString["page"] != null)
            {
                pageIndex = Convert.ToInt32(Request.QueryString["page"]);
                // Pages past the end are clamped, so with 3 pages a request for page 9 shows page
                // 3.
                if (pageIndex >= pageAllCount)
                {
                    pageIndex = pageAllCount;
                }
            }


            // Both lists come from Select_AllByPage for the same forum, page and type; the third
            // argument is 1 for ShowList and 0 for PostList.
            ShowList.DataSource = tll.Select_AllByPage(fid, pageIndex, 1, type);
            ShowList.DataBind();
            PostList.DataSource = tll.Select_AllByPage(fid, pageIndex, 0, type);
            PostList.DataBind();

            // Encoded only after the queries have run, because it is meant for URLs. Single quotes
            // become %27 since the hrefs below are delimited by single quotes.
            type = Server.UrlEncode(type).Replace("'", "%27");

            // ShowList keeps its rows only on page 1 and is emptied on every later page.
            if (pageIndex != 1)
            {
                ShowList.DataSource = "";
                ShowList.DataBind();
            }
            // Label1 and Label2 receive the same link sequence. With fewer than 10 pages, every
            // page is listed.
            if (pageAllCount < 10)
            {
                for (int i = 1; i <= pageAllCount; i++)
                {
                    Label1.Text += "<a  href='ShowForum.aspx?page=" + i + "&fid=" + fid + "&type=" + type + "'>" + i + "</a>";
                    Label2.Text += "<a href='ShowForum.aspx?page=" + i + "&fid=" + fid + "&type=" + type + "'>" + i + "</a>";
                }
            }
            else if (pageIndex == 1)
            {
                // On page 1 with 10 or more pages, pages 1 to 10 are listed, followed by a jump to
                // the last page.
                for (int i = 1; i <= 10; i++)
                {
                    Label1.Text += "<a href='ShowForum.aspx?page=" + i + "&fid=" + fid + "&type=" + type + "'>" + i + "</a>";
                    Label2.Text += "<a href='ShowForum.aspx?page=" + i + "&fid=" + fid + "&type=" + type + "'>" + i + "</a>";
                }
                Label1.Text += "<a href='ShowForum.aspx?fid=" + fid + "&page=" + pageAllCount + "&type=" + type + "'>...." + pageAllCount + "</a>";
                Label2.Text += "<a href='ShowForum.aspx?fid=" + fid + "&page=" + pageAllCount + "&type=" + type + "'>....." + pageAllCount + "</a>";
            }
            else if (pageIndex == 2)
            {
                // Pages 2 and 3 add a back arrow to the previous page before the same 1 to 10
                // window and jump link.
                Label1.Text += "<a  href='ShowForum.aspx?page=" + (pageIndex - 1) + "&fid=" + fid + "&type=" + type + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                Label2.Text += "<a href='ShowForum.aspx?page=" + (pageIndex - 1) + "&fid=" + fid + "&type=" + type + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";

                for (int i = 1; i <= 10; i++)
                {
                    Label1.Text += "<a href='ShowForum.aspx?page=" + i + "&fid=" + fid + "&type=" + type + "'>" + i + "</a>";
                    Label2.Text += "<a href='ShowForum.aspx?page=" + i + "&fid=" + fid + "&type=" + type + "'>" + i + "</a>";
                }


                Label1.Text += "<a href='ShowForum.aspx?fid=" + fid + "&page=" + pageAllCount + "&type=" + type + "'>...." + pageAllCount + "</a>";
                Label2.Text += "<a href='ShowForum.aspx?fid=" + fid + "&page=" + pageAllCount + "&type=" + type + "'>...." + pageAllCount + "</a>";

            }
            else if (pageIndex == 3)
            {
                Label1.Text += "<a  href='ShowForum.aspx?page=" + (pageIndex - 1) + "&fid=" + fid + "&type=" + type + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                Label2.Text += "<a href='ShowForum.aspx?page=" + (pageIndex - 1) + "&fid=" + fid + "&type=" + type + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";

                for (int i = 1; i <= 10; i++)
                {

                    Label1.Text += "<a href='ShowForum.aspx?page=" + i + "&fid=" + fid + "&type=" + type + "'>" + i + "</a>";
                    Label2.Text += "<a href='ShowForum.aspx?page=" + i + "&fid=" + fid + "&type=" + type + "'>" + i + "</a>";
                }
                Label1.Text += "<a href='ShowForum.aspx?fid=" + fid + "&page=" + pageAllCount + "&type=" + type + "'>...." + pageAllCount + "</a>";
                Label2.Text += "<a href='ShowForum.aspx?fid=" + fid + "&page=" + pageAllCount + "&type=" + type + "'>...." + pageAllCount + "</a>";

            }
            else
            {
                // Within 10 of the last page but not on it, the pager shows page 1, a back arrow,
                // then a window. With 30 pages, page 21 has 30 - 8 = 22 >= 21 and lists 19 to 29.
                // Page 25 falls to the else branch and lists 20 to 30.
                if (pageAllCount - 10 <= pageIndex && pageIndex != pageAllCount)
                {
                    Label1.Text += "<a href='ShowForum.aspx?page=" + 1 + "&fid=" + fid + "&type=" + type + "'>1....</a>";
                    Label2.Text += "<a href='ShowForum.aspx?page=" + 1 + "&fid=" + fid + "&type=" + type + "'>1....</a>";
                    Label1.Text += "<a  href='ShowForum.aspx?page=" + (pageIndex - 1) + "&fid=" + fid + "&type=" + type + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                    Label2.Text += "<a  href='ShowForum.aspx?page=" + (pageIndex - 1) + "&fid=" + fid + "&type=" + type + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                    if (pageAllCount - 8 >= pageIndex)
                    {
                        for (int i = pageIndex - 2; i <= pageIndex + 8; i++)
                        {
                            Label1.Text += "<a href='ShowForum.aspx?page=" + i + "&fid=" + fid + "&type=" + type + "'>" + i + "</a>";
                            Label2.Text += "<a href='ShowForum.aspx?page=" + i + "&fid=" + fid + "&type=" + type + "'>" + i + "</a>";
                        }
                    }
                    else
                    {
                        for (int i = Math.Max(pageAllCount - 10, 1); i <= pageAllCount; i++)
                        {

                            Label1.Text += "<a href='ShowForum.aspx?page=" + i + "&fid=" + fid + "&type=" + type + "'>" + i + "</a>";
                            Label2.Text += "<a href='ShowForum.aspx?page=" + i + "&fid=" + fid + "&type=" + type + "'>" + i + "</a>";
                        }
                    }
                    Label1.Text += "<a href='ShowForum.aspx?fid=" + fid + "&page=" + pageAllCount + "&type=" + type + "'>...." + pageAllCount + "</a>";
                    Label2.Text += "<a href='ShowForum.aspx?fid=" + fid + "&page=" + pageAllCount + "&type=" + type + "'>....." + pageAllCount + "</a>";
                }
                else if (pageIndex == pageAllCount)
                {
                    Label1.Text += "<a href='ShowForum.aspx?page=" + 1 + "&fid=" + fid + "&type=" + type + "'>1....</a>";
                    Label2.Text += "<a href='ShowForum.aspx?page=" + 1 + "&fid=" + fid + "&type=" + type + "'>1....</a>";
                    Label1.Text += "<a  href='ShowForum.aspx?page=" + (pageIndex - 1) + "&fid=" + fid + "&type=" + type + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                    Label2.Text += "<a  href='ShowForum.aspx?page=" + (pageIndex - 1) + "&fid=" + fid + "&type=" + type + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                    // On the last page, the window runs from ten pages back, never below 1, up to
                    // the current page; with 30 pages that is 20 to 30.
                    for (int i = Math.Max(pageIndex - 10, 1); i <= pageIndex; i++)
                    {

                        Label1.Text += "<a href='ShowForum.aspx?page=" + i + "&fid=" + fid + "&type=" + type + "'>" + i + "</a>";
                        Label2.Text += "<a href='ShowForum.aspx?page=" + i + "&fid=" + fid + "&type=" + type + "'>" + i + "</a>";
                    }
                }
                else
                {
                    // Farther from the end, the pager shows page 1, a back arrow, the two pages
                    // before, then the current page and seven after. With 30 pages, page 10 shows
                    // 8, 9, then 10 to 17, then the jump to 30.
                    Label1.Text += "<a href='ShowForum.aspx?page=" + 1 + "&fid=" + fid + "&type=" + type + "'>1....</a>";
                    Label2.Text += "<a href='ShowForum.aspx?page=" + 1 + "&fid=" + fid + "&type=" + type + "'>1....</a>";
                    Label1.Text += "<a  href='ShowForum.aspx?page=" + (pageIndex - 1) + "&fid=" + fid + "&type=" + type + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                    Label2.Text += "<a  href='ShowForum.aspx?page=" + (pageIndex - 1) + "&fid=" + fid + "&type=" + type + "'><div class='tubiao'><img src='Themes/default/arrow_left.gif'/></div></a>";
                    Label1.Text += "<a href='ShowForum.aspx?fid=" + fid + "&page=" + (pageIndex - 2) + "&type=" + type + "'>" + (pageIndex - 2) + "</a>";
                    Label1.Text += "<a href='ShowForum.aspx?fid=" + fid + "&page=" + (pageIndex - 1) + "&type=" + type + "'>" + (pageIndex - 1) + "</a>";
                    Label2.Text += "<a href='ShowForum.aspx?fid=" + fid + "&page=" + (pageIndex - 2) + "&type=" + type + "'>" + (pageIndex - 2) + "</a>";
                    Label2.Text += "<a href='ShowForum.aspx?fid=" + fid + "&page=" + (pageIndex - 1) + "&type=" + type + "'>" + (pageIndex - 1) + "</a>";
                    for (int i = pageIndex; i <= pageIndex + 7; i++)
                    {

                        Label1.Text += "<a href='ShowForum.aspx?page=" + i + "&fid=" + fid + "&type=" + type + "'>" + i + "</a>";
                        Label2.Text += "<a href='ShowForum.aspx?page=" + i + "&fid=" + fid + "&type=" + type + "'>" + i + "</a>";
                    }
                    Label1.Text += "<a href='ShowForum.aspx?fid=" + fid + "&page=" + pageAllCount + "&type=" + type + "'>...." + pageAllCount + "</a>";
                    Label2.Text += "<a href='ShowForum.aspx?fid=" + fid + "&page=" + pageAllCount + "&type=" + type + "'>...." + pageAllCount + "</a>";
                }
            }
            // The next link is added only when the current page is below the last page, so the
            // last page and a forum with no pages get none.
            if (pageIndex < pageAllCount)
            {
                Label1.Text += "<a class='next' href='ShowForum.aspx?page=" + (pageIndex + 1) + "&fid=" + fid + "&type=" + type + "'>下一页</a>";
                Label2.Text += "<a class='next' href='ShowForum.aspx?page=" + (pageIndex + 1) + "&fid=" + fid + "&type=" + type + "'>下一页</a>";
            }

        }
        M_BBS_UserOnline om1;
        // Runs on every request, postbacks included. If the session has no online record, one is
        // inserted; otherwise the existing record is overwritten with the current forum, IP and
        // times.
        if (oll.FindSessionID(Session.SessionID) == false)
        {
            M_BBS_UserOnline model = new M_BBS_UserOnline();

            model.ComeTime = DateTime.Now;
            model.ForumID = fid;
            model.ForumName = fll.GetSelect(fid).ForumName;
            model.IPAddress = ips.GetWebIp();
            model.LastTime = DateTime.Now;
            model.SessionID = Session.SessionID;
            model.ThreadID = 0;
            model.Topic = "";

            // Logged-in users are stored under their user name; guests get an empty name.
            model.UserName = ull.CheckLogin()?ull.GetLogin().UserName:"";
            oll.GetInsert(model);
        }
        else
        {
            om1 = oll.FindbySessionID(Session.SessionID);
            om1.ComeTime = DateTime.Now;
            om1.ForumID = fid;
            om1.ForumName = fll.GetSelect(fid).ForumName;
            om1.IPAddress = ips.GetWebIp();
            om1.LastTime = DateTime.Now;
            om1.SessionID = Session.SessionID;
            om1.ThreadID = 0;
            om1.Topic = "";
            om1.UserName = ull.CheckLogin()?ull.GetLogin().UserName:"";
            oll.GetUpdate(om1);

        }
    }


    private M_BBS_Forums GetForumName(int fid)
    {
        return fll.GetSelect(fid);
    }

    /// <summary>
    /// Each call prepends its own forum's link to forumPath and then recurses into the parent, so
    /// ancestors end up in front. Forum 5 under forum 2 yields "link 2 » link 5 » ". The recursive
    /// return values are ignored because the field already holds the full path.
    /// </summary>
    protected string ForumList(int fid)
    {
        M_BBS_Forums model = fll.GetSelect(fid);
        forumPath = "<a href=ShowForum.aspx?fid=" + model.ForumID + ">" + model.ForumName + "</a> » " + forumPath;

        if (model.ParentID > 0)
        {
            ForumList(model.ParentID);
        }


        return forumPath;
    }

    /// <summary>
    /// Each call loads the thread again and picks one icon in priority order: pinned, locked, poll,
    /// hot at 20 or more replies, replied, else the common folder. A pinned thread with 50 replies
    /// still shows the pin.
    /// </summary>
    protected string GetThreadImg(object s)
    {

        int id = DataConverter.CLng(s);
        M_BBS_Threads model = tll.GetSelect(id);


        string img = "<img src=\"Themes/default/folder_common.gif\" class=\"icon\" />";
        if (model.ThreadTop == 1)
        {
            img = "<img src=\"Themes/default/pin_3.gif\" class=\"icon\" />";
        }
        else if (model.IsLocked == 1)
        {
            img = "<img src=\"Themes/default/folder_lock.gif\" class=\"icon\" />";
        }
        else if (model.IsVote == 1)
        {
            img = "<img src=\"Themes/default/pollsmall.gif\" class=\"icon\" />";
        }
        else if (model.TotalReplies >= 20)
        {
            img = "<img src=\"Themes/default/hot_1.gif\" class=\"icon\" />";
        }
        else if (model.TotalReplies > 0)
        {
            img = "<img src=\"Themes/default/folder_s.gif\" class=\"icon\" />";
        }

        return img;

    }

    /// <summary>
    /// Loads the thread and returns the digest icon when IsGood is 1; any other value gives an
    /// empty string.
    /// </summary>
    protected string GetJingImg(object s)
    {

        int id = DataConverter.CLng(s);
        M_BBS_Threads model = tll.GetSelect(id);
        string img = "";
        if (model.IsGood == 1)
        {
            img = "<img src=\"Themes/default/digest_1.gif\" class=\"icon\" />";
        }
        return img;

    }

    /// <summary>
    /// Ids 1 to 16 map to iconNN.gif with a two-digit number, so 7 gives icon07.gif; any other id,
    /// including 0, gives an empty string.
    /// </summary>
    protected string GetThreadEmoticon(object s)
    {
        int id = DataConverter.CLng(s);
        M_BBS_Threads model = tll.GetSelect(id);

        string ThreadEmoticonImg = "";
        switch (model.ThreadEmoticonID)
        {
            case 1:
                ThreadEmoticonImg = "<img src=\"Images/icons/icon01.gif\" class=\"icon\" />";
                break;
            case 2:
                ThreadEmoticonImg = "<img src=\"Images/icons/icon02.gif\" class=\"icon\" />";
                break;
            case 3:
                ThreadEmoticonImg = "<img src=\"Images/icons/icon03.gif\" class=\"icon\" />";
                break;
            case 4:
                ThreadEmoticonImg = "<img src=\"Images/icons/icon04.gif\" class=\"icon\" />";
                break;
            case 5:
                ThreadEmoticonImg = "<img src=\"Images/icons/icon05.gif\" class=\"icon\" />";
                break;
            case 6:
                ThreadEmoticonImg = "<img src=\"Images/icons/icon06.gif\" class=\"icon\" />";
                break;
            case 7:
                ThreadEmoticonImg = "<img src=\"Images/icons/icon07.gif\" class=\"icon\" />";
                break;
            case 8:
                ThreadEmoticonImg = "<img src=\"Images/icons/icon08.gif\" class=\"icon\" />";
                break;
            case 9:
                ThreadEmoticonImg = "<img src=\"Images/icons/icon09.gif\" class=\"icon\" />";
                break;
            case 10:
                ThreadEmoticonImg = "<img src=\"Images/icons/icon10.gif\" class=\"icon\" />";
                break;
            case 11:
                ThreadEmoticonImg = "<img src=\"Images/icons/icon11.gif\" class=\"icon\" />";
                break;
            case 12:
                ThreadEmoticonImg = "<img src=\"Images/icons/icon12.gif\" class=\"icon\" />";
                break;
            case 13:
                ThreadEmoticonImg = "<img src=\"Images/icons/icon13.gif\" class=\"icon\" />";
                break;
            case 14:
                ThreadEmoticonImg = "<img src=\"Images/icons/icon14.gif\" class=\"icon\" />";
                break;
            case 15:
                ThreadEmoticonImg = "<img src=\"Images/icons/icon15.gif\" class=\"icon\" />";
                break;
            case 16:
                ThreadEmoticonImg = "<img src=\"Images/icons/icon16.gif\" class=\"icon\" />";
                break;
            default:
                break;
        }

        return ThreadEmoticonImg;

    }

    private void Bind()
    {
        int fid = DataConverter.CLng(Request.QueryString["fid"]);
        DataTable dt = tll.SelectThreadsByIsTop(fid);
    }

    private void GetLocalTimespan()
    {
        // The offset is taken at the current moment, so daylight saving is included. Only whole
        // hours are kept, so +5:30 shows as GMT+5. Negative offsets carry their own minus sign,
        // and zero shows as GMT0.
        TimeSpan ts1 = TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now);
        int ts1h = ts1.Hours;
        string tempTs1;
        tempTs1 = "";
        if (ts1h > 0)
        {
            tempTs1 = "+";
        }
        string timespan = "GMT" + tempTs1 + ts1h;

        TimeSpan.Text = timespan + ", " + DateTime.Now + ",";
    }


    protected static string GetDayDiff(string MostDate)
    {

        // The gap is an absolute duration, so future dates are treated like past ones. Example: a
        // post at 23:50 read at 00:20 is 30 minutes old with Days 0, but the date differs, so it
        // shows 昨天 23:50.
        DateTime most = DataConverter.CDate(MostDate);
        string diff = null;


        System.TimeSpan startTime = new System.TimeSpan(most.Ticks);
        System.TimeSpan endTime = new System.TimeSpan(DateTime.Now.Ticks);
        System.TimeSpan diffTime = startTime.Subtract(endTime).Duration();
        // Within a day on the same date, the largest nonzero unit wins: hours, then minutes, then
        // seconds above 10. Ten seconds or less counts as 刚刚.
        if (diffTime.Days == 0)
        {
            if (System.DateTime.Now.Date != most.Date)
            {
                diff = " 昨天 " + most.ToShortTimeString();
            }
            else if (diffTime.Hours > 0)
            {
                diff = diffTime.Hours + " 小时前";
            }
            else if (diffTime.Minutes > 0)
            {
                diff = diffTime.Minutes + " 分钟前";
            }
            else if (diffTime.Seconds > 10)
            {
                diff = diffTime.Seconds + " 秒钟前";
            }
            else
            {
                diff = " 刚刚";
            }
        }
        else
        {
            // These checks are not exclusive; each later one overwrites the earlier text. A 1-day
            // gap gives 昨天 plus the time, 2 gives 前天, 3 to 6 give fixed text, and 12 gives " 12
            // 天前".
            if (diffTime.Days >= 1)
            {
                diff = " 昨天 " + most.ToShortTimeString();

            }
            if (diffTime.Days >= 2)
            {
                diff = " 前天 " + most.ToShortTimeString();

            }
            if (diffTime.Days >= 3)
            {
                diff = " 3 天前";
            }
            if (diffTime.Days >= 4)
            {
                diff = " 4 天前";
            }
            if (diffTime.Days >= 5)
            {
                diff = " 5 天前";
            }
            if (diffTime.Days >= 6)
            {
                diff = " 6 天前";
            }
            if (diffTime.Days >= 7)
            {
                diff = " " + diffTime.Days + " 天前";
            }
        }

        return diff;
    }
    /// <summary>
    /// 获取帖子类型
    /// </summary>
    /// <param name="category">帖子类型名称</param>
    /// <returns></returns>
    protected string getcategory(string category)
    {

        // The three named statuses get red, orange and green brackets, and null or empty gives an
        // empty string. Any other name is bracketed in #0099CC, so "abc" becomes [abc] in that
        // color.
        string newcategory = category;
        switch (category)
        {
            case "已答复":
                newcategory = "<font color='red'>[" + newcategory + "]</font>";
              break;
            case "有待解决":
             newcategory = "<font color='#FFA500'>[" + newcategory + "]</font>";
              break;
             case "以解决":
             newcategory = "<font color='Green'>[" + newcategory + "]</font>";
              break;
             case null:
             case "":
              newcategory = "";
              break;
            default:
                newcategory = "<font color='#0099CC'>[" + newcategory + "]</font>";
                break;
        }

        return newcategory;


    }

}
