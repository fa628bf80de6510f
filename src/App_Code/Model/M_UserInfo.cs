namespace EvreTix.Model
{
    /// <summary>
    /// 用户: IsNull marks the empty model that a lookup without a match returns.
    /// </summary>
    public class M_UserInfo
    {
        public int UserID { get; set; }
        public string UserName { get; set; } = "";
        public string UserFace { get; set; } = "";
        public bool IsNull
        {
            get { return UserID == 0; }
        }
    }
}
