/*
 * On the first request Page_Init copies the module's saved data into the session. On every request
 * it loads the widget, finds its published properties, builds their text boxes and applies the
 * session values to the widget. The controls are rebuilt in Init each time so that posted text
 * reaches the boxes before the Apply click reads them. btnApply_Click checks every value before
 * changing anything, then writes the values to the widget and to the session.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Shows the widget ?file= of the module ?module= with a text box for each of its published
/// properties. The module's saved property data fills them; Apply sets them on the widget and
/// keeps them in Session["ModulePropertyData"], which ModuleManager stores when it saves.
/// The data is a query string: Name=value&amp;Other=value.
/// </summary>
public partial class z_admin_modules_ModulePreview : System.Web.UI.Page
{
    /// <summary>
    /// Both fields are set in Page_Init on every request and read by btnApply_Click later in the
    /// same request.
    /// </summary>
    private Control widget;
    private List<PropertyInfo> publishedProperties;

    protected void Page_Init(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string data = "";
            foreach (DataRow dr in ZAdmin.Modules.GetModules().Rows)
            {
                // Ids are compared as text; when no row matches, data stays empty and the boxes
                // start blank.
                if (dr["id"].ToString() == Request.QueryString["module"])
                    data = dr["propertydata"].ToString();
            }
            Session["ModulePropertyData"] = data;
        }

        widget = LoadControl("~/widgets/custom/" + Request.QueryString["file"] + ".ascx");
        phWidget.Controls.Add(widget);

        // A property counts only if it has a PublishedProperty attribute, inherited ones included,
        // with IsPublished true.
        publishedProperties = new ReflectionEase.Sniffer(widget).GetPublicProperties()
            .Where(p => p.GetCustomAttributes(typeof(PublishedProperty), true).Cast<PublishedProperty>().Any(a => a.IsPublished))
            .ToList();
        NameValueCollection values = HttpUtility.ParseQueryString(Session["ModulePropertyData"].ToString());
        foreach (PropertyInfo property in publishedProperties)
        {
            phProperties.Controls.Add(new LiteralControl("<p>" + property.Name + "<br />"));
            // The box ID is the property name, which btnApply_Click uses to find it again; a name
            // missing from the data gives null, shown as an empty box.
            phProperties.Controls.Add(new TextBox { ID = property.Name, Text = values[property.Name] });
            phProperties.Controls.Add(new LiteralControl("</p>"));
            if (values[property.Name] != null)
                setProperty(property, values[property.Name]);
        }
    }

    protected void btnApply_Click(object sender, EventArgs e)
    {
        // ParseQueryString("") gives the collection whose ToString writes URL-encoded Name=value
        // pairs joined by &.
        NameValueCollection values = HttpUtility.ParseQueryString("");
        foreach (PropertyInfo property in publishedProperties)
        {
            string value = ((TextBox)phProperties.FindControl(property.Name)).Text.Trim();
            // The conversion is only a check: "12a" for an int property throws, so the alert shows
            // and nothing is applied or saved.
            try { Convert.ChangeType(value, property.PropertyType); }
            catch (Exception)
            {
                Utils.JavaScript.Alert("Please enter valid value for " + property.Name + ".", this);
                return;
            }
            values[property.Name] = value;
        }
        foreach (PropertyInfo property in publishedProperties)
            setProperty(property, values[property.Name]);
        Session["ModulePropertyData"] = values.ToString();
    }

    private void setProperty(PropertyInfo property, string value)
    {
        // Turns the text into the property's type, e.g. "5" into 5 for an int property, using the
        // current culture.
        property.SetValue(widget, Convert.ChangeType(value, property.PropertyType), null);
    }
}
