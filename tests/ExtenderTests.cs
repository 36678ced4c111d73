/*
 * Drives the extender admin pages end to end with a logged-in WebFormsClient. It writes .ascx
 * files into the copied site's z-admin/extenders folder and registers them by title. It then
 * opens, disables and deletes them, checking both the page HTML and the extenders table through
 * the shared SiteFixture. All classes share one site and one database, so each test uses its own
 * titles and reads ids back with SQL instead of assuming them.
 */
using Xunit;

namespace ZAdmin.Tests;

[Collection("site")]
public class ExtenderTests
{
    private readonly SiteFixture site;

    public ExtenderTests(SiteFixture site) => this.site = site;

    /// <summary>
    /// Path of an extender control file in the copied site; the same name, without .ascx, is what
    /// gets posted as the ddlAscx value.
    /// </summary>
    private string Extender(string name) => Path.Combine(site.SiteRoot, "z-admin", "extenders", name + ".ascx");

    /// <summary>
    /// Loads the list page first so that the form fields come from a fresh page and not from the
    /// previous post.
    /// </summary>
    private static async Task Register(WebFormsClient client, string title, string ascx)
    {
        await client.Get("z-admin/Default.aspx?m=extenders");
        client.Set("tbName", title);
        client.Set("ddlAscx", ascx);
        await client.Post("btnAdd");
    }

    [Fact]
    public async Task AdministratorRegistersOpensDisablesAndDeletesAnExtender()
    {
        File.WriteAllText(Extender("Hello"), "<%@ Control Language=\"C#\" %><p>Hello from the extender</p>");
        var client = await site.LoginAsAdmin();
        await Register(client, "", "Hello");
        Assert.Equal(new[] { "Please enter Extender title." }, client.Alerts);

        await Register(client, "Greeter", "Hello");
        Assert.Equal(new[] { "Extender added!" }, client.Alerts);
        await client.Get("z-admin/Default.aspx");
        string id = site.Sql("SELECT id FROM extenders WHERE title = 'Greeter'");
        Assert.Contains($">Greeter</a>", client.Html);
        // A registered, enabled extender renders the control's own markup on its page.
        await client.Get($"z-admin/Default.aspx?m=extender&id={id}");
        Assert.Contains("Hello from the extender", client.Html);

        await client.Get("z-admin/Default.aspx?m=extenders");
        await client.Change("ddlExtender", id);
        client.Check("cbDisabled", true);
        await client.Post("btnSave");
        Assert.Equal(new[] { "Extender saved!" }, client.Alerts);
        await client.Get("z-admin/Default.aspx?m=extenders");
        // Disabling an extender removes its menu link and stops its page from rendering the
        // control.
        Assert.DoesNotContain(">Greeter</a>", client.Html);
        await client.Get($"z-admin/Default.aspx?m=extender&id={id}");
        Assert.DoesNotContain("Hello from the extender", client.Html);

        File.WriteAllText(Extender("Other"), "<%@ Control Language=\"C#\" %>");
        await Register(client, "Greeter copy", "Hello");
        string copy = site.Sql("SELECT id FROM extenders WHERE title = 'Greeter copy'");
        await client.Change("ddlExtender", copy);
        // Greeter and Greeter copy both point at Hello.ascx here.
        await client.Post("btnDelete");
        Assert.True(File.Exists(Extender("Hello"))); // Greeter still uses it

        await client.Get("z-admin/Default.aspx?m=extenders");
        await client.Change("ddlExtender", id);
        Assert.True(client.Checked("cbDisabled"));
        client.Set("ddlAscx", "Other"); // changed, not saved
        await client.Post("btnDelete");
        Assert.Equal(new[] { "Extender deleted!" }, client.Alerts);
        // Delete uses the stored file of the selected extender (Hello), not the unsaved ddlAscx
        // choice, and removes that file once no other row uses it.
        Assert.False(File.Exists(Extender("Hello")));
        Assert.True(File.Exists(Extender("Other")));
        // sqlite3 prints nothing for a missing row, so an empty string shows that the row is gone.
        Assert.Equal("", site.Sql($"SELECT id FROM extenders WHERE id = {id}"));
    }

    [Fact]
    public async Task AnExtenderThatDoesNotCompileOpensAsALoadError()
    {
        File.WriteAllText(Extender("Broken"), "<%@ Control Language=\"C#\" %><% int x = \"text\"; %>");
        var client = await site.LoginAsAdmin();
        await Register(client, "Broken one", "Broken");
        string id = site.Sql("SELECT id FROM extenders WHERE title = 'Broken one'");
        await client.Get($"z-admin/Default.aspx?m=extender&id={id}");
        Assert.Contains("Module Load Error", client.Html);
        Assert.Contains(">Broken one</a>", client.Html);
    }
}
