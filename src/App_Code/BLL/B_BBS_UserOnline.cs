/*
 * Tracks visitors in BBS_UserOnline, keyed by session id. FindSessionID tells whether a row
 * exists, so a caller inserts for a new session and updates a known one. The row count is the
 * number online.
 */
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 在线用户: one record a session.
    /// </summary>
    public class B_BBS_UserOnline
    {
        public bool FindSessionID(string sessionID)
        {
            return SqlHelper.ExecuteInt("SELECT COUNT(*) FROM BBS_UserOnline WHERE SessionID = @p0", sessionID) > 0;
        }

        public M_BBS_UserOnline FindbySessionID(string sessionID)
        {
            // An unknown session gives a new model with empty strings and zero ids.
            return SqlHelper.ToModel<M_BBS_UserOnline>(SqlHelper.ExecuteTable("SELECT * FROM BBS_UserOnline WHERE SessionID = @p0", sessionID));
        }

        public void GetInsert(M_BBS_UserOnline model)
        {
            // Inserts without checking, so running it for a known session gives that session a
            // second row.
            SqlHelper.ExecuteInt("INSERT INTO BBS_UserOnline (UserName, IPAddress, ForumID, ForumName, ThreadID, Topic, ComeTime, LastTime, SessionID) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                model.UserName, model.IPAddress, model.ForumID, model.ForumName, model.ThreadID, model.Topic, model.ComeTime, model.LastTime, model.SessionID);
        }

        public void GetUpdate(M_BBS_UserOnline model)
        {
            // SessionID, bound as @p8, only picks the row. Every other column is rewritten, and an
            // unknown session updates nothing.
            SqlHelper.ExecuteInt("UPDATE BBS_UserOnline SET UserName = @p0, IPAddress = @p1, ForumID = @p2, ForumName = @p3, ThreadID = @p4, Topic = @p5, ComeTime = @p6, LastTime = @p7 WHERE SessionID = @p8",
                model.UserName, model.IPAddress, model.ForumID, model.ForumName, model.ThreadID, model.Topic, model.ComeTime, model.LastTime, model.SessionID);
        }

        public int Select_AllCount()
        {
            return SqlHelper.ExecuteInt("SELECT COUNT(*) FROM BBS_UserOnline");
        }
    }
}
