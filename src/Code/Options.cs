/*
 * Exposes the client's user settings through one shared instance whose properties read and write
 * named values via FormHelper.RestoreValue and FormHelper.SaveValue, so the object itself holds no
 * state and each read goes back to the store. The Localizable attributes give each browsable
 * property a resource key for its category, display name and description, and Browsable(false)
 * hides the helpers from a property grid. It also launches online command links:
 * ExecuteOnlineCommandUrl builds a Dispatch URL carrying Cmd and a {DefaultAppParams} placeholder,
 * and ShellExecute swaps that placeholder for a query string of language, API key, client version,
 * build time, OS and runtime versions before passing the URL to the shell. NeedCheckForUpdates
 * combines the interval setting with the stored last-check time.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.Services.Protocols;
using System.Reflection;
using System.Threading;
using System.Collections.Generic;
using System.IO;
//
using ZetaLib.Windows.Common;
using ZetaLib.Core.Net;
using ZetaLib.Core.IO;
using ZetaLib.Core.Common;
using ZetaLib.Windows.Dialogs;
using VelneLio.WindowsClient.Properties;
using ZetaLib.Core.Diagnostics;

using System.ComponentModel.Design;

using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Forms;

namespace VelneLio.WindowsClient.Code
{
    /// <summary>
    /// Callers outside the class reach it only through Current, because the constructor is private;
    /// since there are no instance fields, every setting lives in the FormHelper store.
    /// </summary>
    public sealed class Options
    {
        private Options()
        {
        }

        public void ShellExecute(string url)
        {
            ProcessStartInfo psi = new ProcessStartInfo();
            // Expansion happens here, so a caller may pass any URL with or without the
            // {DefaultAppParams} placeholder.
            psi.FileName = ExpandCommonUrlParameters(url);
            // With shell execute on, the operating system opens the string with its registered
            // handler, usually the default browser for an http or https URL, instead of starting
            // it as an executable path.
            psi.UseShellExecute = true;
            System.Diagnostics.Process.Start(psi);
        }

        private string ExpandCommonUrlParameters(string url)
        {
            // Null or empty input comes back unchanged, so Replace is never called on null.
            if (string.IsNullOrEmpty(url))
                return url;

            // Replace swaps every occurrence, and the parameter string is rebuilt on each call, so
            // a changed API key shows up in the next link at once.
            return url.Replace("{DefaultAppParams}", CommonUrlParameters);
        }

        [Browsable(false)]
        private string CommonUrlParameters
        {
            get
            {
                // Builds key=value pairs joined by "&"; only the values are URL-encoded, after
                // ConvertHelper.ToString, so keys are written as they stand.
                var dict = new Dictionary<string, object>();
                var a = Assembly.GetEntryAssembly();
                var ver = a.GetName().Version;
                // The entry assembly file's last write time, in local time, is sent as the client
                // version date; its text form follows the current culture.
                var dt = File.GetLastWriteTime(a.Location);
                // Two-letter code of the UI culture, e.g. a UI culture of en-US gives "l=en".
                dict["l"] = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                // The service key is sent in the query string of a browser URL, so whatever is
                // stored in WebServiceApiKey leaves the machine with every command link; the
                // Dispatch address is https, so it is not sent in the clear.
                dict["ApiKey"] = WebServiceApiKey;
                dict["ClientVersionNo"] = ver.ToString();
                dict["ClientVersionDate"] = dt.ToString();
                dict["OS"] = Environment.OSVersion.VersionString;
                // Environment.Version is a Version object; the loop turns it into text through
                // ConvertHelper.ToString like the other values.
                dict["NetVersion"] = Environment.Version;
                dict["from"] = "windowsclient";
                string s = string.Empty;
                foreach (string key in dict.Keys)
                {
                    // The first pair, "l=...", is never empty, so every pair after it gets exactly
                    // one "&" before it and the string has no leading or trailing separator.
                    if (!string.IsNullOrEmpty(s))
                        s += "&";
                    s += key + "=" + PathHelper.UrlEncode(ConvertHelper.ToString(dict[key]));
                }
                return s;
            }
        }

        public void ExecuteOnlineCommandUrl(string command)
        {
            // The command URL still holds the placeholder at this point; ShellExecute fills it in.
            ShellExecute(GetOnlineCommandUrl(command));
        }

        private static string GetOnlineCommandUrl(string command)
        {
            // The doubled braces make string.Format emit a literal {DefaultAppParams}. For a
            // command " help " the result is the Dispatch URL plus "?Cmd=help&{DefaultAppParams}".
            // command must not be null, since Trim is called on it.
            return string.Format("{0}?Cmd={1}&{{DefaultAppParams}}", DispatchBaseUrl, command.Trim());
        }

        [Browsable(false)]
        private static string DispatchBaseUrl
        {
            get { return "https://www.fileshare.example/Dispatch.aspx"; }
        }

        public static Options Current
        {
            get { return Options.current; }
        }

        /// <summary>
        /// Created once, when the type is first used; readonly keeps Current returning the same
        /// instance.
        /// </summary>
        private static readonly Options current = new Options();

        #region Miscellaneous

        [LocalizableCategory("Str_Category_Miscellaneous", typeof(Resources))]
        [LocalizableDisplayName("Str_DisplayName_ShowUploadFinishedMessageBox", typeof(Resources))]
        [LocalizableDescription("Str_Description_ShowUploadFinishedMessageBox", typeof(Resources))]
        [DefaultValue(true)]
        [Browsable(true)]
        public bool ShowUploadFinishedMessageBox
        {
            // Reads the same key the setter writes, with true passed to ConvertHelper.ToBoolean as
            // the fallback.
            get { return ConvertHelper.ToBoolean(FormHelper.RestoreValue("ShowUploadFinishedMessageBox"), true); }
            set { FormHelper.SaveValue("ShowUploadFinishedMessageBox", value); }
        }

        [LocalizableCategory("Str_Category_Miscellaneous", typeof(Resources))]
        [LocalizableDisplayName("Str_DisplayName_CopyUrlToClipboard", typeof(Resources))]
        [LocalizableDescription("Str_Description_CopyUrlToClipboard", typeof(Resources))]
        [DefaultValue(true)]
        [Browsable(true)]
        public bool CopyUrlToClipboard
        {
            get { return ConvertHelper.ToBoolean(FormHelper.RestoreValue("CopyUrlToClipboard"), true); }
            set { FormHelper.SaveValue("CopyUrlToClipboard", value); }
        }

        [LocalizableCategory("Str_Category_Miscellaneous", typeof(Resources))]
        [LocalizableDisplayName("Str_DisplayName_AutomaticallyCheckForUpdatesIntervalDays", typeof(Resources))]
        [LocalizableDescription("Str_Description_AutomaticallyCheckForUpdatesIntervalDays", typeof(Resources))]
        [DefaultValue(3)]
        [Browsable(true)]
        public int AutomaticallyCheckForUpdatesIntervalDays
        {
            get
            {
                // The stored value is clamped on read to the range 0 to 100: a stored 250 reads as
                // 100 and -5 reads as 0, which turns update checks off in NeedCheckForUpdates.
                int iv = ConvertHelper.ToInt32(FormHelper.RestoreValue("AutomaticallyCheckForUpdatesIntervalDays"), 3);
                return Math.Max(0, Math.Min(iv, 100));
            }
            // The raw value is saved without clamping, so out-of-range numbers stay in the store
            // and are only limited when read.
            set { FormHelper.SaveValue("AutomaticallyCheckForUpdatesIntervalDays", value); }
        }

        [LocalizableCategory("Str_Category_Miscellaneous", typeof(Resources))]
        [LocalizableDisplayName("Str_DisplayName_WebServiceApiKey", typeof(Resources))]
        [LocalizableDescription("Str_Description_WebServiceApiKey", typeof(Resources))]
        [DefaultValue("")]
        [Browsable(true)]
        public string WebServiceApiKey
        {
            // Empty string is the fallback, so callers get a string rather than null when no key
            // is stored.
            get { return ConvertHelper.ToString(FormHelper.RestoreValue("WebServiceApiKey"), string.Empty); }
            set { FormHelper.SaveValue("WebServiceApiKey", value); }
        }

        #endregion

        #region Personal

        [LocalizableCategory("Str_Category_Personal", typeof(Resources))]
        [LocalizableDisplayName("Str_DisplayName_Signature", typeof(Resources))]
        [LocalizableDescription("Str_Description_Signature", typeof(Resources))]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        [DefaultValue("")]
        [Browsable(true)]
        public string Signature
        {
            get
            {
                // Unlike the Miscellaneous settings, the default goes to RestoreValue rather than
                // to ConvertHelper. Trimming happens on read, so "  Regards \n" comes back as
                // "Regards".
                string s = ConvertHelper.ToString(FormHelper.RestoreValue("Signature", string.Empty));
                if (!string.IsNullOrEmpty(s))
                    s = s.Trim();
                return s;
            }
            // The value is saved untrimmed; surrounding whitespace stays in the store but the
            // getter never returns it.
            set { FormHelper.SaveValue("Signature", value); }
        }

        [LocalizableCategory("Str_Category_Personal", typeof(Resources))]
        [LocalizableDisplayName("Str_DisplayName_EMailSenderName", typeof(Resources))]
        [LocalizableDescription("Str_Description_EMailSenderName", typeof(Resources))]
        [DefaultValue("")]
        [Browsable(true)]
        public string EMailSenderName
        {
            get
            {
                string s = ConvertHelper.ToString(FormHelper.RestoreValue("EMailSenderName", string.Empty));
                if (!string.IsNullOrEmpty(s))
                    s = s.Trim();
                return s;
            }
            set { FormHelper.SaveValue("EMailSenderName", value); }
        }

        [LocalizableCategory("Str_Category_Personal", typeof(Resources))]
        [LocalizableDisplayName("Str_DisplayName_EMailSenderAddress", typeof(Resources))]
        [LocalizableDescription("Str_Description_EMailSenderAddress", typeof(Resources))]
        [DefaultValue("")]
        [Browsable(true)]
        public string EMailSenderAddress
        {
            get
            {
                // Same read pattern as Signature: string.Empty as the stored default, then
                // trimmed.
                string s = ConvertHelper.ToString(FormHelper.RestoreValue("EMailSenderAddress", string.Empty));
                if (!string.IsNullOrEmpty(s))
                    s = s.Trim();
                return s;
            }
            set { FormHelper.SaveValue("EMailSenderAddress", value); }
        }

        [LocalizableCategory("Str_Category_Personal", typeof(Resources))]
        [LocalizableDisplayName("Str_DisplayName_EMailReplyToName", typeof(Resources))]
        [LocalizableDescription("Str_Description_EMailReplyToName", typeof(Resources))]
        [DefaultValue("")]
        [Browsable(true)]
        public string EMailReplyToName
        {
            get
            {
                string s = ConvertHelper.ToString(FormHelper.RestoreValue("EMailReplyToName", string.Empty));
                if (!string.IsNullOrEmpty(s))
                    s = s.Trim();
                return s;
            }
            set { FormHelper.SaveValue("EMailReplyToName", value); }
        }

        [LocalizableCategory("Str_Category_Personal", typeof(Resources))]
        [LocalizableDisplayName("Str_DisplayName_EMailReplyToAddress", typeof(Resources))]
        [LocalizableDescription("Str_Description_EMailReplyToAddress", typeof(Resources))]
        [DefaultValue("")]
        [Browsable(true)]
        public string EMailReplyToAddress
        {
            get
            {
                string s = ConvertHelper.ToString(FormHelper.RestoreValue("EMailReplyToAddress", string.Empty));
                if (!string.IsNullOrEmpty(s))
                    s = s.Trim();
                return s;
            }
            set { FormHelper.SaveValue("EMailReplyToAddress", value); }
        }

        #endregion

        #region ProxyServer

        [LocalizableCategory("Str_Category_ProxyServer", typeof(Resources))]
        [LocalizableDisplayName("Str_DisplayName_UseProxyServer", typeof(Resources))]
        [LocalizableDescription("Str_Description_UseProxyServer", typeof(Resources))]
        [DefaultValue(false)]
        [Browsable(true)]
        public bool UseProxyServer
        {
            // The default false is handed to RestoreValue, whereas the Miscellaneous booleans give
            // their default to ConvertHelper.ToBoolean.
            get { return ConvertHelper.ToBoolean(FormHelper.RestoreValue("UseProxyServer", false)); }
            set { FormHelper.SaveValue("UseProxyServer", value); }
        }

        [LocalizableCategory("Str_Category_ProxyServer", typeof(Resources))]
        [LocalizableDisplayName("Str_DisplayName_ProxyCredentialsUserName", typeof(Resources))]
        [LocalizableDescription("Str_Description_ProxyCredentialsUserName", typeof(Resources))]
        [DefaultValue("")]
        [Browsable(true)]
        public string ProxyCredentialsUserName
        {
            // null is the stored default here, unlike the Personal strings, which pass
            // string.Empty and trim; these proxy values are returned exactly as
            // ConvertHelper.ToString yields them.
            get { return ConvertHelper.ToString(FormHelper.RestoreValue("ProxyCredentialsUserName", null)); }
            set { FormHelper.SaveValue("ProxyCredentialsUserName", value); }
        }

        [LocalizableCategory("Str_Category_ProxyServer", typeof(Resources))]
        [LocalizableDisplayName("Str_DisplayName_ProxyCredentialsPassword", typeof(Resources))]
        [LocalizableDescription("Str_Description_ProxyCredentialsPassword", typeof(Resources))]
        [DefaultValue("")]
        [Browsable(true)]
        public string ProxyCredentialsPassword
        {
            get { return ConvertHelper.ToString(FormHelper.RestoreValue("ProxyCredentialsPassword", null)); }
            set { FormHelper.SaveValue("ProxyCredentialsPassword", value); }
        }

        [LocalizableCategory("Str_Category_ProxyServer", typeof(Resources))]
        [LocalizableDisplayName("Str_DisplayName_ProxyCredentialsDomain", typeof(Resources))]
        [LocalizableDescription("Str_Description_ProxyCredentialsDomain", typeof(Resources))]
        [DefaultValue("")]
        [Browsable(true)]
        public string ProxyCredentialsDomain
        {
            get { return ConvertHelper.ToString(FormHelper.RestoreValue("ProxyCredentialsDomain", null)); }
            set { FormHelper.SaveValue("ProxyCredentialsDomain", value); }
        }

        [LocalizableCategory("Str_Category_ProxyServer", typeof(Resources))]
        [LocalizableDisplayName("Str_DisplayName_ProxyAddress", typeof(Resources))]
        [LocalizableDescription("Str_Description_ProxyAddress", typeof(Resources))]
        [DefaultValue("")]
        [Browsable(true)]
        public string ProxyAddress
        {
            get { return ConvertHelper.ToString(FormHelper.RestoreValue("ProxyAddress", null)); }
            set { FormHelper.SaveValue("ProxyAddress", value); }
        }

        [LocalizableCategory("Str_Category_ProxyServer", typeof(Resources))]
        [LocalizableDisplayName("Str_DisplayName_ProxyPreAuthenticate", typeof(Resources))]
        [LocalizableDescription("Str_Description_ProxyPreAuthenticate", typeof(Resources))]
        [DefaultValue(false)]
        [Browsable(true)]
        public bool ProxyPreAuthenticate
        {
            get { return ConvertHelper.ToBoolean(FormHelper.RestoreValue("ProxyPreAuthenticate", false)); }
            set { FormHelper.SaveValue("ProxyPreAuthenticate", value); }
        }

        #endregion

        [Browsable(false)]
        internal bool NeedCheckForUpdates
        {
            get
            {
                // Uses the clamped getter, so any stored value of 0 or below disables checks and
                // anything above 100 acts as 100.
                int iv = AutomaticallyCheckForUpdatesIntervalDays;
                if (iv <= 0)
                    return false;
                // With an interval of 3 and a last check Monday at 10:00, a check is due from
                // Thursday at 10:00 on; the comparison is inclusive.
                DateTime t = LastUpdateCheckDate.AddDays(iv);
                return (t <= DateTime.Now);
            }
        }

        [Browsable(false)]
        internal static DateTime LastUpdateCheckDate
        {
            // DateTime.MinValue is the fallback, so with no recorded check, MinValue plus the
            // interval is long past and NeedCheckForUpdates returns true.
            get { return ConvertHelper.ToDateTime(FormHelper.RestoreValue("LastUpdateCheckDate"), DateTime.MinValue); }
            // NeedCheckForUpdates only turns false again after a newer time is written here.
            set { FormHelper.SaveValue("LastUpdateCheckDate", value); }
        }
    }
}
