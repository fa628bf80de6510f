/*
 * Reads and writes BBS_Posts. A thread's first post is the row with ParentID 0, and every other
 * row of the thread is a reply, listed in PostID order for everyone or for one author.
 */
using System.Data;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 帖子: a thread's first post has ParentID 0, its replies carry that post's id.
    /// </summary>
    public class B_BBS_Posts
    {
        public M_BBS_Posts GetSelectZposts(int threadID)
        {
            // With no first post, ToModel gives a new model with PostID 0.
            return SqlHelper.ToModel<M_BBS_Posts>(SqlHelper.ExecuteTable("SELECT * FROM BBS_Posts WHERE ThreadID = @p0 AND ParentID = 0", threadID));
        }

        /// <summary>
        /// Stores the post and returns its new id.
        /// </summary>
        public int GetInsert(M_BBS_Posts post)
        {
            // last_insert_rowid() reads the id on the connection that did the insert. SqlHelper
            // opens a new connection for each call, so the SELECT must stay in this one command.
            return SqlHelper.ExecuteInt("INSERT INTO BBS_Posts (ThreadID, ParentID, Body, PostAuthor, PostDate) VALUES (@p0, @p1, @p2, @p3, @p4); SELECT last_insert_rowid()",
                post.ThreadID, post.ParentID, post.Body, post.PostAuthor, post.PostDate);
        }

        public DataTable GetPostByTid(int threadID)
        {
            return SqlHelper.ExecuteTable("SELECT * FROM BBS_Posts WHERE ThreadID = @p0 AND ParentID <> 0 ORDER BY PostID", threadID);
        }

        public DataTable GetPostByTidPts(int threadID, string postAuthor)
        {
            return SqlHelper.ExecuteTable("SELECT * FROM BBS_Posts WHERE ThreadID = @p0 AND ParentID <> 0 AND PostAuthor = @p1 ORDER BY PostID", threadID, postAuthor);
        }

        public int GetReplyCounts(int threadID, int postID)
        {
            // Counts the rows whose ParentID is postID, giving 0 when there are none.
            return SqlHelper.ExecuteInt("SELECT COUNT(*) FROM BBS_Posts WHERE ThreadID = @p0 AND ParentID = @p1", threadID, postID);
        }
    }
}
