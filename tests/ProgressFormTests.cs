/*
 * Drives the real progress dialog from end to end. Each test writes temp files, stores settings,
 * shows the dialog modally, then inspects the clipboard and any exception routed to
 * Application.ThreadException. Links found on the clipboard are downloaded and the zip's entry
 * names compared, and every run also checks that no temporary zip is left behind in the temp
 * folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using VelneLio.ClientLib;
using VelneLio.WindowsClient.Code;
using VelneLio.WindowsClient.Forms;
using VelneLio.WindowsClient.Properties;

namespace VelneLio.WindowsClient.Tests
{
    /// <summary>
    /// Runs ProgressForm as the program does, against the stand-in upload service that tests/run
    /// starts with the key below.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class ProgressFormTests : StoredSettingsFixture
    {
        private const string ServiceApiKey = "test-key";
        /// <summary>
        /// A known text: finding it unchanged after a run shows that no link was copied.
        /// </summary>
        private const string ClipboardBefore = "nothing uploaded";

        private string folder;
        private Exception threadException;

        [SetUp]
        public void CreateFilesAndSettings()
        {
            // A fresh folder named by a GUID keeps runs apart and lets TearDown delete it whole.
            folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(folder, "dir", "sub"));
            // Four files on three levels, so folder uploads exercise nested paths inside the zip.
            foreach (string file in new[] { "a.txt", "b.txt", "dir/c.txt", "dir/sub/d.txt" })
                File.WriteAllText(Path.Combine(folder, file), "content of " + file);

            Options.Current.ShowUploadFinishedMessageBox = false;
            // Upload reads its result from the clipboard, so copying the link must be on.
            Options.Current.CopyUrlToClipboard = true;
            Options.Current.WebServiceApiKey = ServiceApiKey;
            Clipboard.SetText(ClipboardBefore);

            // Installed before the form is created, so that exceptions thrown by completion
            // handlers reach OnThreadException instead of vanishing.
            ThreadExceptionSynchronizationContext.Install();
            // Reset for every test, because NUnit reuses the fixture instance and an earlier
            // failure would otherwise remain.
            threadException = null;
            Application.ThreadException += OnThreadException;
        }

        [TearDown]
        public void DeleteFiles()
        {
            // Application.ThreadException is static, so without this every test would add one more
            // handler.
            Application.ThreadException -= OnThreadException;
            Directory.Delete(folder, true);
        }

        private void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            threadException = e.Exception;
        }

        /// <summary>
        /// Shows the dialog for the paths below the test folder, checks that no temp zip is left,
        /// and gives what the clipboard then holds.
        /// </summary>
        private string Upload(Action<ProgressForm> whenShown, params string[] paths)
        {
            ListView filesListView = new ListView();
            foreach (string path in paths.Select(p => Path.Combine(folder, p)))
                filesListView.Items.Add(path).Tag = Directory.Exists(path) ? (object)new DirectoryInfo(path) : new FileInfo(path);

            // The snapshot lets the check after the dialog tolerate zips that were already there,
            // while still catching one this run failed to delete.
            string[] zipsBefore = Directory.GetFiles(Path.GetTempPath(), "*.zip");
            using (ProgressForm form = new ProgressForm(filesListView, new VelneLioInformation()))
            {
                if (whenShown != null)
                    form.Shown += (sender, e) => whenShown(form);
                form.ShowDialog();
            }
            CollectionAssert.AreEquivalent(zipsBefore, Directory.GetFiles(Path.GetTempPath(), "*.zip"), "temp zip left");
            return Clipboard.GetText();
        }

        private static string[] DownloadZipEntryNames(string url)
        {
            using (WebClient webClient = new WebClient())
            using (ZipArchive zip = new ZipArchive(new MemoryStream(webClient.DownloadData(url))))
                return zip.Entries.Select(entry => entry.FullName).ToArray();
        }

        [Test]
        public void UploadPutsTheLinkToTheZipOnTheClipboard()
        {
            // Loose files go to the zip's root, and the folder's files keep the folder's name as a
            // prefix.
            string url = Upload(null, "a.txt", "b.txt", "dir");

            Assert.IsNull(threadException);
            CollectionAssert.AreEquivalent(new[] { "a.txt", "b.txt", "dir/c.txt", "dir/sub/d.txt" }, DownloadZipEntryNames(url));
        }

        [Test]
        public void UploadOfASingleFolderPutsItsFilesAtTheRoot()
        {
            string url = Upload(null, "dir");

            // Unlike the mixed case, a lone folder is zipped without its own name.
            CollectionAssert.AreEquivalent(new[] { "c.txt", "sub/d.txt" }, DownloadZipEntryNames(url));
        }

        [Test]
        public void CancelWhileCompressingUploadsNothing()
        {
            // Shown handlers run in the order they were added, so ProgressForm has started its
            // compression when the button is pressed.
            string clipboard = Upload(form => ((Button)form.CancelButton).PerformClick(), "a.txt", "b.txt", "dir");

            Assert.IsNull(threadException);
            Assert.AreEqual(ClipboardBefore, clipboard);
        }

        [Test]
        public void CancelWhileUploadingShowsTheCanceledText()
        {
            // 20 MB that don't compress, so the transfer is still going at its first percentage.
            byte[] content = new byte[20 << 20];
            // The fixed seed makes the data the same on every run.
            new Random(1).NextBytes(content);
            File.WriteAllBytes(Path.Combine(folder, "large.bin"), content);
            string lastProgressText = null;

            string clipboard = Upload(form =>
            {
                Control progressLabel = form.Controls["progressLabel"];
                progressLabel.TextChanged += (sender, e) =>
                {
                    // 0% is the first percentage reported, so the cancel lands while the upload is
                    // still running.
                    if (progressLabel.Text == string.Format(Resources.Str_ProgressForm_UploadingPercent, 0))
                        ((Button)form.CancelButton).PerformClick();
                };
                // Read while the form still exists; it is disposed once ShowDialog returns.
                form.FormClosed += (sender, e) => lastProgressText = progressLabel.Text;
            }, "large.bin");

            Assert.IsNull(threadException);
            Assert.AreEqual(Resources.Str_ProgressForm_UploadingCanceled, lastProgressText);
            Assert.AreEqual(ClipboardBefore, clipboard);
        }

        [Test]
        public void RefusedApiKeyEndsWithTheErrorAndNoLink()
        {
            // The service is expected to refuse this key, and the resulting WebException must
            // travel the thread exception route instead of being swallowed.
            Options.Current.WebServiceApiKey = "wrong key";

            string clipboard = Upload(null, "a.txt");

            Assert.IsInstanceOf<WebException>(threadException);
            Assert.AreEqual(ClipboardBefore, clipboard);
        }
    }
}
