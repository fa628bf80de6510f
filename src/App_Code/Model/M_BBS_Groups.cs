namespace EvreTix.Model
{
    /// <summary>
    /// 论坛分区
    /// </summary>
    public class M_BBS_Groups
    {
        public int GroupID { get; set; }
    }
}
