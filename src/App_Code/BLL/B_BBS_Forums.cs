/*
 * Reads boards from BBS_Forums. A group's top boards are the rows with ParentID 0, and a board's
 * children are the rows whose ParentID is its ForumID. Both lists come in ForumID order.
 */
using System.Collections.Generic;
using System.Data;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 论坛版块
    /// </summary>
    public class B_BBS_Forums
    {
        public M_BBS_Forums GetSelect(int forumID)
        {
            // No matching row gives a new M_BBS_Forums, with ForumID 0 and empty strings.
            return SqlHelper.ToModel<M_BBS_Forums>(SqlHelper.ExecuteTable("SELECT * FROM BBS_Forums WHERE ForumID = @p0", forumID));
        }

        /// <summary>
        /// The group's top boards.
        /// </summary>
        public DataTable GetSelectByGroupID(int groupID)
        {
            return SqlHelper.ExecuteTable("SELECT * FROM BBS_Forums WHERE GroupID = @p0 AND ParentID = 0 ORDER BY ForumID", groupID);
        }

        /// <summary>
        /// The boards under the board id.
        /// </summary>
        public IList<M_BBS_Forums> GetListByGroupID(int id)
        {
            return SqlHelper.ToList<M_BBS_Forums>(SqlHelper.ExecuteTable("SELECT * FROM BBS_Forums WHERE ParentID = @p0 ORDER BY ForumID", id));
        }
    }
}
