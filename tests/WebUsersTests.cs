/*
 * Integration tests drive the admin web-users page through a WebFormsClient logged in as admin:
 * they set form fields, post button names, then check the alerts, rendered field values and
 * database rows read with raw SQL. One test takes a user through adding, each validation failure,
 * prefix search, editing and deleting. The other does the same for groups and checks what deleting
 * a group does to a user in it. The "site" collection shares one SiteFixture and keeps these tests
 * from running in parallel.
 */
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace ZAdmin.Tests;

[Collection("site")]
public class WebUsersTests
{
    private readonly SiteFixture site;

    public WebUsersTests(SiteFixture site) => this.site = site;

    /// <summary>
    /// Sets only the four add-form fields before posting btnAdd; password2 is separate so the
    /// confirmation check can be exercised.
    /// </summary>
    private static async Task AddUser(WebFormsClient client, string username, string password, string password2, string email)
    {
        client.Set("tbUsername", username);
        client.Set("tbPassword", password);
        client.Set("tbPassword2", password2);
        client.Set("tbEmail", email);
        await client.Post("btnAdd");
    }

    /// <summary>The names that the search box suggests.</summary>
    private static string[] Suggestions(WebFormsClient client) =>
        Regex.Matches(Regex.Match(client.Html, "<datalist.*?</datalist>", RegexOptions.Singleline).Value, "value=\"([^\"]*)\"")
            .Select(match => match.Groups[1].Value).ToArray();

    [Fact]
    public async Task AdministratorManagesWebUsers()
    {
        var client = await site.LoginAsAdmin();
        await client.Get("z-admin/Default.aspx?m=webusers");
        await AddUser(client, "johnny", "secret1", "secret1", "john@example.com");
        Assert.Equal(new[] { "New User added!" }, client.Alerts);
        // The second user shares the "jo" prefix that the search below relies on.
        await AddUser(client, "joanna", "secret2", "secret2", "joanna@example.com");

        await AddUser(client, "jim", "secret3", "secret3", "jim@example.com");
        Assert.Equal(new[] { "Username length must be at least 6 characters long." }, client.Alerts);
        await AddUser(client, "jimmy1", "secret3", "secret4", "jim@example.com");
        Assert.Equal(new[] { "Password and Password confirmation must be identical!" }, client.Alerts);
        await AddUser(client, "jimmy1", "secret3", "secret3", "jim.example.com");
        Assert.Equal(new[] { "E-mail address is not valid." }, client.Alerts);
        await AddUser(client, "JOHNNY", "secret3", "secret3", "jim@example.com");
        Assert.Equal(new[] { "This Username already exists!" }, client.Alerts);
        await AddUser(client, "jimmy1", "secret3", "secret3", "JOHN@example.com");
        Assert.Equal(new[] { "This E-Mail address already exists!" }, client.Alerts);

        // A prefix search fills the datalist with both matches, but tbUsername stays empty.
        client.Set("webUsers", "jo");
        await client.Post("btnDisplayUser");
        Assert.Equal(new[] { "joanna", "johnny" }, Suggestions(client));
        Assert.Equal("", client.Value("tbUsername"));
        client.Set("webUsers", "johnny");
        await client.Post("btnDisplayUser");
        Assert.Equal("johnny", client.Value("tbUsername"));
        Assert.Equal("john@example.com", client.Value("tbEmail"));
        Assert.DoesNotContain("secret1", client.Html);
        // View state is Base64; decoding it as Latin1 maps every byte to a character, so the
        // password is looked for in the raw bytes too.
        Assert.DoesNotContain("secret1", Encoding.Latin1.GetString(Convert.FromBase64String(client.Value("__VIEWSTATE"))));

        // Another user's e-mail is refused on save.
        client.Set("tbEmail", "joanna@example.com");
        await client.Post("btnSave");
        Assert.Equal(new[] { "This E-Mail address already exists!" }, client.Alerts);
        client.Set("tbEmail", "john@example.com");
        client.Set("tbUsername", "johnny2");
        client.Set("tbLastName", "Smith");
        await client.Post("btnSave");
        Assert.Equal(new[] { "Existing user changed!" }, client.Alerts);
        // The password field was never set, yet the stored password is still secret1.
        Assert.Equal("Smith|secret1", site.Sql("SELECT last, password FROM webusers WHERE username = 'johnny2'"));

        client.Set("webUsers", "johnny2");
        await client.Post("btnDisplayUser");
        await client.Post("btnDelete");
        Assert.Equal(new[] { "User deleted!" }, client.Alerts);
        // LIKE 'johnny%' matches both the old and the new name, so zero means neither row remains.
        Assert.Equal("0", site.Sql("SELECT count(*) FROM webusers WHERE username LIKE 'johnny%'"));
    }

    [Fact]
    public async Task AdministratorManagesGroups()
    {
        var client = await site.LoginAsAdmin();
        await client.Get("z-admin/Default.aspx?m=webusers");
        await client.Post("btnLogins");
        client.Set("tbName", "Editors");
        await client.Post("btnAddGroup");
        Assert.Equal(new[] { "Group added !" }, client.Alerts);
        client.Set("tbName", "Readers");
        await client.Post("btnAddGroup");
        // Group names are also unique regardless of case.
        client.Set("tbName", "editors");
        await client.Post("btnAddGroup");
        Assert.Equal(new[] { "This name of group already exists!" }, client.Alerts);

        // The Editors option value is kept because it is needed after that option is gone: for the
        // SQL insert and to select the group for deletion.
        string editors = client.OptionValue("ddlGroupName", "Editors");
        // Choosing Readers loads its name into tbName, which is then renamed.
        await client.Change("ddlGroupName", client.OptionValue("ddlGroupName", "Readers"));
        Assert.Equal("Readers", client.Value("tbName"));
        client.Set("tbName", "Subscribers");
        await client.Post("btnSaveGroup");
        Assert.Equal(new[] { "Group saved !" }, client.Alerts);
        Assert.Equal(new[] { "Editors", "Subscribers" }, client.Options("ddlGroupName"));

        // A user is put directly into Editors so that deleting the group has a reference to
        // update.
        site.Sql($"INSERT INTO webusers (username, password, email, group_id) VALUES ('editor1', 'secret', 'ed@example.com', {editors})");
        await client.Change("ddlGroupName", editors);
        await client.Post("btnDeleteGroup");
        Assert.Equal(new[] { "Group deleted !\n(Note, Users and Pages referencing to this Group are updated.)" }, client.Alerts);
        Assert.Equal(new[] { "Subscribers" }, client.Options("ddlGroupName"));

        await client.Post("btnLogins1");
        client.Set("webUsers", "editor1");
        await client.Post("btnDisplayUser");
        // After the delete, editor1's group reads "0", and the deleted group is absent from the
        // list.
        Assert.Equal("0", client.Value("ddlGroup"));
        Assert.Equal(new[] { "Registered user", "Subscribers" }, client.Options("ddlGroup"));
    }
}
