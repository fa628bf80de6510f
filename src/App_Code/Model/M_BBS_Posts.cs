using System;

namespace EvreTix.Model
{
    /// <summary>
    /// 帖子: a thread's first post has ParentID 0, a reply the first post's PostID.
    /// </summary>
    public class M_BBS_Posts
    {
        public int PostID { get; set; }
        public int ThreadID { get; set; }
        public int ParentID { get; set; }
        public string Body { get; set; } = "";
        public string PostAuthor { get; set; } = "";
        public DateTime PostDate { get; set; }
    }
}
