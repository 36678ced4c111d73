/*
 * Returns the id and description of every columns row, ordered by id.
 */
using System.Data;

namespace ZAdmin
{
    public static class Columns
    {
        public static DataTable GetColumns()
        {
            return Db.Query("SELECT id, description FROM columns ORDER BY id");
        }
    }
}
