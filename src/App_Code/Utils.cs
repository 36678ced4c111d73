using System.Web;
using System.Web.UI;

namespace Utils
{
    public static class JavaScript
    {
        public static void Alert(string message, Page page)
        {
            Register(page, "alert('" + HttpUtility.JavaScriptStringEncode(message) + "');");
        }

        public static void AlertAndRedirect(string message, string url, Page page)
        {
            Register(page, "alert('" + HttpUtility.JavaScriptStringEncode(message) + "'); window.location.href = '" +
                           HttpUtility.JavaScriptStringEncode(url) + "';");
        }

        private static void Register(Page page, string script)
        {
            page.ClientScript.RegisterStartupScript(page.GetType(), script, script, true);
        }
    }
}
