using System.Data;
using EvreTix.Common;

namespace EvreTix.BLL
{
    /// <summary>
    /// 自定义广告: Title holds each ad's HTML.
    /// </summary>
    public class B_BBS_CustomAds
    {
        public DataTable Select_All()
        {
            return SqlHelper.ExecuteTable("SELECT * FROM BBS_CustomAds ORDER BY AdID");
        }
    }
}
