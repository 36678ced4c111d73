/*
 * Checks the web links editor and the mail settings page through the admin client. Links are
 * added, validated, reloaded into the form, renamed, have their click count reset and are deleted.
 * Mail settings are saved and read back. Stored values are checked with SQL against the shared
 * site's database, including a value the page does not show.
 */
using Xunit;

namespace ZAdmin.Tests;

[Collection("site")]
public class WebLinksAndMailTests
{
    private readonly SiteFixture site;

    public WebLinksAndMailTests(SiteFixture site) => this.site = site;

    /// <summary>
    /// Fills every field of the link form and adds it; the thumbnail is always large here, so a
    /// reload can be told apart from the small default.
    /// </summary>
    private static async Task AddLink(WebFormsClient client, string title, string url, string order, bool active)
    {
        client.Set("tbTitle", title);
        client.Set("tbUrl", url);
        client.Set("tbOrder", order);
        client.Check("cbActive", active);
        client.Set("tbDescription", title + " description");
        client.Set("ddlThumbnail", "large");
        await client.Post("btnAdd");
    }

    [Fact]
    public async Task AdministratorManagesWebLinks()
    {
        var client = await site.LoginAsAdmin();
        await client.Get("z-admin/Default.aspx?m=weblinks");
        // A fresh form defaults the thumbnail to small.
        Assert.Equal("small", client.Value("ddlThumbnail"));

        client.Set("tbTitle", "");
        await client.Post("btnAdd");
        Assert.Equal(new[] { "Please enter Link Title." }, client.Alerts);

        await AddLink(client, "Alpha", "http://alpha.example", "2", true);
        Assert.Equal(new[] { "Web Link added!" }, client.Alerts);
        await AddLink(client, "Beta", "http://beta.example", "1", false);
        await AddLink(client, "beta", "http://other.example", "3", true);
        // The uniqueness check ignores case, so beta clashes with Beta.
        Assert.Equal(new[] { "Link Title must be unique!" }, client.Alerts);
        // Beta, with order 1, is listed before Alpha, with order 2, although it was added later.
        Assert.Equal(new[] { "Beta", "Alpha" }, client.Options("ddlLink"));

        string alpha = client.OptionValue("ddlLink", "Alpha");
        string beta = client.OptionValue("ddlLink", "Beta");
        await client.Change("ddlLink", alpha);
        Assert.Equal("http://alpha.example", client.Value("tbUrl"));
        Assert.Equal("2", client.Value("tbOrder"));
        Assert.Equal("large", client.Value("ddlThumbnail"));
        Assert.True(client.Checked("cbActive"));
        await client.Change("ddlLink", beta);
        Assert.Equal("Beta description", client.Value("tbDescription"));
        Assert.False(client.Checked("cbActive"));

        client.Set("tbTitle", "Gamma");
        client.Set("tbOrder", "x");
        await client.Post("btnSave");
        // The bad order blocks the save, and the form keeps the typed title, so the next post
        // still saves Gamma.
        Assert.Equal(new[] { "Please enter valid Integer for Link Order." }, client.Alerts);
        client.Set("tbOrder", "5");
        await client.Post("btnSave");
        Assert.Equal(new[] { "Web Link saved!" }, client.Alerts);
        Assert.Equal(new[] { "Alpha", "Gamma" }, client.Options("ddlLink"));
        Assert.Equal("Gamma", client.Value("tbTitle"));
        // cbActive was unchecked when Beta loaded, so the saved link stays inactive.
        Assert.False(client.Checked("cbActive"));

        // Sets the counter directly in the database so that both its display and its reset can be
        // checked.
        site.Sql($"UPDATE weblinks SET ccount = 7 WHERE id = {beta}");
        await client.Get("z-admin/Default.aspx?m=weblinks");
        await client.Change("ddlLink", beta);
        Assert.Contains("Clicks: 7", client.Html);
        await client.Post("btnResetClick");
        Assert.Contains("Clicks: 0", client.Html);
        Assert.Equal("0", site.Sql($"SELECT ccount FROM weblinks WHERE id = {beta}"));

        await client.Post("btnDelete");
        Assert.Equal(new[] { "Web Link deleted!" }, client.Alerts);
        Assert.Equal(new[] { "Alpha" }, client.Options("ddlLink"));
        // group_concat lists every remaining id, and only Alpha's is left.
        Assert.Equal(alpha, site.Sql("SELECT group_concat(id) FROM weblinks"));
    }

    [Fact]
    public async Task AdministratorSavesMailSettings()
    {
        var client = await site.LoginAsAdmin();
        await client.Get("z-admin/Default.aspx?m=mailsettings");
        client.Set("tboxEmail", "sender@example.com");
        client.Set("tboxEmail2", "");
        await client.Post("btnSave");
        // An empty second address blocks the save with this alert.
        Assert.Equal(new[] { "Unesite e-mail adresu primatelja." }, client.Alerts);

        client.Set("tboxEmail2", "office@example.com");
        client.Set("tboxMailServer", "mail.example.com");
        client.Set("tboxUsername", "mailer");
        client.Set("tboxPassword", "s3cret");
        await client.Post("btnSave");

        await client.Get("z-admin/Default.aspx?m=mailsettings");
        Assert.Equal("sender@example.com", client.Value("tboxEmail"));
        Assert.Equal("office@example.com", client.Value("tboxEmail2"));
        Assert.Equal("mail.example.com", client.Value("tboxMailServer"));
        Assert.Equal("mailer", client.Value("tboxUsername"));
        // The stored password is never written back into the page.
        Assert.DoesNotContain("s3cret", client.Html);
        await client.Post("btnSave"); // the empty password box keeps the stored password
        // The configuration table still holds the password from the first save.
        Assert.Equal("s3cret", site.Sql("SELECT value FROM configuration WHERE key = 'mail_password'"));
    }
}
