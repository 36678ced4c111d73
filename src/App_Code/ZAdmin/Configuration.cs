using System.Data;

namespace ZAdmin
{
    public static class Configuration
    {
        public static DataTable GetConfigurationValue(string key)
        {
            return Db.Query("SELECT value FROM configuration WHERE key = @p0", key);
        }

        /// <summary>Sets the key's value; a missing key is added only when addIfMissing is true.</summary>
        public static void UpdateKey(string key, string value, bool addIfMissing)
        {
            Db.Execute(addIfMissing ? "INSERT OR REPLACE INTO configuration (key, value) VALUES (@p0, @p1)"
                                    : "UPDATE configuration SET value = @p1 WHERE key = @p0", key, value);
        }
    }
}
