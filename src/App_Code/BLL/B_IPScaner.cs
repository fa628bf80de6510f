using System.Web;

namespace EvreTix.BLL
{
    public class B_IPScaner
    {
        /// <summary>
        /// The client's address of the current request.
        /// </summary>
        public string GetWebIp()
        {
            return HttpContext.Current.Request.UserHostAddress;
        }
    }
}
