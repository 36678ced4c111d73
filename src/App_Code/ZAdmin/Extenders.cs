/*
 * Keeps the extenders table, whose rows each give a title, a description, a disabled flag and an
 * ascx control name, and lets the pages list, look up, add, change and delete them through Db.
 */
using System.Data;

namespace ZAdmin
{
    public static class Extenders
    {
        public static DataTable GetExtenders(bool enabledOnly)
        {
            // With @p0 true, disabled rows are dropped; with false, "disabled AND false" is false,
            // so every row passes.
            return Db.Query("SELECT id, title, description, disabled, ascx FROM extenders " +
                            "WHERE NOT (disabled AND @p0) ORDER BY id", enabledOnly);
        }

        /// <summary>The ascx name of the enabled extender with this id, "" when there is none.</summary>
        public static string GetExtenderFile(int id)
        {
            // Only an enabled extender matches, so a disabled or unknown id gives an empty table.
            DataTable extender = Db.Query("SELECT ascx FROM extenders WHERE id = @p0 AND NOT disabled", id);
            return extender.Rows.Count == 0 ? "" : extender.Rows[0]["ascx"].ToString();
        }

        public static void AddExtender(string title, string description, bool disabled, string ascx)
        {
            Db.Execute("INSERT INTO extenders (title, description, disabled, ascx) VALUES (@p0, @p1, @p2, @p3)",
                       title, description, disabled, ascx);
        }

        public static void UpdateExtender(int id, string title, string description, bool disabled, string ascx)
        {
            // Here id is @p0 and comes first, unlike the tables whose updates pass it last.
            Db.Execute("UPDATE extenders SET title = @p1, description = @p2, disabled = @p3, ascx = @p4 WHERE id = @p0",
                       id, title, description, disabled, ascx);
        }

        public static void DeleteExtender(int id)
        {
            Db.Execute("DELETE FROM extenders WHERE id = @p0", id);
        }
    }
}
