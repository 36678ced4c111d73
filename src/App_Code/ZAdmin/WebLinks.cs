/*
 * Keeps the weblinks table of titled links, each with an active flag, an order number, a click
 * count, a description and a thumbnail, and lists, adds, changes and deletes them through Db.
 */
using System.Data;

namespace ZAdmin
{
    public static class WebLinks
    {
        public static DataTable GetWebLinks(bool activeOnly)
        {
            // With @p0 true only active rows pass; with false, "NOT @p0" is true, so all rows
            // pass. Rows sort by order_id, then by title.
            return Db.Query("SELECT id, title, url, active, order_id, ccount, description, thumbnail FROM weblinks " +
                            "WHERE active OR NOT @p0 ORDER BY order_id, title", activeOnly);
        }

        public static void AddWebLink(string title, string url, bool active, int order, string description, string thumbnail)
        {
            Db.Execute("INSERT INTO weblinks (title, url, active, order_id, description, thumbnail) " +
                       "VALUES (@p0, @p1, @p2, @p3, @p4, @p5)", title, url, active, order, description, thumbnail);
        }

        public static void UpdateWebLink(int id, string title, string url, bool active, int order, string description, string thumbnail)
        {
            Db.Execute("UPDATE weblinks SET title = @p1, url = @p2, active = @p3, order_id = @p4, description = @p5, " +
                       "thumbnail = @p6 WHERE id = @p0", id, title, url, active, order, description, thumbnail);
        }

        public static void DeleteWebLink(int id)
        {
            Db.Execute("DELETE FROM weblinks WHERE id = @p0", id);
        }

        public static void SetWebLinkClickCount(int id, int count)
        {
            // Sets the count outright instead of adding to it, so the caller passes the new total.
            Db.Execute("UPDATE weblinks SET ccount = @p1 WHERE id = @p0", id, count);
        }
    }
}
