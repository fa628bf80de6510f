using System;
using System.Web;
using System.Web.Security;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 用户: the users and the sign-in state, a forms-authentication ticket cookie.
    /// </summary>
    public class B_User
    {
        /// <summary>
        /// The user whose stored MD5 password hash matches password, else an empty model.
        /// </summary>
        public M_UserInfo AuthenticateUser(string userName, string password)
        {
            string hash = FormsAuthentication.HashPasswordForStoringInConfigFile(password, "MD5");
            return SqlHelper.ToModel<M_UserInfo>(SqlHelper.ExecuteTable("SELECT * FROM Users WHERE UserName = @p0 AND UserPwd = @p1", userName, hash));
        }

        /// <summary>
        /// Signs the user in; "Day" keeps the cookie one day, any other value for the browser session.
        /// </summary>
        public void SetLoginState(M_UserInfo user, string saveType)
        {
            FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(1, user.UserName, DateTime.Now, DateTime.Now.AddDays(1), saveType == "Day", "");
            HttpCookie cookie = new HttpCookie(FormsAuthentication.FormsCookieName, FormsAuthentication.Encrypt(ticket));
            if (ticket.IsPersistent)
            {
                cookie.Expires = ticket.Expiration;
            }
            HttpContext.Current.Response.Cookies.Add(cookie);
        }

        /// <summary>
        /// The signed-in user, else an empty model.
        /// </summary>
        public M_UserInfo GetLogin()
        {
            HttpContext context = HttpContext.Current;
            return GetUserIDByUserName(context.Request.IsAuthenticated ? context.User.Identity.Name : "");
        }

        public bool CheckLogin()
        {
            return !GetLogin().IsNull;
        }

        /// <summary>
        /// Sends a signed-out visitor to the sign-in page, unless he is on it.
        /// </summary>
        public void CheckIsLogin()
        {
            if (!CheckLogin() && !HttpContext.Current.Request.Path.EndsWith("/login.aspx", StringComparison.OrdinalIgnoreCase))
            {
                HttpContext.Current.Response.Redirect("login.aspx");
            }
        }

        public void ClearCookie()
        {
            FormsAuthentication.SignOut();
        }

        /// <summary>
        /// How many users' names contain text; "" counts them all.
        /// </summary>
        public int GetUserNameListTotal(string text)
        {
            return SqlHelper.ExecuteInt("SELECT COUNT(*) FROM Users WHERE instr(UserName, @p0) > 0", text);
        }

        public M_UserInfo GetUserIDByUserName(string userName)
        {
            return SqlHelper.ToModel<M_UserInfo>(SqlHelper.ExecuteTable("SELECT * FROM Users WHERE UserName = @p0", userName));
        }

        public M_UserInfo GetUserBaseByuserid(int userID)
        {
            return SqlHelper.ToModel<M_UserInfo>(SqlHelper.ExecuteTable("SELECT * FROM Users WHERE UserID = @p0", userID));
        }
    }
}
