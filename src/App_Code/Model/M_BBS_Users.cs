/*
 * The profile columns of a Users row. A missing user reads as zeros, an empty name and
 * DateTime.MinValue.
 */
using System;

namespace EvreTix.Model
{
    /// <summary>
    /// 论坛用户资料
    /// </summary>
    public class M_BBS_Users
    {
        public string UserName { get; set; } = "";
        public int TotalPosts { get; set; }
        public int UserMoney { get; set; }
        public int Reputation { get; set; }
        public DateTime UserRegisterTime { get; set; }
    }
}
