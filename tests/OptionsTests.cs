/*
 * Checks the shared Options object from a blank start, since the base fixture empties the
 * application's registry key around every test. Each test sets values and reads them straight back
 * through the same instance. Beyond round trips, the tests pin down the update interval's bounds,
 * trimming of text, property-grid texts taken from resources, the help URL and when an update
 * check falls due.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using NUnit.Framework;
using VelneLio.WindowsClient.Code;
using VelneLio.WindowsClient.Properties;

namespace VelneLio.WindowsClient.Tests
{
    [TestFixture]
    public class OptionsTests : StoredSettingsFixture
    {
        /// <summary>
        /// Every test works on this one instance, so a value set here is seen by any later read
        /// within the same test.
        /// </summary>
        private static Options Options
        {
            get { return Options.Current; }
        }

        [Test]
        public void NothingStoredGivesTheDefaults()
        {
            Assert.IsTrue(Options.ShowUploadFinishedMessageBox);
            Assert.IsTrue(Options.CopyUrlToClipboard);
            Assert.AreEqual(3, Options.AutomaticallyCheckForUpdatesIntervalDays);
            Assert.AreEqual(string.Empty, Options.WebServiceApiKey);
            Assert.AreEqual(string.Empty, Options.Signature);
            Assert.IsFalse(Options.UseProxyServer);
            Assert.IsNull(Options.ProxyAddress);
            // MinValue stands for never checked, which NeedCheckForUpdates is later expected to
            // treat as due.
            Assert.AreEqual(DateTime.MinValue, Options.LastUpdateCheckDate);
        }

        [Test]
        public void SavedValuesReadBackEqual()
        {
            // Now carries sub-second ticks, so the equality check below fails unless the stored
            // form keeps the full precision.
            DateTime checkDate = DateTime.Now;
            Options.CopyUrlToClipboard = false;
            Options.UseProxyServer = true;
            Options.AutomaticallyCheckForUpdatesIntervalDays = 42;
            Options.ProxyAddress = "proxy.example:8080";
            Options.LastUpdateCheckDate = checkDate;

            Assert.IsFalse(Options.CopyUrlToClipboard);
            Assert.IsTrue(Options.UseProxyServer);
            Assert.AreEqual(42, Options.AutomaticallyCheckForUpdatesIntervalDays);
            Assert.AreEqual("proxy.example:8080", Options.ProxyAddress);
            Assert.AreEqual(checkDate, Options.LastUpdateCheckDate);
        }

        [Test]
        public void UpdateIntervalIsClampedOnRead()
        {
            Options.AutomaticallyCheckForUpdatesIntervalDays = 250;
            // 250 is expected to read back as 100 and -5 as 0, so the readable range is 0 to 100.
            Assert.AreEqual(100, Options.AutomaticallyCheckForUpdatesIntervalDays);
            Options.AutomaticallyCheckForUpdatesIntervalDays = -5;
            Assert.AreEqual(0, Options.AutomaticallyCheckForUpdatesIntervalDays);
        }

        [Test]
        public void PersonalFieldsAreTrimmedOnRead()
        {
            Options.Signature = "  Kind regards\r\n  ";
            // Spaces and the line break on both ends are all expected to be dropped.
            Assert.AreEqual("Kind regards", Options.Signature);
        }

        [Test]
        public void PropertyGridShowsTheTextsOfResources()
        {
            PropertyDescriptor property = TypeDescriptor.GetProperties(Options)["ProxyAddress"];
            // The category is compared to literal English text, so this check depends on which
            // culture's resources are loaded.
            Assert.AreEqual("Proxy server", property.Category);
            Assert.AreEqual(Resources.Str_DisplayName_ProxyAddress, property.DisplayName);
            Assert.AreEqual(Resources.Str_Description_ProxyAddress, property.Description);
            // These checks keep the equalities above from passing when both sides are null or
            // empty because a resource is missing.
            Assert.IsNotEmpty(property.DisplayName);
            Assert.IsNotEmpty(property.Description);
        }

        [Test]
        public void OnlineCommandUrlIsHttps()
        {
            // The API key goes into this URL's query; the rest of it needs an entry assembly,
            // which nunit-console's test domain lacks.
            MethodInfo getOnlineCommandUrl = typeof(Options).GetMethod("GetOnlineCommandUrl", BindingFlags.NonPublic | BindingFlags.Static);
            // The private method is reached by reflection; the padded argument is expected to come
            // out trimmed, and the default-parameters placeholder stays unexpanded in this result.
            Assert.AreEqual("https://www.fileshare.example/Dispatch.aspx?Cmd=help&{DefaultAppParams}", getOnlineCommandUrl.Invoke(null, new object[] { " help " }));
        }

        [Test]
        public void UpdateCheckIsDueOnceTheIntervalHasPassed()
        {
            // An interval of 0 switches automatic checks off, whatever the last check date.
            Options.AutomaticallyCheckForUpdatesIntervalDays = 0;
            Assert.IsFalse(Options.NeedCheckForUpdates, "interval 0");

            Options.AutomaticallyCheckForUpdatesIntervalDays = 3;
            Assert.IsTrue(Options.NeedCheckForUpdates, "never checked");
            Options.LastUpdateCheckDate = DateTime.Now;
            Assert.IsFalse(Options.NeedCheckForUpdates, "just checked");
            // A check made just now is not due; one made three days back, the full interval, is
            // due again.
            Options.LastUpdateCheckDate = DateTime.Now.AddDays(-3);
            Assert.IsTrue(Options.NeedCheckForUpdates, "interval passed");
        }
    }
}
