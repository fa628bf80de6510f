/*
 * One BBS_Forums row as SqlHelper maps it, with each property taking the column of its name. The
 * "" defaults keep strings non-null when a column is NULL or absent.
 */
using System;

namespace EvreTix.Model
{
    /// <summary>
    /// 论坛版块
    /// </summary>
    public class M_BBS_Forums
    {
        public int ForumID { get; set; }
        /// <summary>
        /// 0 marks a top board of its group; any other value is the parent board's ForumID.
        /// </summary>
        public int ParentID { get; set; }
        public string ForumName { get; set; } = "";
        public string ForumDescription { get; set; } = "";
        public string ForumRules { get; set; } = "";
        public string Moderated { get; set; } = "";
        public int DisplayMode { get; set; }
        public int TodayPosts { get; set; }
        public int TotalThreads { get; set; }
        public int TotalPosts { get; set; }
        public int MostRecentThreadID { get; set; }
        public string MostRecentPostSubject { get; set; } = "";
        public DateTime MostRecentPostDate { get; set; }
        public string MostRecentPostAuthor { get; set; } = "";
    }
}
