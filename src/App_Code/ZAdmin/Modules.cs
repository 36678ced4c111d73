/*
 * Lists and edits the modules table and lists the widget controls a module can point to; a module
 * row ties a name and description to a widget filename and to its saved property data.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.Hosting;

namespace ZAdmin
{
    public static class Modules
    {
        public static DataTable GetModules()
        {
            return Db.Query("SELECT id, name, description, filename, propertydata FROM modules ORDER BY name");
        }

        /// <summary>The names of the .ascx files in ~/widgets/custom/, without extension.</summary>
        public static string[] GetASCXFiles()
        {
            // Ordinal ordering compares character codes, so upper-case names sort before
            // lower-case ones: "Zeta" comes before "alpha".
            return Directory.GetFiles(HostingEnvironment.MapPath("~/widgets/custom/"), "*.ascx")
                            .Select(Path.GetFileNameWithoutExtension).OrderBy(name => name, StringComparer.Ordinal).ToArray();
        }

        public static void AddModule(string name, string description, string filename, string propertyData)
        {
            Db.Execute("INSERT INTO modules (name, description, filename, propertydata) VALUES (@p0, @p1, @p2, @p3)",
                       name, description, filename, propertyData);
        }

        public static void UpdateModule(int id, string name, string description, string filename, string propertyData)
        {
            // id is @p0 here and the new values follow as @p1 to @p4.
            Db.Execute("UPDATE modules SET name = @p1, description = @p2, filename = @p3, propertydata = @p4 WHERE id = @p0",
                       id, name, description, filename, propertyData);
        }

        public static void DeleteModule(int id)
        {
            Db.Execute("DELETE FROM modules WHERE id = @p0", id);
        }
    }
}
