/*
 * Returns every contact category's id and name, sorted by name.
 */
using System.Data;

namespace ZAdmin
{
    public static class Contacts
    {
        public static DataTable GetCategories()
        {
            return Db.Query("SELECT id, name FROM contacts_categories ORDER BY name");
        }
    }
}
