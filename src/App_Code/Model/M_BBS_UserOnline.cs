/*
 * One BBS_UserOnline row. B_BBS_UserOnline writes every property, and its update matches the row
 * by SessionID. The two times bind as yyyy-MM-dd HH:mm:ss text.
 */
using System;

namespace EvreTix.Model
{
    /// <summary>
    /// 在线用户: one record a session.
    /// </summary>
    public class M_BBS_UserOnline
    {
        public string SessionID { get; set; } = "";
        public string UserName { get; set; } = "";
        public string IPAddress { get; set; } = "";
        public int ForumID { get; set; }
        public string ForumName { get; set; } = "";
        public int ThreadID { get; set; }
        public string Topic { get; set; } = "";
        public DateTime ComeTime { get; set; }
        public DateTime LastTime { get; set; }
    }
}
