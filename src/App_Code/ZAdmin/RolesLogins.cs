/*
 * Looks up a login's role and disabled flag by exact username and password match, and a role's
 * allow value by its id.
 */
using System.Data;

namespace ZAdmin
{
    public static class RolesLogins
    {
        public static DataTable GetUser(string username, string password)
        {
            return Db.Query("SELECT role, disabled FROM logins WHERE username = @p0 AND password = @p1",
                            username, password);
        }

        public static DataTable GetRole(int id)
        {
            return Db.Query("SELECT allow FROM roles WHERE id = @p0", id);
        }
    }
}
