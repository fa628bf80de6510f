/*
 * Reads board groups from BBS_Groups, either all of them or one by GroupID.
 */
using System.Data;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 论坛分区
    /// </summary>
    public class B_BBS_Groups
    {
        public DataTable Select_All()
        {
            return SqlHelper.ExecuteTable("SELECT * FROM BBS_Groups ORDER BY GroupID");
        }

        public DataTable Select_All(int groupID)
        {
            return SqlHelper.ExecuteTable("SELECT * FROM BBS_Groups WHERE GroupID = @p0", groupID);
        }

        public M_BBS_Groups GetGroupByGID(int groupID)
        {
            // Maps the one-group query; an unknown id gives a new model with GroupID 0.
            return SqlHelper.ToModel<M_BBS_Groups>(Select_All(groupID));
        }
    }
}
