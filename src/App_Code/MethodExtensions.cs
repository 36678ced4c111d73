using System;

namespace MethodExtensions
{
    /// <summary>
    /// Conversions the pages use on text boxes and on database values, where DBNull stands for
    /// "no value".
    /// </summary>
    public static class Extensions
    {
        public static bool IsInteger(this string value)
        {
            int result;
            return int.TryParse(value, out result);
        }

        public static int ToInt32(this string value)
        {
            return int.Parse(value);
        }

        private static bool IsNull(object value)
        {
            return value == null || value == DBNull.Value;
        }

        public static int NullToZero(this object value)
        {
            return IsNull(value) ? 0 : Convert.ToInt32(value);
        }

        public static int NullToOne(this object value)
        {
            return IsNull(value) ? 1 : Convert.ToInt32(value);
        }

        public static bool NullToFalseValue(this object value)
        {
            return !IsNull(value) && Convert.ToBoolean(value);
        }

        public static bool NullToTrueValue(this object value)
        {
            return IsNull(value) || Convert.ToBoolean(value);
        }

        public static string NullToEmptyString(this object value)
        {
            return IsNull(value) ? "" : value.ToString();
        }

        /// <summary>
        /// Makes a path start and end with a slash: "assets/a" becomes "/assets/a/".
        /// </summary>
        public static string Slash(this string path)
        {
            return "/" + path.Trim('/') + "/";
        }
    }
}
