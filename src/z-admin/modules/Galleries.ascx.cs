/*
 * Edits image galleries stored through ZAdmin.Galleries, where each gallery is a name plus one
 * text field listing its images. The page turns that text into a two-column DataTable kept in
 * ViewState under images_gallery. The image picker lists picture files found in
 * ~/assets/galleries, and the add, remove and upload handlers change only that ViewState table
 * before rebinding the DataList. Add and Save write the table back as name[NN]; entries, reload
 * the gallery list and reselect the gallery by name, which reloads its images from the stored
 * text. Both delete handlers remove the database record, and one also deletes the listed files.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using MethodExtensions;

public class z_admin_modules_Galleries : System.Web.UI.UserControl
{
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile) this.Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax) this.Context.ApplicationInstance; }
    }

    /// <summary>
    /// Value and text are both the gallery name, so the name is the key for update, delete and
    /// lookup in the galleries table.
    /// </summary>
    protected DropDownList ddlGalleries;

    protected TextBox tboxName;

    protected DropDownList ddlImage;

    protected ImageButton btnAddImage;

    protected DataList dlImagesInGallery;

    protected Button btnSave;

    protected Button btnAdd;

    protected Button btnDelete;

    protected Button btnDeleteAll;

    protected Button btnBindImages;



    protected void Page_Load(object sender, EventArgs e)
    {
        if (this.IsPostBack) return;

        // The empty images table must exist before the selection handler runs, because its
        // no-selection branch clears and rebinds whatever table it finds, and Add and Save read
        // it.
        DataTable dt = new DataTable();
        dt.Columns.Add(new DataColumn("image", typeof(string)));
        dt.Columns.Add(new DataColumn("description", typeof(string)));
        this.ViewState["images_gallery"] = dt;

        // Order matters: bindGalleries stores ViewState galleries, which
        // ddlGalleries_SelectedIndexChanged searches to load the selected gallery's images.
        this.bindImages();
        this.bindGalleries();
        this.ddlGalleries_SelectedIndexChanged(null, null);
    }

    private void bindGalleries()
    {
        DataTable galleries = ZAdmin.Galleries.GetGalleries();
        // Kept in ViewState so later postbacks can find a gallery's image text without another
        // query; the same table is also stored in session under created_galleries.
        this.ViewState["galleries"] = galleries;

        this.ddlGalleries.DataSource = galleries;
        this.ddlGalleries.DataTextField = "name";
        this.ddlGalleries.DataValueField = "name";
        this.ddlGalleries.DataBind();
        this.Session["created_galleries"] = galleries;
    }

    private void bindImages()
    {
        this.ddlImage.Items.Clear();
        string galleries = "~/assets/galleries/";
        // GetFiles with only a path lists the top level of the folder, not subfolders.
        string[] galleryFiles = Directory.GetFiles(Server.MapPath(galleries));

        Action<string[]>  action = (files) =>
            {
                foreach (string file in files)
                {
                    string extension = Path.GetExtension(file).ToLower();
                    string fileName = Path.GetFileName(file);
                    // The test runs on the lowercased extension, so PHOTO.JPG is listed too; any
                    // other file type is skipped.
                    if (extension == ".jpg" || extension == ".jpeg" || extension == ".png" || extension == ".gif")
                    {
                        this.ddlImage.Items.Add(fileName);
                    }
                }
            };

        action(galleryFiles);
    }

    private void bindImagesForGallery(string imagesData)
    {
        // create DataTable from value (data) stored in Database
        // For Example:
        // = a.jpg;b.gif;

        // get individual image file names
        DataTable dt = new DataTable();
        dt.Columns.Add(new DataColumn("image", typeof(string)));
        dt.Columns.Add(new DataColumn("description", typeof(string)));

        // Each entry has the form name[NN], so 'a.jpg[01];b.gif[02];' gives rows a.jpg and b.gif
        // in stored order; the image name is everything before the last '['.
        string[] images = imagesData.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        foreach (string image in images)
        {
            string image2 = image.Substring(0, image.LastIndexOf("["));
            int img_order = image.Substring(image.LastIndexOf("[") + 1, 2).ToInt32();

            DataRow row = dt.NewRow();
            row["image"] = image2;
            // Descriptions are not part of the stored text, so every loaded row gets an empty one.
            row["description"] = string.Empty;
            dt.Rows.Add(row);
        }

        // Replacing the ViewState table drops any unsaved changes made to the list of the gallery
        // shown before.
        this.ViewState["images_gallery"] = dt;
        this.dlImagesInGallery.DataSource = dt;
        this.dlImagesInGallery.DataBind();
    }

    protected void btnBindImages_Click(object sender, EventArgs e)
    {
        // Refresh ddlImage
        this.bindImages();

        // Test -> is there are image just selected?
        // -> if true, select it in ddlImage
        if (this.Session["uploaded_pic"] != null)
        {
            // The upload values are cleared as soon as they are read, so a later refresh does not
            // reselect the same file.
            string fullname = this.Session["uploaded_pic"].ToString().Trim();
            this.Session["uploaded_pic"] = null;
            // The file is reselected only when the extension value is also set and the name is in
            // the refreshed list; otherwise the current selection stays and that image is the one
            // added next.
            if (this.Session["uploaded_pic_ext"] != null)
            {
                // check existance...
                if (this.ddlImage.Items.FindByText(fullname) != null)
                {
                    // Clearing the selection first is needed because a DropDownList throws when
                    // more than one item is marked selected.
                    this.ddlImage.SelectedIndex = -1;
                    this.ddlImage.Items.FindByText(fullname).Selected = true;
                }
            }
            this.Session["uploaded_pic_ext"] = null;
        }

        // Add image to images_gallery
        this.btnAddImage_Click(null, null);
    }

    /// <summary>
    /// Appends the picker's selected file to the ViewState images table and rebinds the list;
    /// btnBindImages_Click also calls it with null arguments, which it never reads.
    /// </summary>
    protected void btnAddImage_Click(object sender, ImageClickEventArgs e)
    {
        // no image in the folder
        if (this.ddlImage.SelectedIndex == -1) return;

        string file = this.ddlImage.SelectedItem.Text.Trim();
        DataTable dt = this.ViewState["images_gallery"] as DataTable;

        // check for existance...
        foreach (DataRow row in dt.Rows)
        {
            string file2 = row["image"].ToString().Trim();
            // The duplicate test ignores letter case, so A.jpg is refused when a.jpg is already
            // listed.
            if (file2.ToLower() == file.ToLower())
            {
                Utils.JavaScript.Alert("This Image is already in Gallery.", this.Page);
                return;
            }
        }

        DataRow row2 = dt.NewRow();
        row2["image"] = file;
        row2["description"] = string.Empty;
        dt.Rows.Add(row2);
        // Written back to ViewState so the change survives to the next postback.
        this.ViewState["images_gallery"] = dt;
        this.dlImagesInGallery.DataSource = dt;
        this.dlImagesInGallery.DataBind();
    }

    protected void dlImagesInGallery_ItemCommand(object source, DataListCommandEventArgs e)
    {
        if (e.CommandName == "delete_pic")
        {
            // The argument is lowercased but not trimmed and is compared with each row's trimmed,
            // lowercased name; only the first match is removed.
            string file_to_delete = e.CommandArgument.ToString().ToLower();
            DataTable dt = this.ViewState["images_gallery"] as DataTable;

            if (dt != null)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow row = dt.Rows[i];
                    string file = row["image"].ToString().Trim().ToLower();
                    if (file == file_to_delete)
                    {
                        dt.Rows.RemoveAt(i);
                        break;
                    }
                }
            }
            // The list is rebound even when no row matched, keeping the DataList in step with the
            // table.
            this.ViewState["images_gallery"] = dt;
            this.dlImagesInGallery.DataSource = dt;
            this.dlImagesInGallery.DataBind();
        }
    }

    protected void ddlGalleries_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A DropDownList reports index 0 whenever it has items, so this branch runs only when the
        // gallery list is empty, such as after the last gallery is deleted.
        if (this.ddlGalleries.SelectedIndex == -1)
        {
            this.tboxName.Text = string.Empty;

            // empty images DataList...
            DataTable dt = this.ViewState["images_gallery"] as DataTable;
            if (dt != null)
            {
                dt.Rows.Clear();
                this.ViewState["images_gallery"] = dt;
                this.dlImagesInGallery.DataSource = dt;
                this.dlImagesInGallery.DataBind();
            }

            return;
        }

        string name = this.ddlGalleries.SelectedValue.Trim();
        this.tboxName.Text = name;

        DataTable galleries = this.ViewState["galleries"] as DataTable;
        foreach (DataRow row in galleries.Rows)
        {
            string name2 = row["name"].ToString().Trim();
            // Exact, case-sensitive match on the trimmed name; the list value and the table come
            // from the same query.
            if (name2 == name)
            {
                this.bindImagesForGallery(row["images"].ToString().Trim());
            }
        }
    }

    protected void btnAdd_Click(object sender, EventArgs e)
    {
        // create data
        string name = this.tboxName.Text.Trim();
        if (name.Length == 0)
        {
            Utils.JavaScript.Alert("Please enter Gallery name.", this.Page);
            return;
        }

        DataTable dt = this.ViewState["images_gallery"] as DataTable;

        // check existance...
        foreach (ListItem item in this.ddlGalleries.Items)
        {
            string name2 = item.Text.Trim();
            // Uniqueness ignores letter case: with Trips in the list, trips is refused.
            if (name2.ToLower() == name.ToLower())
            {
                Utils.JavaScript.Alert("Gallery name must be unique!", this.Page);
                return;
            }
        }

        StringBuilder sb = new StringBuilder();

        // Order numbers come from row position and are padded to two digits, so rows a.jpg and
        // b.gif become 'a.jpg[01];b.gif[02];', the form bindImagesForGallery parses.
        int img_order = 0;
        foreach (DataRow row in dt.Rows)
        {
            img_order++;
            string image = row["image"].ToString().Trim();
            string image_order = img_order.ToString();
            if (image_order.Length == 1) image_order = "0" + image_order;
            string data = image + "[" + image_order + "];";
            sb.Append(data);
        }
        ZAdmin.Galleries.AddGallery(name, sb.ToString());

        // bind refreshed ddlGalleries
        this.bindGalleries();

        // select newly added item...
        int index = -1;
        // Reselect the new gallery by name so the call below reloads its images from the stored
        // text; clearing the index first avoids two selected items.
        foreach (ListItem item in this.ddlGalleries.Items)
        {
            index++;
            string name2 = item.Text.Trim();
            if (name2.ToLower() == name.ToLower())
            {
                this.ddlGalleries.SelectedIndex = -1;
                this.ddlGalleries.Items[index].Selected = true;
            }
        }
        this.ddlGalleries_SelectedIndexChanged(null, null);

        Utils.JavaScript.Alert("Gallery created!", this.Page);
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (this.ddlGalleries.SelectedIndex == -1)
        {
            Utils.JavaScript.Alert("Please select Gallery you wish to change.", this.Page);
            return;
        }

        string name = this.tboxName.Text.Trim();
        if (name.Length == 0)
        {
            Utils.JavaScript.Alert("Please enter Gallery name.", this.Page);
            return;
        }

        DataTable dt = this.ViewState["images_gallery"] as DataTable;

        // check existance...
        if (name != this.ddlGalleries.SelectedValue.Trim())
        {
            foreach (ListItem item in this.ddlGalleries.Items)
            {
                string name2 = item.Text.Trim();
                if (name2.ToLower() == name.ToLower())
                {
                    Utils.JavaScript.Alert("Gallery name must be unique!", this.Page);
                    return;
                }
            }
        }

        StringBuilder sb = new StringBuilder();

        int img_order = 0;
        foreach (DataRow row in dt.Rows)
        {
            img_order++;
            string image = row["image"].ToString().Trim();
            string image_order = img_order.ToString();
            if (image_order.Length == 1) image_order = "0" + image_order;
            string data = image + "[" + image_order + "];";
            sb.Append(data);
        }

        // The old name from the list identifies the record; the new name and image text replace
        // its values.
        ZAdmin.Galleries.UpdateGallery(this.ddlGalleries.SelectedValue.Trim(), name, sb.ToString());

        // bind refreshed ddlGalleries
        this.bindGalleries();

        // select newly added item...
        int index = -1;
        foreach (ListItem item in this.ddlGalleries.Items)
        {
            index++;
            string name2 = item.Text.Trim();
            if (name2.ToLower() == name.ToLower())
            {
                this.ddlGalleries.SelectedIndex = -1;
                this.ddlGalleries.Items[index].Selected = true;
            }
        }
        this.ddlGalleries_SelectedIndexChanged(null, null);

        Utils.JavaScript.Alert("Gallery changed!", this.Page);
    }

    protected void btnDelete_Click(object sender, EventArgs e)
    {
        if (this.ddlGalleries.SelectedIndex == -1)
        {
            Utils.JavaScript.Alert("Select Gallery you wish to delete.", this.Page);
            return;
        }

        string name = this.ddlGalleries.SelectedValue.Trim();
        // Only the record is removed; the image files stay in the folder and remain in the picker.
        ZAdmin.Galleries.DeleteGallery(name);

        // bind refreshed ddlGalleries
        this.bindGalleries();

        // clear whole form
        this.ddlGalleries_SelectedIndexChanged(null, null);

        Utils.JavaScript.Alert("Gallery deleted!", this.Page);
    }

    protected void btnDeleteAll_Click(object sender, EventArgs e)
    {
        if (this.ddlGalleries.SelectedIndex == -1)
        {
            Utils.JavaScript.Alert("Select Gallery you wish to delete.", this.Page);
            return;
        }

        string name = this.ddlGalleries.SelectedValue.Trim();

        // Files come from the form's current list, which may include images added since the last
        // save and leave out ones removed since.
        DataTable dt = this.ViewState["images_gallery"] as DataTable;

        // delete physical images files
        foreach (DataRow row in dt.Rows)
        {
            string image = row["image"].ToString().Trim();
            string file2delete = Server.MapPath("~/assets/galleries/" + image);
            // Errors for a single file, such as one already gone, are ignored so the loop goes on
            // and the record is still deleted.
            try
            {
                File.Delete(file2delete);
            }
            catch
            {
                // Ignore exceptions
            }
        }

        ZAdmin.Galleries.DeleteGallery(name);

        // bind refreshed ddlGalleries and ddlImages
        this.bindGalleries();
        // Rebuilding the picker drops the deleted files from it.
        this.bindImages();

        // clear whole form
        this.ddlGalleries_SelectedIndexChanged(null, null);

        Utils.JavaScript.Alert("Gallery and images deleted!", this.Page);
    }
}
