using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 论坛用户资料, kept in the users table.
    /// </summary>
    public class B_BBS_Users
    {
        public M_BBS_Users GetBBsUserByName(string userName)
        {
            return SqlHelper.ToModel<M_BBS_Users>(SqlHelper.ExecuteTable("SELECT * FROM Users WHERE UserName = @p0", userName));
        }
    }
}
