/*
 * Checks the forum's jobs end to end. Each test makes fresh Visitors against the one shared
 * ForumSite and asserts exact HTML fragments, redirects and cookies, or reads the database through
 * site.Sql. The tests share one database and xUnit fixes no order among them. So the reply tests
 * write to different threads, and the view test compares counts before and after.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace ForumTests
{
    /// <summary>
    /// One test a job of the forum, through its pages.
    /// </summary>
    [Collection("forum")]
    public class JobTests
    {
        private readonly ForumSite site;

        public JobTests(ForumSite site)
        {
            this.site = site;
        }

        [Fact]
        public void HomeShowsGroupsBoardsNewestThreadsLinksAdsAndTotals()
        {
            string html = new Visitor(site).Page("Default.aspx");
            Assert.Contains("<div class=\"mainbox list\"><h3><a href=\"Default.aspx?ghid=1\">综合讨论</a></h3>", html);
            Assert.Contains("<div class=\"mainbox forumlist\"><h3><a href=\"Default.aspx?ghid=2\">技术交流</a></h3>", html);
            Assert.Contains("<a href=\"ShowForum.aspx?fid=1\">灌水区</a>", html);
            Assert.Contains("<th class=\"new\" width=\"33%\"><h2><a href=\"ShowForum.aspx?fid=3\">Web开发</a>", html);
            // Board 5 is a sub-board (see the board test) and must not appear, because the home
            // page lists top boards only.
            Assert.DoesNotContain("子版块", html);
            Assert.Contains("<td class=\"forumnums\">7 / 12</td><td class=\"forumlast\"><a href=\"Thread.aspx?ThreadID=1&amp;FID=1\">置顶帖</a><br /><cite>admin 2 小时前</cite></td>", html);
            // Collects the thread ids of the newest list in page order: five of them, newest
            // first, as GetFiveThreads returns them.
            string[] newest = Regex.Matches(html, "<li><a href=\"Thread.aspx\\?ThreadID=(\\d+)&amp;FID=\\d+\">").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(new[] { "8", "6", "5", "4", "3" }, newest);
            Assert.Contains("<a href=\"http://example.org/\">示例链接</a>", html);
            Assert.Contains("<td align=\"center\" style=\"width:33%;\"><b>广告一</b></td>", html);
            Assert.Contains("<span id=\"UserTotal\">3</span>", html);
            Assert.Contains("<span id=\"lblNum\">48</span>", html);
            Assert.Contains("<span id=\"lblBeforeNum\">1</span>", html);
            // The online count is matched by pattern rather than a number, because sessions from
            // other tests can add rows to BBS_UserOnline.
            Assert.Matches("当前在线 [1-9]\\d* 人, 最高记录 128 人", html);
        }

        [Fact]
        public void GroupLinkListsOnlyThatGroup()
        {
            string html = new Visitor(site).Page("Default.aspx?ghid=2");
            Assert.Contains("<div class=\"mainbox list\"><h3><a href=\"Default.aspx?ghid=2\">技术交流</a></h3>", html);
            Assert.Contains(">Web开发</a>", html);
            Assert.DoesNotContain("综合讨论", html);
            Assert.DoesNotContain(">灌水区</a>", html);
        }

        [Fact]
        public void SignOutDropsTheSignInState()
        {
            Visitor visitor = new Visitor(site);
            // The sign-in response is not read; its cookies alone carry the sign-in state into
            // later requests.
            visitor.SignIn("admin", "secret");
            Assert.Contains("欢迎你,admin", visitor.Page("Default.aspx"));

            // Button1 is the sign-out button. Sign-out answers with a 302, which Visitor does not
            // follow.
            HttpResponseMessage response = visitor.PostBack("Default.aspx", ("Button1", "退出"));
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            string html = visitor.Page("Default.aspx");
            Assert.Contains("<a href='login.aspx?action=login'>登录</a>", html);
            Assert.DoesNotContain("name=\"Button1\"", html);
        }

        [Fact]
        public void SignInWithTheRightPasswordWelcomesAndWithAWrongOneShowsTheError()
        {
            Visitor visitor = new Visitor(site);
            Assert.Contains("name=\"password1\"", visitor.Page("login.aspx"));

            // A wrong password gives an error page shaped like function.WriteErrMsg's output, with
            // status 200, the message in an li element and a back link to login.aspx.
            string error = Visitor.Read(visitor.SignIn("admin", "wrong"));
            Assert.Contains("<li>用户名或密码错误！</li>", error);
            Assert.Contains("href=\"/Forum/login.aspx\"", error);
            Assert.Contains("<a href='login.aspx?action=login'>登录</a>", visitor.Page("Default.aspx"));

            HttpResponseMessage response = visitor.SignIn("admin", "secret");
            // Only the last path segment of Location is compared, so a relative or an absolute
            // redirect to Default.aspx both pass.
            Assert.Equal("Default.aspx", response.Headers.Location.OriginalString.Split('/').Last());
            Cookie cookie = visitor.Cookies.GetAllCookies().Single(c => c.Name == "ForumLogin");
            // SetLoginState sets Expires, one day ahead, only on a persistent ticket saved with
            // "Day". The 23-to-25-hour window allows for timing drift between the server and the
            // test.
            Assert.InRange(cookie.Expires, DateTime.Now.AddHours(23), DateTime.Now.AddHours(25));
            Assert.Contains("<span id=\"Label1\">欢迎你,admin</span>", visitor.Page("Default.aspx"));
        }

        [Fact]
        public void BoardShowsStickyAndPagedThreadsByCategoryWithItsSubBoards()
        {
            Visitor visitor = new Visitor(site);
            string first = visitor.Page("ShowForum.aspx?fid=6");
            // Board 6 is paged. Page one must hold its sticky thread, 8, and threads 01 to 40,
            // since Select_AllByPage takes 40 a page.
            Assert.Contains("<tr class=\"sticky\"><td><img src=\"Themes/default/pin_3.gif\" class=\"icon\" />", first);
            Assert.Contains("<font color='#0099CC'>[公告]</font></a> <a href=\"Thread.aspx?ThreadID=8&amp;FID=6\">分页置顶</a>", first);
            Assert.Contains("分页主题01", first);
            Assert.Contains("分页主题40", first);
            Assert.DoesNotContain("分页主题41", first);
            // The link to page two carries type=全部 in UTF-8 percent encoding, so the next page
            // keeps the every-category filter.
            Assert.Contains("<a href='ShowForum.aspx?page=2&fid=6&type=%e5%85%a8%e9%83%a8'>2</a>", first);
            Assert.DoesNotContain("id=\"modarea\"", first);

            string second = visitor.Page("ShowForum.aspx?page=2&fid=6&type=%e5%85%a8%e9%83%a8");
            Assert.Contains("分页主题41", second);
            Assert.DoesNotContain("分页主题40", second);
            Assert.DoesNotContain("分页置顶", second);

            string answered = visitor.Page("ShowForum.aspx?fid=6&type=" + WebUtility.UrlEncode("已答复"));
            // Filtering on 已答复 must leave threads 10, 20, 30 and 40, in that order, each with the
            // red category label.
            Assert.Equal(new[] { "10", "20", "30", "40" }, Regex.Matches(answered, "分页主题(\\d+)").Select(m => m.Groups[1].Value));
            Assert.Contains("<font color='red'>[已答复]</font>", answered);

            string board = visitor.Page("ShowForum.aspx?fid=1");
            Assert.Contains("<h3><a href=\"ShowForum.aspx?fid=1\">灌水区</a></h3>", board);
            Assert.Contains("<a href=\"ShowForum.aspx?fid=5\">子版块</a>", board);
            Assert.Contains("<div id=\"modarea\"><h3>版规</h3>不许骂人</div>", board);
            Assert.Contains("版块介绍: 随便聊聊", board);
            // On sub-board 5, the path names parent board 1 first.
            Assert.Contains("<a href=ShowForum.aspx?fid=1>灌水区</a> » <a href=ShowForum.aspx?fid=5>子版块</a> » 帖子列表", visitor.Page("ShowForum.aspx?fid=5"));
        }

        [Fact]
        public void ThreadShowsFirstPostRepliesAndProfilesCountsTheViewAndPages()
        {
            Visitor visitor = new Visitor(site);
            // TotalViews is read before and after, since other tests may already have viewed
            // thread 1. One page load must add exactly one.
            string views = site.Sql("SELECT TotalViews FROM BBS_Threads WHERE ThreadID = 1");
            string html = visitor.Page("Thread.aspx?ThreadID=1&FID=1");
            Assert.Equal(int.Parse(views) + 1, int.Parse(site.Sql("SELECT TotalViews FROM BBS_Threads WHERE ThreadID = 1")));
            Assert.Contains("<a href=\"ShowForum.aspx?fid=1\">灌水区</a> » 置顶帖", html);
            // The < and > in the description and the replies must reach the page as entities.
            Assert.Contains("<span id=\"lblCont\">帖子说明: List&lt;T&gt; 的用法</span>", html);
            Assert.Contains("<span id=\"lblBody\">楼主正文1</span>", html);
            // Checks the first post's author block: face image, post count, money and reputation
            // from the author's Users row, and a registration date in whatever format the server's
            // culture uses.
            Assert.Contains("<img src=\"Images/face/admin.gif\" alt=\"\" />", html);
            Assert.Contains("<span id=\"lblTotalPosts\">12</span> 金钱: <span id=\"lblUserMoney\">300</span> 声望: <span id=\"lblReputation\">5</span>", html);
            Assert.Matches("<span id=\"lblUserRegisterTime\">[^<]*2009[^<]*</span>", html);
            Assert.Contains("<p>帖子: 3 金钱: 10 声望: 1</p>", html);
            Assert.Contains("<div class=\"body\">张三的回复: 用 List&lt;int&gt;</div>", html);
            Assert.Contains("<div class=\"body\">楼主的回复</div>", html);

            // LbtnLookLz is a link button, so its postback names it in __EVENTTARGET. Afterwards
            // only the thread author's replies remain, with a 显示全部 link back.
            string onlyAuthor = Visitor.Read(visitor.PostBack("Thread.aspx?ThreadID=1&FID=1", ("__EVENTTARGET", "LbtnLookLz")));
            Assert.Contains(">显示全部</a>", onlyAuthor);
            Assert.Contains("楼主的回复", onlyAuthor);
            Assert.DoesNotContain("张三的回复", onlyAuthor);

            string page2 = visitor.Page("Thread.aspx?ThreadID=3&page=2&fid=1");
            // Thread 3 pages replies ten at a time, so page 2 must hold 回复011 through 回复020, in
            // order.
            Assert.Equal(Enumerable.Range(11, 10).Select(i => "回复0" + i), Regex.Matches(page2, "回复\\d{3}").Select(m => m.Value));
        }

        [Fact]
        public void QuickReplyIsStoredAndCountedRefusedOnALockedThreadAndSendsVisitorsToSignIn()
        {
            Visitor visitor = new Visitor(site);
            // A signed-out reply is not stored; the answer is a 302 to login.aspx.
            HttpResponseMessage signedOut = visitor.PostBack("Thread.aspx?ThreadID=5&FID=1", ("txtNew", "未登录的回复"), ("Button1", "发表回复"));
            Assert.Equal(HttpStatusCode.Found, signedOut.StatusCode);
            Assert.EndsWith("/Forum/login.aspx", signedOut.Headers.Location.OriginalString);

            visitor.SignIn("张三", "secret");
            // On success the answer is a JsAlert script in a 200 page that moves back to the
            // thread.
            string stored = Visitor.Read(visitor.PostBack("Thread.aspx?ThreadID=5&FID=1", ("txtNew", "快速回复内容"), ("Button1", "发表回复")));
            Assert.Contains("alert('回复成功！');location.href='Thread.aspx?ThreadID=5", stored);
            Assert.Equal("5|张三", site.Sql("SELECT ParentID, PostAuthor FROM BBS_Posts WHERE ThreadID = 5 AND Body = '快速回复内容'"));
            // Exactly one reply is counted, so no other test may reply to thread 5.
            Assert.Equal("1", site.Sql("SELECT TotalReplies FROM BBS_Threads WHERE ThreadID = 5"));
            Assert.Contains("快速回复内容", visitor.Page("Thread.aspx?ThreadID=5&FID=1"));

            // Thread 2 is locked: the answer says 本帖被锁定, and the first post stays its only post.
            string locked = Visitor.Read(visitor.PostBack("Thread.aspx?ThreadID=2&FID=1", ("txtNew", "锁定帖的回复"), ("Button1", "发表回复")));
            Assert.Contains("本帖被锁定", locked);
            Assert.Equal("1", site.Sql("SELECT COUNT(*) FROM BBS_Posts WHERE ThreadID = 2"));
        }

        [Fact]
        public void ReplyPageSendsVisitorsToSignInStoresTheReplyAndRefusesALockedThread()
        {
            Visitor visitor = new Visitor(site);
            // Topic.aspx sends a signed-out visitor to sign in on a plain GET, before any post.
            HttpResponseMessage signedOut = visitor.Get("Topic.aspx?fid=1&ThreadID=6");
            Assert.Equal(HttpStatusCode.Found, signedOut.StatusCode);
            Assert.EndsWith("/Forum/login.aspx", signedOut.Headers.Location.OriginalString);

            visitor.SignIn("admin", "secret");
            Assert.Contains("<a href=\"ShowForum.aspx?fid=1\">灌水区</a> » 发表回复", visitor.Page("Topic.aspx?fid=1&ThreadID=6"));
            string stored = Visitor.Read(visitor.PostBack("Topic.aspx?fid=1&ThreadID=6", ("TxtBody", "回复页的回复"), ("postsubmit", "发表回复")));
            Assert.Contains("alert('回贴成功！')", stored);
            Assert.Equal("6|admin", site.Sql("SELECT ParentID, PostAuthor FROM BBS_Posts WHERE ThreadID = 6 AND Body = '回复页的回复'"));
            // Thread 6 must end with one reply and one view, so no other test may touch it.
            Assert.Equal("1|1", site.Sql("SELECT TotalReplies, TotalViews FROM BBS_Threads WHERE ThreadID = 6"));

            string locked = Visitor.Read(visitor.PostBack("Topic.aspx?fid=1&ThreadID=2", ("TxtBody", "锁定帖的回复"), ("postsubmit", "发表回复")));
            Assert.Contains("本帖被锁定", locked);
            Assert.Equal("1", site.Sql("SELECT COUNT(*) FROM BBS_Posts WHERE ThreadID = 2"));
        }

        [Fact]
        public void OnlineRecordIsOneRowASessionUpdatedWithTheLastPage()
        {
            Visitor visitor = new Visitor(site);
            visitor.SignIn("admin", "secret");
            visitor.Page("ShowForum.aspx?fid=1");
            // The session cookie is the BBS_UserOnline key; its value goes straight into the SQL
            // text run by sqlite3.
            string session = visitor.Cookies.GetAllCookies().Single(c => c.Name == "ASP.NET_SessionId").Value;
            // Expects one row for the session, holding the board last visited, the loopback
            // address and the signed-in user. A second row for the session would make COUNT 2.
            Assert.Equal("1|1|灌水区|127.0.0.1|admin", site.Sql("SELECT COUNT(*), ForumID, ForumName, IPAddress, UserName FROM BBS_UserOnline WHERE SessionID = '" + session + "'"));
        }
    }
}
