/*
 * Query and Execute each open their own connection through Open, build one command with positional
 * parameters and dispose the connection when done, so no connection or transaction spans two
 * calls. Open expands the data folder in the connection string and creates the database file once,
 * under a lock shared by all requests.
 */
using System.Configuration;
using System.Data;
using System.IO;
using System.Web.Hosting;
using Mono.Data.Sqlite;

namespace ZAdmin
{
    /// <summary>
    /// Runs the panel's SQL on the SQLite database named by the "zadmin" connection string. Values
    /// are passed as parameters @p0, @p1, ... When the database file is missing, it is created from
    /// App_Data/zadmin.sql.
    /// </summary>
    public static class Db
    {
        /// <summary>
        /// Serialises the existence check and creation, so two first requests cannot both run the
        /// schema script.
        /// </summary>
        private static readonly object createLock = new object();

        private static SqliteConnection Open()
        {
            string appData = HostingEnvironment.MapPath("~/App_Data/");
            string connectionString = ConfigurationManager.ConnectionStrings["zadmin"].ConnectionString
                                          .Replace("|DataDirectory|", appData);
            string file = new SqliteConnectionStringBuilder(connectionString).DataSource;
            lock (createLock)
            {
                // SQLite creates an empty file when it opens a missing one, so this check has to
                // come before any connection is opened.
                if (!File.Exists(file))
                {
                    using (SqliteConnection create = new SqliteConnection(connectionString))
                    {
                        create.Open();
                        // Reads the whole schema script and runs it as one command on the new
                        // file.
                        Command(create, File.ReadAllText(Path.Combine(appData, "zadmin.sql"))).ExecuteNonQuery();
                    }
                }
            }
            SqliteConnection connection = new SqliteConnection(connectionString);
            connection.Open();
            return connection;
        }

        private static SqliteCommand Command(SqliteConnection connection, string sql, params object[] values)
        {
            SqliteCommand command = new SqliteCommand(sql, connection);
            // Value i is bound to @pi, so the SQL must name parameters by the value's position:
            // Execute("... @p1 ... @p0", a, b) binds a to @p0 and b to @p1.
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            return command;
        }

        public static DataTable Query(string sql, params object[] values)
        {
            using (SqliteConnection connection = Open())
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(Command(connection, sql, values)))
            {
                DataTable table = new DataTable("result");
                // The rows are copied into memory, so the table stays usable after the connection
                // is closed.
                adapter.Fill(table);
                return table;
            }
        }

        public static int Execute(string sql, params object[] values)
        {
            using (SqliteConnection connection = Open())
                return Command(connection, sql, values).ExecuteNonQuery();
        }
    }
}
