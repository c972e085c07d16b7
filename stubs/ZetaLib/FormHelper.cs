// Stand-in for ZetaLib (the maker's library, which can't be had here): FormHelper, with only the
// members that the client calls.
using System;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;
using ZetaLib.Core.Common;

namespace ZetaLib.Windows.Common
{
    /// <summary>
    /// Keeps named values for the current user in the application's registry key
    /// (Application.UserAppDataRegistry), stored at once and read back by any later run.
    /// </summary>
    public static class FormHelper
    {
        public static object RestoreValue(string name)
        {
            return RestoreValue(name, null);
        }

        public static object RestoreValue(string name, object fallback)
        {
            return Application.UserAppDataRegistry.GetValue(name, fallback);
        }

        /// <summary>
        /// Values are stored as invariant text (dates in round-trip form) that ConvertHelper reads
        /// back; null removes the value, so the fallback is read again.
        /// </summary>
        public static void SaveValue(string name, object value)
        {
            RegistryKey key = Application.UserAppDataRegistry;
            if (value == null)
                key.DeleteValue(name, false);
            else if (value is DateTime)
                key.SetValue(name, ((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
            else
                key.SetValue(name, ConvertHelper.ToString(value));
            key.Flush();
        }
    }
}
