/*
 * A BBS_Threads row as SqlHelper maps it, without ThreadID. ThreadTop 1 is what
 * SelectThreadsByIsTop treats as sticky.
 */
namespace EvreTix.Model
{
    /// <summary>
    /// 论坛主题
    /// </summary>
    public class M_BBS_Threads
    {
        public string Topic { get; set; } = "";
        public string Description { get; set; } = "";
        public string PostAuthor { get; set; } = "";
        public int IsLocked { get; set; }
        public int ThreadTop { get; set; }
        public int IsVote { get; set; }
        public int IsGood { get; set; }
        public int TotalReplies { get; set; }
        public int ThreadEmoticonID { get; set; }
    }
}
