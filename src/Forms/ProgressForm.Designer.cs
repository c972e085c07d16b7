namespace VelneLio.WindowsClient.Forms
{
	partial class ProgressForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressForm));
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.progressLabel = new System.Windows.Forms.Label();
			this.stepOnePictureBox = new System.Windows.Forms.PictureBox();
			this.progressIndicatorImageList = new System.Windows.Forms.ImageList(this.components);
			this.stepOneLabel = new System.Windows.Forms.Label();
			this.stepTwoLabel = new System.Windows.Forms.Label();
			this.stepTwoPictureBox = new System.Windows.Forms.PictureBox();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.zipBackgroundWorker = new System.ComponentModel.BackgroundWorker();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stepOnePictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stepTwoPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			resources.ApplyResources(this.progressBar, "progressBar");
			this.progressBar.Name = "progressBar";
			this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// progressLabel
			// 
			resources.ApplyResources(this.progressLabel, "progressLabel");
			this.progressLabel.Name = "progressLabel";
			// 
			// stepOnePictureBox
			// 
			resources.ApplyResources(this.stepOnePictureBox, "stepOnePictureBox");
			this.stepOnePictureBox.Name = "stepOnePictureBox";
			this.stepOnePictureBox.TabStop = false;
			// 
			// progressIndicatorImageList
			// 
			this.progressIndicatorImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("progressIndicatorImageList.ImageStream")));
			this.progressIndicatorImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.progressIndicatorImageList.Images.SetKeyName(0, "processing");
			this.progressIndicatorImageList.Images.SetKeyName(1, "finished");
			this.progressIndicatorImageList.Images.SetKeyName(2, "canceled");
			// 
			// stepOneLabel
			// 
			resources.ApplyResources(this.stepOneLabel, "stepOneLabel");
			this.stepOneLabel.ForeColor = System.Drawing.Color.DarkGreen;
			this.stepOneLabel.Name = "stepOneLabel";
			// 
			// stepTwoLabel
			// 
			resources.ApplyResources(this.stepTwoLabel, "stepTwoLabel");
			this.stepTwoLabel.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.stepTwoLabel.Name = "stepTwoLabel";
			// 
			// stepTwoPictureBox
			// 
			resources.ApplyResources(this.stepTwoPictureBox, "stepTwoPictureBox");
			this.stepTwoPictureBox.Name = "stepTwoPictureBox";
			this.stepTwoPictureBox.TabStop = false;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Cursor = System.Windows.Forms.Cursors.Default;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// zipBackgroundWorker
			// 
			this.zipBackgroundWorker.WorkerReportsProgress = true;
			this.zipBackgroundWorker.WorkerSupportsCancellation = true;
			this.zipBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.zipBackgroundWorker_DoWork);
			this.zipBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.zipBackgroundWorker_RunWorkerCompleted);
			this.zipBackgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.zipBackgroundWorker_ProgressChanged);
			// 
			// ProgressForm
			// 
			this.AcceptButton = this.buttonCancel;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.stepTwoPictureBox);
			this.Controls.Add(this.stepOnePictureBox);
			this.Controls.Add(this.progressLabel);
			this.Controls.Add(this.stepTwoLabel);
			this.Controls.Add(this.stepOneLabel);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.progressBar);
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressForm";
			this.ShowInTaskbar = false;
			this.Shown += new System.EventHandler(this.ProgressForm_Shown);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProgressForm_FormClosing);
			this.Load += new System.EventHandler(this.ProgressForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stepOnePictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stepTwoPictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label progressLabel;
		private System.Windows.Forms.PictureBox stepOnePictureBox;
		private System.Windows.Forms.ImageList progressIndicatorImageList;
		private System.Windows.Forms.Label stepOneLabel;
		private System.Windows.Forms.Label stepTwoLabel;
		private System.Windows.Forms.PictureBox stepTwoPictureBox;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.BackgroundWorker zipBackgroundWorker;
	}
}
