using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// The panel's start page: the login control while nobody is logged in, else the menu of the
/// modules that the login's role allows and the module named by ?m=.
/// </summary>
public partial class z_admin_Default : System.Web.UI.Page
{
    private static readonly Dictionary<string, string> moduleControls = new Dictionary<string, string>
    {
        { "articleslist", "ArticlesList" },
        { "contactlists", "ContactLists" },
        { "extenders", "ExtenderManager" },
        { "extender", "ExtenderLoader" },
        { "galleries", "Galleries" },
        { "mailsettings", "MailSettings" },
        { "modules", "ModuleManager" },
        { "weblinks", "WebLinks" },
        { "webusers", "WebUsers" },
    };

    private static readonly Dictionary<string, string> menuTitles = new Dictionary<string, string>
    {
        { "articleslist", "Articles Lists" },
        { "contactlists", "Contacts Lists" },
        { "extenders", "Extenders" },
        { "galleries", "Galleries" },
        { "mailsettings", "Mail Settings" },
        { "modules", "Modules" },
        { "weblinks", "Web Links" },
        { "webusers", "Web Users" },
    };

    private string[] allowedModules;

    protected void Page_Init(object sender, EventArgs e)
    {
        if (Session["zadmin_login"] == null)
        {
            phModule.Controls.Add(LoadControl("modules/AdminLogin.ascx"));
            return;
        }

        allowedModules = Session["zadmin_allowedmodules"].ToString().Split(';');
        string key = Request.QueryString["m"];
        if (key != null && moduleControls.ContainsKey(key) && allowedModules.Contains(key))
            phModule.Controls.Add(LoadControl("modules/" + moduleControls[key] + ".ascx"));
    }

    /// <summary>
    /// Built last, so that the menu shows what the module changed in this request.
    /// </summary>
    protected void Page_PreRender(object sender, EventArgs e)
    {
        if (allowedModules == null) return;

        foreach (KeyValuePair<string, string> item in menuTitles)
        {
            if (allowedModules.Contains(item.Key))
                addMenuLink(item.Value, "Default.aspx?m=" + item.Key);
        }

        if (!allowedModules.Contains("extender")) return;

        // ExtenderManager empties this cache when the extenders change.
        DataTable extenders = Session["extenders"] as DataTable;
        if (extenders == null)
            Session["extenders"] = extenders = ZAdmin.Extenders.GetExtenders(true);
        foreach (DataRow dr in extenders.Rows)
            addMenuLink(dr["title"].ToString(), "Default.aspx?m=extender&id=" + dr["id"]);
    }

    private void addMenuLink(string text, string url)
    {
        phMenu.Controls.Add(new HyperLink { Text = text, NavigateUrl = url });
        phMenu.Controls.Add(new LiteralControl(" | "));
    }
}
