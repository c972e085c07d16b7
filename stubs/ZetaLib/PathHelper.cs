// Stand-in for ZetaLib (the maker's library, which can't be had here): PathHelper, with only the
// members that the client calls.
using System;
using System.IO;

namespace ZetaLib.Core.IO
{
    public static class PathHelper
    {
        /// <summary>
        /// Percent-encodes a value for a URL's query string.
        /// </summary>
        public static string UrlEncode(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }

        public static string Combine(string path1, string path2)
        {
            return Path.Combine(path1, path2);
        }
    }
}
