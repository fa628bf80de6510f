using System.Web;

namespace EvreTix.Common
{
    /// <summary>
    /// Messages that end the response.
    /// </summary>
    public static class function
    {
        /// <summary>
        /// An alert with msg, then a move to url.
        /// </summary>
        public static void JsAlert(string msg, string url)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.Write("<meta charset=\"utf-8\" /><script type=\"text/javascript\">alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');location.href='" + HttpUtility.JavaScriptStringEncode(url) + "';</script>");
            response.End();
        }

        /// <summary>
        /// A page with the error message msg (HTML) and a link back to url.
        /// </summary>
        public static void WriteErrMsg(string msg, string url)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.Write("<html><head><meta charset=\"utf-8\" /><title>错误信息</title></head><body><h3>错误信息</h3><ul>" + msg + "</ul><p><a href=\"" + HttpUtility.HtmlAttributeEncode(url) + "\">返回</a></p></body></html>");
            response.End();
        }
    }
}
