namespace EvreTix.Components
{
    /// <summary>
    /// 论坛高级设置: the banners' HTML.
    /// </summary>
    public class BbsAdvancedSet
    {
        public string TopRightBanner { get; set; }
        public string BottomPage { get; set; }
        public string PageTopBody { get; set; }
    }
}
