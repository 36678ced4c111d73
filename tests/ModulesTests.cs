/*
 * Manages widget modules. It writes three .ascx controls into widgets/custom and binds them into
 * the file select. It then adds modules by name, sets published properties through the preview
 * page and checks the stored propertydata. Finally it deletes modules with and without their
 * files. Module ids are read from the ddlModules option values and reused in preview URLs and SQL.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace ZAdmin.Tests;

[Collection("site")]
public class ModulesTests
{
    private readonly SiteFixture site;

    public ModulesTests(SiteFixture site) => this.site = site;

    private string Widget(string name) => Path.Combine(site.SiteRoot, "widgets", "custom", name + ".ascx");

    private static async Task AddModule(WebFormsClient client, string name, string file)
    {
        client.Set("tbModuleName", name);
        client.Set("tbDescription", name + " description");
        client.Set("ddlAscx", file);
        await client.Post("btnAdd");
    }

    [Fact]
    public async Task AdministratorManagesModulesAndSetsPublishedProperties()
    {
        // Clock declares two published properties, a string and an int, so the preview page offers
        // Caption and Repeat fields and refuses an empty Repeat.
        File.WriteAllText(Widget("Clock"), "<%@ Control Language=\"C#\" %>\n<script runat=\"server\">\n" +
            "[PublishedProperty(true)] public string Caption { get; set; }\n" +
            "[PublishedProperty(true)] public int Repeat { get; set; }\n</script>\n<p>Widget says: <%= Caption %></p>");
        File.WriteAllText(Widget("Plain"), "<%@ Control Language=\"C#\" %><p>Plain widget</p>");
        File.WriteAllText(Widget("Spare"), "<%@ Control Language=\"C#\" %><p>Spare widget</p>");
        var client = await site.LoginAsAdmin();
        await client.Get("z-admin/Default.aspx?m=modules");
        // Binding reads the control files in the folder into ddlAscx.
        await client.Post("btnBindModules");
        Assert.Equal(new[] { "Clock", "Plain", "Spare" }, client.Options("ddlAscx"));

        await AddModule(client, "Clock module", "Clock");
        Assert.Equal(new[] { "Module added!" }, client.Alerts);
        await AddModule(client, "Plain module", "Plain");
        await AddModule(client, "PLAIN module", "Clock");
        // The name check ignores case, so PLAIN module clashes with Plain module.
        Assert.Equal(new[] { "Module name must be unique." }, client.Alerts);

        string clock = client.OptionValue("ddlModules", "Clock module");
        await client.Change("ddlModules", clock);
        Assert.Equal("Clock", client.Value("ddlAscx"));
        Assert.Contains("has published properties", client.Html);
        // The iframe src carries the module id and file name HTML-encoded, so & appears as &amp;
        // and is decoded before the request.
        string preview = Regex.Match(client.Html, "<iframe[^>]*src=\"([^\"]*)\"").Groups[1].Value;
        Assert.Equal($"modules/ModulePreview.aspx?module={clock}&amp;file=Clock", preview);

        await client.Get("z-admin/" + preview.Replace("&amp;", "&"));
        // Before any value is applied, Caption renders empty.
        Assert.Contains("Widget says: </p>", client.Html);
        client.Set("Caption", "Hello");
        client.Set("Repeat", "2");
        await client.Post("btnApply");
        Assert.Contains("Widget says: Hello", client.Html);
        client.Set("Caption", "Bye");
        client.Set("Repeat", "");
        await client.Post("btnApply");
        Assert.Equal(new[] { "Please enter valid value for Repeat." }, client.Alerts);
        // A refused apply leaves the last applied values in the preview.
        Assert.Contains("Widget says: Hello", client.Html);

        await client.Get("z-admin/Default.aspx?m=modules");
        await client.Change("ddlModules", clock);
        client.Set("tbModuleName", "Plain module");
        await client.Post("btnSave");
        Assert.Equal(new[] { "Module name must be unique." }, client.Alerts);
        client.Set("tbModuleName", "Clock widget");
        await client.Post("btnSave");
        Assert.Equal(new[] { "Module changed!" }, client.Alerts);
        // The applied values are stored in propertydata as name=value pairs joined by &, and they
        // survive the rename.
        Assert.Equal("Clock widget|Caption=Hello&Repeat=2", site.Sql($"SELECT name, propertydata FROM modules WHERE id = {clock}"));

        await client.Get("z-admin/" + preview.Replace("&amp;", "&"));
        Assert.Equal("Hello", client.Value("Caption"));
        Assert.Contains("Widget says: Hello", client.Html);

        await client.Get("z-admin/Default.aspx?m=modules");
        await client.Change("ddlModules", client.OptionValue("ddlModules", "Plain module"));
        await client.Post("btnDelete");
        Assert.Equal(new[] { "Clock widget" }, client.Options("ddlModules"));
        // btnDelete removes the module row but leaves its control file.
        Assert.True(File.Exists(Widget("Plain")));
        await AddModule(client, "Clock copy", "Clock");
        await client.Change("ddlModules", client.OptionValue("ddlModules", "Clock copy"));
        await client.Post("btnDeleteAll");
        Assert.True(File.Exists(Widget("Clock"))); // Clock widget still uses it
        await client.Change("ddlAscx", "Plain"); // changed, not saved
        // btnDeleteAll uses the module's stored file, Clock, not the unsaved select, and deletes
        // Clock once no module uses it.
        await client.Post("btnDeleteAll");
        Assert.Empty(client.Options("ddlModules"));
        Assert.False(File.Exists(Widget("Clock")));

        client.Set("ddlAscx", "Spare");
        // btnDelModule deletes the chosen control file directly, leaving Plain as the only file
        // listed.
        await client.Post("btnDelModule");
        Assert.Equal(new[] { "Plain" }, client.Options("ddlAscx"));
        Assert.False(File.Exists(Widget("Spare")));
    }
}
