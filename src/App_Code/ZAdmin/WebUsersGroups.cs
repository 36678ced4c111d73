/*
 * Keeps the web site's users and groups. Users are keyed by username, so UpdateUser finds the row
 * by the old name and can rename it; groups are keyed by id, and each user points to one group
 * through group_id.
 */
using System;
using System.Data;

namespace ZAdmin
{
    public static class WebUsersGroups
    {
        public static DataTable GetAllUsers()
        {
            return Db.Query("SELECT username, password, email, first, last, group_id, disabled, comment FROM webusers ORDER BY username");
        }

        public static DataTable GetAllGroups()
        {
            return Db.Query("SELECT id, name FROM webgroups ORDER BY name");
        }

        public static void AddUser(string username, string password, string email, string first, string last, int group,
                                   DateTime created, bool disabled, string comment)
        {
            // created is written only here; UpdateUser leaves it unchanged.
            Db.Execute("INSERT INTO webusers (username, password, email, first, last, group_id, created, disabled, comment) " +
                       "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                       username, password, email, first, last, group, created, disabled, comment);
        }

        public static void UpdateUser(string oldUsername, string username, string password, string email, string first, string last,
                                      int group, bool disabled, string comment)
        {
            // oldUsername is @p0 and the new values follow from @p1, so a rename and the other
            // changes happen in one statement.
            Db.Execute("UPDATE webusers SET username = @p1, password = @p2, email = @p3, first = @p4, last = @p5, group_id = @p6, " +
                       "disabled = @p7, comment = @p8 WHERE username = @p0",
                       oldUsername, username, password, email, first, last, group, disabled, comment);
        }

        public static void DeleteUser(string username)
        {
            Db.Execute("DELETE FROM webusers WHERE username = @p0", username);
        }

        public static void AddGroup(string name)
        {
            Db.Execute("INSERT INTO webgroups (name) VALUES (@p0)", name);
        }

        public static void UpdateGroup(int id, string name)
        {
            Db.Execute("UPDATE webgroups SET name = @p1 WHERE id = @p0", id, name);
        }

        /// <summary>Deletes the group; its users go back to group 0, "Registered user".</summary>
        public static void DeleteGroup(int id)
        {
            // Users are moved off the group before it goes, so none points to a removed group; the
            // two statements run on separate connections, so if the delete fails the users are
            // already in group 0 and the group remains.
            Db.Execute("UPDATE webusers SET group_id = 0 WHERE group_id = @p0", id);
            Db.Execute("DELETE FROM webgroups WHERE id = @p0", id);
        }
    }
}
