/*
 * Compresses the files and folders listed in a ListView into a temporary zip file on a
 * BackgroundWorker, then uploads that zip with a VelneLioClient. Showing the form starts
 * compression, the worker's completion handler starts the upload, and the upload's completion
 * handler calls EndUploading, which closes the form. A WorkflowState value read and written under
 * a lock decides what the Cancel button stops and whether the form may close. Closing while idle
 * deletes the temporary zip. Step images and label styles change at each transition to mark the
 * current step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZetaLib.Core.IO;
using VelneLio.ClientLib;
using VelneLio.WindowsClient.Code;
using VelneLio.WindowsClient.Properties;
using ZetaLib.Core.IO.Compression;

namespace VelneLio.WindowsClient.Forms
{
	public partial class ProgressForm : Form
	{
        /// <summary>
        /// Guards the two synchronized properties below, because the compression worker reads the
        /// temp path on a background thread while the UI thread reads and writes both values.
        /// </summary>
        private readonly object thisLock = new object();
        /// <summary>
        /// One boxed Guid passed both to TransferFileAsync and to CancelAsync, so a cancel request
        /// names the same transfer that was started.
        /// </summary>
        private readonly object fscUserState = Guid.NewGuid();

	    /// <summary>
	    /// Idle holds before the form is shown and again once EndUploading runs; Compressing lasts
	    /// while the worker runs, and Uploading lasts while the client transfers.
	    /// </summary>
	    private enum WorkflowState
	    {
	        Idle,
	        Compressing,
            Uploading
	    }

	    /// <summary>
	    /// Read only in ProgressForm_Shown: each item's Tag supplies a FileInfo or DirectoryInfo to
	    /// compress.
	    /// </summary>
	    private readonly ListView filesListView;
        
		private readonly VelneLioInformation uploadInfo;
		private WorkflowState internalWorkflowState = WorkflowState.Idle;
		private VelneLioClient fsc;
	    private string internalTempZipFilePath;
	    /// <summary>
	    /// Set only after the download URL was placed on the clipboard; EndUploading then appends a
	    /// note to the success message.
	    /// </summary>
	    private bool copiedUrlToClipboard;

        public ProgressForm(ListView filesListView, VelneLioInformation uploadInfo)
		{
		    // The list, the upload info and the temp path are filled only outside design mode, so
		    // they stay null when the designer builds the form.
		    if (!this.DesignMode)
		    {
                this.filesListView = filesListView;
                this.uploadInfo = uploadInfo;

                // make a temporary (Guid-based) filename
                string guid = Math.Abs(Guid.NewGuid().ToString().GetHashCode()).ToString();
                this.tempZipFilePath = PathHelper.Combine(Path.GetTempPath(), guid + ".zip");
		    }

		    this.InitializeComponent();
		}

	    /// <summary>
	    /// Always returns true, so every cancel click goes ahead without a prompt.
	    /// </summary>
	    private static bool ConfirmCancel()
	    {
	        return true;
	    }

	    /// <summary>
	    /// The label is made visible on first use, so it can stay hidden until progress text
	    /// arrives.
	    /// </summary>
	    private void SetProgressText(string text)
	    {
	        this.progressLabel.Visible = true;
	        this.progressLabel.Text = text;
	    }

	    /// <summary>
	    /// Called for success, cancel and error alike, so the form always ends with
	    /// DialogResult.Cancel. The state is set to Idle before Close, because the FormClosing
	    /// handler cancels the close in any other state and would also skip deleting the temp zip.
	    /// </summary>
	    private void EndUploading(bool canceled)
		{
	        // set a valid status
            this.workflowState = WorkflowState.Idle;

			this.Cursor = Cursors.Default;
			
            if (!canceled)
			{
				if (Options.Current.ShowUploadFinishedMessageBox)
				{
		            string message = Resources.Str_ProgressForm_SuccessfullyUploadedMsg;
                    if (this.copiedUrlToClipboard)
                    {
                        message += Environment.NewLine;
                        message += Environment.NewLine;
                        message += Resources.Str_ProgressForm_CopiedUrlToClipboard;
                    }
                    MessageBox.Show(this, message, "VelneLio", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}

			DialogResult = DialogResult.Cancel;
			this.Close();
		}

        #region Synchronized (thread safe) properties

        /// <summary>
        /// Locked wrapper around internalWorkflowState; the UI thread reads it in the Cancel and
        /// FormClosing handlers.
        /// </summary>
        private WorkflowState workflowState
        {
            get
            {
                WorkflowState state;

                lock (this.thisLock)
                {
                    state = this.internalWorkflowState;
                }
                return state;
            }
            set
            {
                lock (this.thisLock)
                {
                    this.internalWorkflowState = value;
                }
            }
        }


        /// <summary>
        /// Locked wrapper around internalTempZipFilePath, which zipBackgroundWorker_DoWork reads on
        /// the worker thread.
        /// </summary>
        private string tempZipFilePath
        {
            get
            {
                string tempFilePath;

                lock (this.thisLock)
                {
                    tempFilePath = this.internalTempZipFilePath;
                }
                return tempFilePath;
            }
            set
            {
                lock (this.thisLock)
                {
                    this.internalTempZipFilePath = value;
                }
            }
        }

        #endregion Synchronized properties
        
        #region Event handlers

        private void ProgressForm_Load(object sender, EventArgs e)
		{
			this.CenterToParent();
        }

        /// <summary>
        /// Runs for EndUploading's Close and for user attempts alike; only the Idle state lets the
        /// form close and removes a leftover zip.
        /// </summary>
        private void ProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.workflowState == WorkflowState.Idle)
            {
                // remove possibly left temporary file
                if (this.tempZipFilePath != null && File.Exists(this.tempZipFilePath))
                {
                    File.Delete(this.tempZipFilePath);
                }
            }
            else  // if the workflow is going on: do not allow closing
            {
                e.Cancel = true;
            }
        }

		private void ProgressForm_Shown(object sender, EventArgs e)
		{
            // Pumps pending messages so the form is painted before the list is walked and the
            // worker started.
            Application.DoEvents();

            // Set before the worker starts, so a Cancel click arriving from here on stops
            // compression.
            this.workflowState = WorkflowState.Compressing;

            // start the compression in the background thread
            CompressHeterogenousInfos zipInfos = new CompressHeterogenousInfos();
            foreach (ListViewItem item in this.filesListView.Items)
            {
                // Items whose Tag is neither a FileInfo nor a DirectoryInfo are skipped.
                if (item.Tag is FileInfo)
                {
                    FileInfo fileInfo = item.Tag as FileInfo;
                    zipInfos.AddFile(fileInfo);
                }
                if (item.Tag is DirectoryInfo)
                {
                    DirectoryInfo dirInfo = item.Tag as DirectoryInfo;
                    // The folder's own name is passed as the last argument only when more than one
                    // item is listed; with a single item null is passed.
                    zipInfos.AddFolder(dirInfo, null, DeepMode.AllFolders, PathSaveMode.RelativeWithoutDrive, this.filesListView.Items.Count > 1 ? dirInfo.Name : null);
                }
            }

            this.progressBar.Enabled = true;
            Application.DoEvents();

            this.zipBackgroundWorker.RunWorkerAsync(zipInfos);
        }

        /// <summary>
        /// In the Compressing state the worker is asked to stop; in the Uploading state the client
        /// is. In any other state the click does nothing. The button is then disabled, so one
        /// request per step can be sent.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (this.workflowState == WorkflowState.Compressing)
            {
                if (ConfirmCancel())
                {
                    this.zipBackgroundWorker.CancelAsync();

                    this.buttonCancel.Enabled = false;
                    this.buttonCancel.ImageKey = string.Empty;
                    this.buttonCancel.Text = Resources.Str_ProgressForm_Cancelling;
                    this.stepOnePictureBox.Image = this.progressIndicatorImageList.Images["canceled"];
                    this.stepOneLabel.ForeColor = SystemColors.WindowText;
                    this.stepOneLabel.Font = new System.Drawing.Font(this.stepOneLabel.Font, FontStyle.Regular);
                }
            }
            else if (this.workflowState == WorkflowState.Uploading)
            {
                if (ConfirmCancel())
                {
                    this.fsc.CancelAsync(this.fscUserState);

                    this.buttonCancel.Enabled = false;
                    this.buttonCancel.ImageKey = string.Empty;
                    this.buttonCancel.Text = Resources.Str_ProgressForm_Cancelling;
                    this.stepTwoPictureBox.Image = this.progressIndicatorImageList.Images["canceled"];
                    this.stepTwoLabel.ForeColor = SystemColors.WindowText;
                    this.stepTwoLabel.Font = new System.Drawing.Font(this.stepTwoLabel.Font, FontStyle.Regular);
                }
            }
        }

        #endregion

        #region BackgroundWorker for compression

        private void zipBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            CompressHeterogenousInfos zipInfos = e.Argument as CompressHeterogenousInfos;
            BackgroundWorker bw = sender as BackgroundWorker;

            // The path is stored as the result before compressing, so the completion handler can
            // hand the same file to the upload.
            e.Result = this.tempZipFilePath;

            // start compression
            CompressionHelper.CompressHeterogenousToFile(zipInfos,
                new Cancelable(userState =>
                {
                    // Checked each time the compression helper invokes the callback, so a
                    // CancelAsync from the Cancel button takes effect at the next call.
                    if (bw.CancellationPending)
                    {
                        e.Cancel = true;
                        return CancelMode.Cancel;
                    }
                    else
                    {
                        // The percentage is always 0; only the userState is used, by the
                        // ProgressChanged handler, to show the current file name.
                        bw.ReportProgress(0, userState);
                        return CancelMode.ContinueWithoutCheckingCancel;
                    }
                }),
                new FileInfo(this.tempZipFilePath));
        }

        /// <summary>
        /// Raised on the UI thread; only states of type CompressHeterogenousInfo change the label,
        /// and any other state is ignored.
        /// </summary>
        void zipBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState is CompressHeterogenousInfo)
            {
                CompressHeterogenousInfo currentItem = e.UserState as CompressHeterogenousInfo;
                this.SetProgressText(string.Format(Resources.Str_ProgressForm_CompressingPercent, Path.GetFileName(currentItem.FilePath)));
            }
        }

        void zipBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
	        {
                // Inside this branch the argument is always true, so no success message appears;
                // the worker's exception is then rethrown on the UI thread.
                this.EndUploading(e.Error != null || e.Cancelled);
                throw e.Error;
            }
            else if (e.Cancelled)
            {
                this.EndUploading(e.Cancelled);
                return;
            }

            // The marquee bar becomes a block bar starting at 0, ready for the upload percentages.
            this.progressBar.Style = ProgressBarStyle.Blocks;
            this.progressBar.Value = 0;
            this.SetProgressText(String.Empty);

            this.stepOnePictureBox.Image = this.progressIndicatorImageList.Images["finished"];
            this.stepOneLabel.ForeColor = SystemColors.WindowText;
            this.stepOneLabel.Font = new System.Drawing.Font(this.stepOneLabel.Font, FontStyle.Regular);

            this.stepTwoPictureBox.Image = this.progressIndicatorImageList.Images["processing"];
            this.stepTwoLabel.Enabled = true;
            this.stepTwoLabel.ForeColor = System.Drawing.Color.DarkGreen;
            this.stepTwoLabel.Font = new System.Drawing.Font(this.stepTwoLabel.Font, FontStyle.Bold);

            Application.DoEvents();

            // begin to upload the file
            this.workflowState = WorkflowState.Uploading;

		    this.fsc = new VelneLioClient();
            this.fsc.TransferFileProgressChanged += new TransferFileProgressChangedEventHandler(fsc_TransferFileProgressChanged);
            this.fsc.TransferFileCompleted += new TransferFileCompletedEventHandler(fsc_TransferFileCompleted);

            // set ApiKEy. It may be neccessary, that an upload needs an API key
            this.uploadInfo.ApiKey = Options.Current.WebServiceApiKey;

            // use the zip result file on image of "files to upload"
            this.uploadInfo.ClientFilePath = new FileInfo(e.Result as string);


            // e.Result is read only after the error and cancel branches have returned, since
            // RunWorkerCompletedEventArgs.Result throws in those cases.
            this.fsc.TransferFileAsync(this.uploadInfo, this.fscUserState);
        }

		#endregion
		
        #region BackgroundWorker for upload

        private void fsc_TransferFileProgressChanged(object sender, TransferFileProgressChangedEventArgs e)
		{
		    this.SetProgressText(string.Format(Resources.Str_ProgressForm_UploadingPercent, e.ProgressPercentage));

            // The bar keeps its default 0 to 100 range, so the percentage is used directly as its
            // value.
            this.progressBar.Value = e.ProgressPercentage;
		}

        private void fsc_TransferFileCompleted(object sender, TransferFileCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // As in the compression handler, the argument here is always true; the error is
                // rethrown after the form ends.
                this.EndUploading(e.Error != null || e.Cancelled);
                throw e.Error;
            }
            else if (e.Cancelled)
            {
                // On cancel the bar is filled to 100 and step two is marked with the "finished"
                // image before the form closes.
                this.progressBar.Style = ProgressBarStyle.Blocks;
                this.progressBar.Value = 100;
                this.SetProgressText(Resources.Str_ProgressForm_UploadingCanceled);

                this.stepTwoPictureBox.Image = this.progressIndicatorImageList.Images["finished"];
                this.stepTwoLabel.ForeColor = SystemColors.WindowText;
                this.stepTwoLabel.Font = new System.Drawing.Font(this.stepTwoLabel.Font, FontStyle.Regular);

                Application.DoEvents();
                // Called with true here, so EndUploading shows no success message.
                this.EndUploading(e.Cancelled);
            }
            else
            {
                this.progressBar.Style = ProgressBarStyle.Blocks;
                this.progressBar.Value = 100;
                this.SetProgressText(Resources.Str_ProgressForm_UploadingSucceeded);

                this.stepTwoPictureBox.Image = this.progressIndicatorImageList.Images["finished"];
                this.stepTwoLabel.ForeColor = SystemColors.WindowText;
                this.stepTwoLabel.Font = new System.Drawing.Font(this.stepTwoLabel.Font, FontStyle.Regular);

                Application.DoEvents();

				// The clipboard is used only when this option is on; copiedUrlToClipboard stays
				// false otherwise.
				if (Options.Current.CopyUrlToClipboard)
				{
                    try
                    {
                        // A clipboard failure is swallowed, so the upload still ends as
                        // successful, but without the "copied" line.
                        Clipboard.SetText(e.Result.DownloadUrl);
                        this.copiedUrlToClipboard = true;
                    }
                    catch (ExternalException)
                    {
                        // this may occur, if the clipboard is not ready yet
                    }
				}

                // e.Cancelled is false in this branch, so the success message box may be shown
                // before the form closes.
                this.EndUploading(e.Cancelled);
            }
        }
		
		#endregion BackgroundWorker for upload
	}
}
