/*
 * The basic-settings section of the site's XML, deserialized by SiteConfig into these three
 * strings.
 */
namespace EvreTix.Components
{
    /// <summary>
    /// 论坛基本设置
    /// </summary>
    public class BbsBasicSettingsConfig
    {
        public string ForumName { get; set; }
        public string MetaKeywords { get; set; }
        public string MetaDescription { get; set; }
    }
}
