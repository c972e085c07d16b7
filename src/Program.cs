/*
 * Starts the client in one of two ways: with paths on the command line it turns each into a file
 * or folder item and runs the progress dialog over them, and with none it opens a property grid
 * over the shared options. The exception context and handler are set up before any form exists, so
 * that an error rethrown from a completion callback ends in a dialog rather than ending the
 * process.
 */
using System;
using System.IO;
using System.Windows.Forms;
using VelneLio.ClientLib;
using VelneLio.WindowsClient.Code;
using VelneLio.WindowsClient.Forms;

namespace VelneLio.WindowsClient
{
    internal static class Program
    {
        /// <summary>
        /// With paths, zips and uploads them; with none, shows the settings.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Must come before the first control is created, because Install turns off WinForms'
            // own automatic context, which would otherwise take the UI thread's place.
            ThreadExceptionSynchronizationContext.Install();
            // Mono prints an unhandled UI exception and quits; the .NET Framework shows this dialog.
            Application.ThreadException += (sender, e) => new ThreadExceptionDialog(e.Exception).ShowDialog();

            if (args.Length > 0)
            {
                ListView filesListView = new ListView();
                foreach (string path in args)
                {
                    ListViewItem item = filesListView.Items.Add(path);
                    // A path that is not an existing folder is taken as a file, even when nothing
                    // exists there.
                    item.Tag = Directory.Exists(path) ? (object)new DirectoryInfo(path) : new FileInfo(path);
                }
                using (ProgressForm form = new ProgressForm(filesListView, new VelneLioInformation()))
                {
                    form.ShowDialog();
                }
            }
            else
            {
                using (Form form = new Form())
                {
                    form.Text = "VelneLio";
                    form.ClientSize = new System.Drawing.Size(400, 500);
                    form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = Options.Current });
                    form.ShowDialog();
                }
            }
        }
    }
}
