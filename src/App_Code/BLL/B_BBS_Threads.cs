/*
 * Queries BBS_Threads. Lists come newest first through a shared ORDER BY suffix. The category
 * suffix binds type as @p1, so its callers pass forumID, then type.
 */
using System;
using System.Data;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 论坛主题. A category type of "全部" stands for every category.
    /// </summary>
    public class B_BBS_Threads
    {
        /// <summary>
        /// ThreadID DESC breaks ties between equal PostTime values, so paged results keep one fixed
        /// order.
        /// </summary>
        private const string Newest = " ORDER BY PostTime DESC, ThreadID DESC";
        /// <summary>
        /// Passing 全部 makes the first test true for every row; any other value keeps only rows with
        /// that Category.
        /// </summary>
        private const string OfCategory = " AND (@p1 = '全部' OR Category = @p1)";

        public M_BBS_Threads GetSelect(int threadID)
        {
            return SqlHelper.ToModel<M_BBS_Threads>(SqlHelper.ExecuteTable("SELECT * FROM BBS_Threads WHERE ThreadID = @p0", threadID));
        }

        public DataTable GetFiveThreads()
        {
            return SqlHelper.ExecuteTable("SELECT * FROM BBS_Threads" + Newest + " LIMIT 5");
        }

        /// <summary>
        /// The threads posted from startTime to endTime, two dates in the server's culture.
        /// </summary>
        public DataTable SelectCountByTime(string startTime, string endTime)
        {
            // DateTime.Parse throws FormatException on text it cannot read. The bound dates take
            // SqlHelper's yyyy-MM-dd HH:mm:ss form, and BETWEEN includes both ends.
            return SqlHelper.ExecuteTable("SELECT ThreadID FROM BBS_Threads WHERE PostTime BETWEEN @p0 AND @p1", DateTime.Parse(startTime), DateTime.Parse(endTime));
        }

        public void AddThreadTotalReplies(int threadID)
        {
            // One UPDATE does the increment in the database; an unknown id changes no row.
            SqlHelper.ExecuteInt("UPDATE BBS_Threads SET TotalReplies = TotalReplies + 1 WHERE ThreadID = @p0", threadID);
        }

        public void AddThreadTotalViews(int threadID)
        {
            SqlHelper.ExecuteInt("UPDATE BBS_Threads SET TotalViews = TotalViews + 1 WHERE ThreadID = @p0", threadID);
        }

        public DataTable Select_All(int forumID)
        {
            return SqlHelper.ExecuteTable("SELECT * FROM BBS_Threads WHERE ForumID = @p0" + Newest, forumID);
        }

        public DataTable SelectThreadsByIsTop(int forumID)
        {
            return SqlHelper.ExecuteTable("SELECT * FROM BBS_Threads WHERE ForumID = @p0 AND ThreadTop = 1" + Newest, forumID);
        }

        public int SelectCount(int forumID, string type)
        {
            // Uses the same board and category filter as Select_AllByPage, but counts sticky and
            // other threads together.
            return SqlHelper.ExecuteInt("SELECT COUNT(*) FROM BBS_Threads WHERE ForumID = @p0" + OfCategory, forumID, type);
        }

        /// <summary>
        /// Page page (from 1, 40 a page) of the board's threads whose ThreadTop is top, newest first.
        /// </summary>
        public DataTable Select_AllByPage(int forumID, int page, int top, string type)
        {
            // Parameters bind in order: forumID as @p0, type as @p1, top as @p2 and the offset as
            // @p3. Page 1 gives offset 0; page 3 gives 80, which is rows 81 to 120.
            return SqlHelper.ExecuteTable("SELECT * FROM BBS_Threads WHERE ForumID = @p0" + OfCategory + " AND ThreadTop = @p2" + Newest + " LIMIT 40 OFFSET @p3", forumID, type, top, (page - 1) * 40);
        }
    }
}
