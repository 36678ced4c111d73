/*
 * Exercises image upload and gallery editing. Uploads go through UploadImage.aspx with a PNG from
 * the output's data folder and are stored as JPEGs in the copied site's assets/galleries folder.
 * The galleries page then binds those images, orders them into galleries, renames galleries and
 * deletes them. Results are checked through the JPEG width read from the file bytes, the alert
 * texts, the select options and the galleries table.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace ZAdmin.Tests;

[Collection("site")]
public class GalleriesTests
{
    private readonly SiteFixture site;

    public GalleriesTests(SiteFixture site) => this.site = site;

    private string GalleryFile(string name) => Path.Combine(site.SiteRoot, "assets", "galleries", name);

    private static async Task Upload(WebFormsClient client, string fileName, string query = "")
    {
        await client.Get("UploadImage.aspx?sessionValue=gallery" + query);
        client.Attach("fuThumbnail", fileName, File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data", "photo.png")));
        await client.Post("btnUploadThumbnail");
    }

    /// <summary>
    /// Scans for a start-of-frame marker, FF C0 for baseline or FF C2 for progressive. The frame
    /// header then holds a two-byte length, a precision byte, a two-byte height and the big-endian
    /// width at offsets 7 and 8. The scan starts after the two-byte start-of-image marker, and i +
    /// 8 &lt; length keeps the width bytes in range.
    /// </summary>
    private static int JpegWidth(byte[] jpeg)
    {
        for (int i = 2; i + 8 < jpeg.Length; i++)
            if (jpeg[i] == 0xFF && jpeg[i + 1] is 0xC0 or 0xC2)
                return jpeg[i + 7] << 8 | jpeg[i + 8];
        throw new InvalidDataException("No JPEG frame header.");
    }

    /// <summary>Clicks the "Remove" link beside this image of the gallery.</summary>
    private static Task RemoveImage(WebFormsClient client, string image)
    {
        // Captures the event target of the first postback link after the image name; the quote
        // around it may be an apostrophe or its HTML entity.
        var link = Regex.Match(client.Html, Regex.Escape(image) + @"\s*<a[^>]*__doPostBack\((?:'|&#39;)([^'&]+)");
        return client.Post(eventTarget: link.Groups[1].Value);
    }

    [Fact]
    public async Task AdministratorUploadsImages()
    {
        var client = await site.LoginAsAdmin();
        await Upload(client, "sea.png", "&desiredWidth=200");
        Assert.Contains("parent.bindImages();", client.Html);
        // desiredWidth in the query sets the width of the stored JPEG; a .png upload is saved
        // under the same name with .jpg.
        Assert.Equal(200, JpegWidth(File.ReadAllBytes(GalleryFile("sea.jpg"))));

        await Upload(client, "sea.png");
        // A second upload under the same name gets a (1) suffix, and without desiredWidth the
        // width comes out as 120.
        Assert.Equal(120, JpegWidth(File.ReadAllBytes(GalleryFile("sea(1).jpg"))));

        await Upload(client, "notes.txt");
        Assert.Equal(new[] { "File you want to upload is neither JPG, PNG or GIF format." }, client.Alerts);
        Assert.False(File.Exists(GalleryFile("notes.jpg")));
    }

    [Fact]
    public async Task AdministratorBuildsRenamesAndDeletesAGallery()
    {
        var client = await site.LoginAsAdmin();
        // Empties the shared galleries folder so that the image list starts from nothing, whatever
        // earlier tests left there.
        foreach (string file in Directory.GetFiles(Path.GetDirectoryName(GalleryFile("x"))!)) File.Delete(file);
        await client.Get("z-admin/Default.aspx?m=galleries");
        await client.Post("btnBindImages"); // no image in the folder yet
        Assert.Empty(client.Options("ddlImage"));
        await Upload(client, "hill.png");
        await client.Get("z-admin/Default.aspx?m=galleries");
        await Upload(client, "lake.png");
        await client.Get("z-admin/Default.aspx?m=galleries");
        await client.Post("btnBindImages"); // what parent.bindImages() does after an upload
        Assert.Equal("lake.jpg", client.Value("ddlImage"));
        client.Set("ddlImage", "hill.jpg");
        await client.Post("btnAddImage");
        client.Set("tboxName", "Summer");
        await client.Post("btnAdd");
        Assert.Equal(new[] { "Gallery created!" }, client.Alerts);
        // Each image is stored as name[two-digit position] followed by a semicolon, with lake.jpg
        // at 01 and hill.jpg at 02.
        Assert.Equal("lake.jpg[01];hill.jpg[02];", site.Sql("SELECT images FROM galleries WHERE name = 'Summer'"));

        client.Set("tboxName", "summer");
        await client.Post("btnAdd");
        // The name check ignores case, so summer clashes with Summer.
        Assert.Equal(new[] { "Gallery name must be unique!" }, client.Alerts);

        client.Set("tboxName", "Holiday");
        await RemoveImage(client, "lake.jpg");
        await client.Post("btnSave");
        Assert.Equal(new[] { "Gallery changed!" }, client.Alerts);
        // Saving renames the selected gallery and renumbers the remaining image from 01.
        Assert.Equal("Holiday|hill.jpg[01];", site.Sql("SELECT name, images FROM galleries"));

        client.Set("tboxName", "Autumn"); // the selected gallery is deleted, not the one named in the box
        await client.Post("btnDeleteAll");
        Assert.Equal(new[] { "Gallery and images deleted!" }, client.Alerts);
        // btnDeleteAll also deletes the files of the gallery's images; lake.jpg was already
        // removed from the gallery, so it stays on disk.
        Assert.False(File.Exists(GalleryFile("hill.jpg")));
        Assert.True(File.Exists(GalleryFile("lake.jpg")));
        Assert.Empty(client.Options("ddlGalleries"));
        Assert.DoesNotContain("lbDeletePic", client.Html); // no image of the deleted gallery is left

        client.Set("tboxName", "Winter");
        await client.Post("btnAdd");
        client.Set("tboxName", "Autumn");
        await client.Post("btnDelete");
        Assert.Equal(new[] { "Gallery deleted!" }, client.Alerts);
        // Winter, the only gallery, is deleted even though the box names Autumn.
        Assert.Equal("", site.Sql("SELECT name FROM galleries"));
    }
}
