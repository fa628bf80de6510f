/*
 * Returns every BBS_Links row, in LinkID order, as a DataTable.
 */
using System.Data;
using EvreTix.Common;

namespace EvreTix.BLL
{
    /// <summary>
    /// 友情链接
    /// </summary>
    public class B_BBS_Links
    {
        public DataTable Select_All()
        {
            return SqlHelper.ExecuteTable("SELECT * FROM BBS_Links ORDER BY LinkID");
        }
    }
}
