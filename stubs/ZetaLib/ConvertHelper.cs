// Stand-in for ZetaLib (the maker's library, which can't be had here): ConvertHelper, with only
// the members that the client calls.
using System;
using System.Globalization;

namespace ZetaLib.Core.Common
{
    /// <summary>
    /// Converts stored values back to their types; null or an unconvertible value gives the
    /// fallback, or the type's default where none is given.
    /// </summary>
    public static class ConvertHelper
    {
        public static bool ToBoolean(object value)
        {
            return ToBoolean(value, false);
        }

        public static bool ToBoolean(object value, bool fallback)
        {
            return ChangeType(value, fallback);
        }

        public static int ToInt32(object value, int fallback)
        {
            return ChangeType(value, fallback);
        }

        public static DateTime ToDateTime(object value, DateTime fallback)
        {
            return ChangeType(value, fallback);
        }

        public static string ToString(object value)
        {
            return ToString(value, null);
        }

        public static string ToString(object value, string fallback)
        {
            return value == null ? fallback : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static T ChangeType<T>(object value, T fallback)
        {
            if (value == null)
                return fallback;
            try
            {
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return fallback;
            }
            catch (InvalidCastException)
            {
                return fallback;
            }
            catch (OverflowException)
            {
                return fallback;
            }
        }
    }
}
