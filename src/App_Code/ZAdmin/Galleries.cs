/*
 * Gallery rows are keyed by name, not by id: update and delete find the row by its name, and
 * UpdateGallery can rename it because the old name is @p0 and the new one @p1.
 */
using System.Data;

namespace ZAdmin
{
    public static class Galleries
    {
        public static DataTable GetGalleries()
        {
            return Db.Query("SELECT name, images FROM galleries ORDER BY name");
        }

        public static void AddGallery(string name, string images)
        {
            Db.Execute("INSERT INTO galleries (name, images) VALUES (@p0, @p1)", name, images);
        }

        public static void UpdateGallery(string oldName, string newName, string images)
        {
            Db.Execute("UPDATE galleries SET name = @p1, images = @p2 WHERE name = @p0", oldName, newName, images);
        }

        public static void DeleteGallery(string name)
        {
            Db.Execute("DELETE FROM galleries WHERE name = @p0", name);
        }
    }
}
