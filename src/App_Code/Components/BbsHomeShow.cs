/*
 * The home-display settings section, deserialized by SiteConfig from the site's XML into these
 * three values.
 */
using System;

namespace EvreTix.Components
{
    /// <summary>
    /// 首页显示设置
    /// </summary>
    public class BbsHomeShow
    {
        public int BestOnline { get; set; }
        public DateTime BestOnlineTime { get; set; }
        public int DisplayMode { get; set; }
    }
}
