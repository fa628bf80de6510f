/*
 * Renders forum pages through a Visitor over the shared ForumSite and checks the HTML for board
 * templates, moderator lists, handling of missing or unknown ids, and thread paging. Each test
 * builds its own Visitor from the injected site, then asserts on exact markup fragments or on
 * regex matches over the page text.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ForumTests
{
    /// <summary>
    /// The rules and branches under the jobs.
    /// </summary>
    [Collection("forum")]
    public class RuleTests
    {
        /// <summary>
        /// xUnit supplies this through the constructor to every test class in the "forum"
        /// collection.
        /// </summary>
        private readonly ForumSite site;

        public RuleTests(ForumSite site)
        {
            this.site = site;
        }

        [Fact]
        public void BoardTemplatesMarkEmptyBoardsAndFillColumnLines()
        {
            string html = new Visitor(site).Page("Default.aspx");
            // An empty board must still render zero counts and 从未 in the last-post cell.
            Assert.Contains("<a href=\"ShowForum.aspx?fid=2\">空版块</a><em> (今日: 0)</em></h2></th><td class=\"forumnums\">0 / 0</td><td class=\"forumlast\">从未</td></tr>", html);
            // In the 33% column layout, an empty td follows the last board to complete the row.
            Assert.Contains("<th class=\"\" width=\"33%\"><h2><a href=\"ShowForum.aspx?fid=4\">C#</a><em> (今日: 0)</em></h2><p>主题: 0, 帖数: 0</p><p>无人发帖</p></th>\n<td></td></tr>", html);
            Assert.Contains("<a href=\"Thread.aspx?ThreadID=1&amp;FID=3\">网页问题</a>  三天前 <cite>admin</cite></p></th>", html);
        }

        [Fact]
        public void ModeratorsAreSplitOnBarsWithoutEmptyNames()
        {
            Visitor visitor = new Visitor(site);
            Assert.Contains("<p>版主：<a href=space.aspx?username=admin title=\"admin\">admin</a> <a href=space.aspx?username=%e5%bc%a0%e4%b8%89 title=\"张三\">张三</a> </p>", visitor.Page("Default.aspx"));
            Assert.Contains("版主: <a href=space.aspx?name=admin title=admin>admin</a> <a href=space.aspx?name=%e5%bc%a0%e4%b8%89 title=张三>张三</a> </p>", visitor.Page("ShowForum.aspx?fid=1"));
        }

        [Fact]
        public void MissingOrUnknownIdsGiveEmptyPagesNotErrors()
        {
            Visitor visitor = new Visitor(site);
            // The non-numeric id and the unknown id must both fall back to listing every group.
            foreach (string url in new[] { "Default.aspx?ghid=abc", "Default.aspx?ghid=99" })
            {
                string html = visitor.Page(url);
                Assert.Contains(">综合讨论</a>", html);
                Assert.Contains(">技术交流</a>", html);
            }
            // A missing fid or an unknown thread renders an empty title label instead of throwing.
            Assert.Contains("<span id=\"Label1\"></span>", visitor.Page("ShowForum.aspx"));
            Assert.Contains("<span id=\"lblTitle\"></span>", visitor.Page("Thread.aspx?ThreadID=99"));
        }

        [Fact]
        public void ThreadPagerLinksOnAMiddlePageKeepTheThread()
        {
            string html = new Visitor(site).Page("Thread.aspx?ThreadID=4&page=4&fid=1");
            // Page 4 must hold replies 031 through 040 in order, which matches ten replies per
            // page after the first three pages.
            Assert.Equal(Enumerable.Range(31, 10).Select(i => "回复0" + i), Regex.Matches(html, "回复\\d{3}").Select(m => m.Value));
            string[] links = Regex.Matches(html, "href='(Thread.aspx[^']*)'").Select(m => m.Groups[1].Value).ToArray();
            // The test expects exactly 28 pager links, and each must start with ThreadID=4 so that
            // paging stays within the thread.
            Assert.Equal(28, links.Length);
            Assert.All(links, link => Assert.StartsWith("Thread.aspx?ThreadID=4&", link));
        }
    }
}
