/*
 * Covers the two list editors of the admin area, articles lists and contacts lists. Each test
 * seeds its category rows with SQL, then adds, validates, reloads, saves and deletes lists through
 * the page and checks the stored columns. Adds and saves are checked against the name rules:
 * uniqueness that ignores case, integer fields and allowed characters. They are also checked for
 * how multi-select list boxes keep their selection across a reload.
 */
using Xunit;

namespace ZAdmin.Tests;

[Collection("site")]
public class ListsTests
{
    private readonly SiteFixture site;

    public ListsTests(SiteFixture site) => this.site = site;

    [Fact]
    public async Task AdministratorManagesArticlesLists()
    {
        // Fixed ids let the test post column ids directly and predict the stored categories.
        site.Sql("INSERT INTO columns (id, description) VALUES (10, 'News'), (11, 'Sport'), (12, 'Tech')");
        var client = await site.LoginAsAdmin();
        await client.Get("z-admin/Default.aspx?m=articleslist");
        // An All Columns option comes before the seeded columns.
        Assert.Equal(new[] { "All Columns", "News", "Sport", "Tech" }, client.Options("lbColumns"));

        client.Set("tbName", "Front");
        // Two values under one name post a multiple selection.
        client.Set("lbColumns", "10", "12");
        client.Set("tbLeading", "2");
        client.Set("ddlOrder", "title");
        client.Check("cbShowAuthor", true);
        client.Check("cbPaging", false);
        client.Set("tbReadMoreText", "More...");
        await client.Post("btnAdd");
        Assert.Equal(new[] { "Articles List added!" }, client.Alerts);
        client.Set("tbName", "Archive");
        // -1 is the value that selects all columns, stored as -1; as the last query shows.
        client.Set("lbColumns", "-1");
        await client.Post("btnAdd");
        client.Set("tbName", "FRONT");
        await client.Post("btnAdd");
        // The uniqueness check ignores case, so FRONT clashes with Front.
        Assert.Equal(new[] { "Please choose unique name for Articles List." }, client.Alerts);
        client.Set("tbName", "Other");
        client.Set("tbLeading", "two");
        await client.Post("btnAdd");
        // A non-numeric Leading value fails the integer check, and the Other list is never added,
        // as the later options show.
        Assert.Equal(new[] { "Please enter valid Integer for fields Leading, Intro, Columns and Links." }, client.Alerts);

        // Selecting a list posts back and fills every field from the stored row.
        await client.Change("ddlArticlesList", client.OptionValue("ddlArticlesList", "Front"));
        Assert.Equal(new[] { "10", "12" }, client.Values("lbColumns"));
        Assert.Equal("2", client.Value("tbLeading"));
        Assert.Equal("title", client.Value("ddlOrder"));
        Assert.True(client.Checked("cbShowAuthor"));
        Assert.False(client.Checked("cbPaging"));
        Assert.Equal("More...", client.Value("tbReadMoreText"));

        client.Set("tbName", "Archive");
        await client.Post("btnSave");
        // Saving checks uniqueness against the other lists, so renaming to Archive is refused.
        Assert.Equal(new[] { "Please choose unique name for Articles List." }, client.Alerts);
        client.Set("tbName", "Home");
        await client.Post("btnSave");
        Assert.Equal(new[] { "Articles List saved!" }, client.Alerts);
        Assert.Equal(new[] { "Archive", "Home" }, client.Options("ddlArticlesList"));
        // The saved list stays selected, so its new name fills tbName.
        Assert.Equal("Home", client.Value("tbName"));

        // Delete acts on the selected list, Home.
        await client.Post("btnDelete");
        Assert.Equal(new[] { "Archive" }, client.Options("ddlArticlesList"));
        // sqlite3 joins columns with |, and categories holds each chosen id followed by a
        // semicolon.
        Assert.Equal("Archive|-1;", site.Sql("SELECT name, categories FROM articles_lists"));
    }

    [Fact]
    public async Task AdministratorManagesContactsLists()
    {
        site.Sql("INSERT INTO contacts_categories (id, name) VALUES (5, 'Partners'), (6, 'Staff')");
        var client = await site.LoginAsAdmin();
        await client.Get("z-admin/Default.aspx?m=contactlists");
        // On a fresh form these five columns are preselected in lbVisibility.
        Assert.Equal(new[] { "name", "company", "city", "phone", "email" }, client.Values("lbVisibility"));

        client.Set("tbName", "Partners1");
        client.Set("ddlCategory", "5");
        client.Set("ddlSort", "City");
        client.Set("ddlSort2", "Company");
        client.Set("lbVisibility", "name", "web");
        client.Set("tbCpp", "500");
        await client.Post("btnAdd");
        Assert.Equal(new[] { "Contacts List added!" }, client.Alerts);
        // An entered cpp of 500 comes back as 100 after the add.
        Assert.Equal("100", client.Value("tbCpp"));
        client.Set("tbName", "Staff");
        client.Set("ddlCategory", "6");
        await client.Post("btnAdd");
        client.Set("tbName", "staff");
        await client.Post("btnAdd");
        Assert.Equal(new[] { "This Contacts List name already exists." }, client.Alerts);
        client.Set("tbName", "Our staff");
        await client.Post("btnAdd");
        // A space in the name fails the letters-and-digits rule.
        Assert.Equal(new[] { "Name must contain only English alphabet letters and numbers." }, client.Alerts);

        await client.Change("ddlContactsList", client.OptionValue("ddlContactsList", "Partners1"));
        Assert.Equal("5", client.Value("ddlCategory"));
        Assert.Equal("City", client.Value("ddlSort"));
        Assert.Equal("Company", client.Value("ddlSort2"));
        Assert.Equal(new[] { "name", "web" }, client.Values("lbVisibility"));

        client.Set("tbName", "Partners2");
        client.Set("ddlCategory", "-1");
        await client.Post("btnSave");
        Assert.Equal(new[] { "Contacts List saved!" }, client.Alerts);
        // The posted sort values City and Company come back as 2 and 1 in sort and sort2, category
        // keeps -1, and visibles lists each chosen column followed by a semicolon.
        Assert.Equal("Partners2|-1|2|1|100|name;web;", site.Sql("SELECT name, category, sort, sort2, cpp, visibles FROM contacts_lists WHERE name = 'Partners2'"));

        await client.Post("btnDelete");
        // Deleting the selected Partners2 leaves only Staff.
        Assert.Equal(new[] { "Staff" }, client.Options("ddlContactsList"));
    }
}
