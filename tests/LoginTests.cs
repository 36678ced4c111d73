/*
 * Tests the login form on z-admin/Default.aspx and which menu links each role gets. Every attempt
 * uses a new client, so no session cookie carries over between attempts. A link to m=weblinks
 * appears only in the full admin menu, so its absence shows that the login failed.
 */
using Xunit;

namespace ZAdmin.Tests;

[Collection("site")]
public class LoginTests
{
    private readonly SiteFixture site;

    public LoginTests(SiteFixture site) => this.site = site;

    private async Task<WebFormsClient> TryLogin(string username, string password)
    {
        var client = new WebFormsClient(site.BaseUrl);
        await client.Get("z-admin/Default.aspx");
        client.Set("tboxUsername", username);
        client.Set("tboxPassword", password);
        await client.Post("btnLogin");
        return client;
    }

    [Fact]
    public async Task AdministratorLogsInAndReachesTheMenu()
    {
        var client = await TryLogin("admin", "");
        Assert.Equal(new[] { "Please enter your Username and Password." }, client.Alerts);

        client = await TryLogin("admin", "wrong");
        Assert.Equal(new[] { "Invalid Username and/or Password" }, client.Alerts);
        Assert.DoesNotContain("m=weblinks", client.Html);

        // disabled = 1 blocks this login even though its password is correct.
        site.Sql("INSERT INTO logins (username, password, role, disabled) VALUES ('blocked', 'secret', 1, 1)");
        client = await TryLogin("blocked", "secret");
        Assert.Contains("This login is disabled.", client.Html);
        Assert.DoesNotContain("m=weblinks", client.Html);

        client = await TryLogin("admin", "admin");
        foreach (string key in new[] { "articleslist", "contactlists", "extenders", "galleries", "mailsettings", "modules", "weblinks", "webusers" })
            Assert.Contains($"href=\"Default.aspx?m={key}\"", client.Html);
        // The login form is no longer shown after a successful login.
        Assert.DoesNotContain("tboxPassword", client.Html);
    }

    [Fact]
    public async Task ARoleSeesAndLoadsOnlyTheModulesItAllows()
    {
        // The role allows only mailsettings, and the mailer login is enabled.
        site.Sql("INSERT INTO roles (id, name, allow) VALUES (2, 'Mail only', 'mailsettings');" +
                 "INSERT INTO logins (username, password, role, disabled) VALUES ('mailer', 'secret', 2, 0)");
        var client = await TryLogin("mailer", "secret");
        Assert.Contains("href=\"Default.aspx?m=mailsettings\"", client.Html);
        Assert.DoesNotContain("m=weblinks", client.Html);

        await client.Get("z-admin/Default.aspx?m=weblinks");
        // Requesting a disallowed module by URL does not render its link select.
        Assert.DoesNotContain("ddlLink", client.Html);
    }
}
