using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Net;
using System.Text;

namespace VelneLio.ClientLib
{
    public delegate void TransferFileProgressChangedEventHandler(object sender, TransferFileProgressChangedEventArgs e);

    public delegate void TransferFileCompletedEventHandler(object sender, TransferFileCompletedEventArgs e);

    public class TransferFileProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public TransferFileProgressChangedEventArgs(int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
        }
    }

    public class TransferFileCompletedEventArgs : AsyncCompletedEventArgs
    {
        public TransferFileCompletedEventArgs(VelneLioInformation result, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            Result = result;
        }

        public VelneLioInformation Result { get; private set; }
    }

    /// <summary>
    /// Uploads a file to the upload service named by the "UploadServiceUrl" setting of the
    /// program's config file. The events are raised on the thread that started the transfer.
    /// </summary>
    public class VelneLioClient
    {
        private readonly Dictionary<object, WebClient> transfers = new Dictionary<object, WebClient>();

        public event TransferFileProgressChangedEventHandler TransferFileProgressChanged;
        public event TransferFileCompletedEventHandler TransferFileCompleted;

        public void TransferFileAsync(VelneLioInformation info, object userState)
        {
            WebClient webClient = new WebClient();
            webClient.Headers["ApiKey"] = info.ApiKey;
            int lastPercentage = -1;
            webClient.UploadProgressChanged += (sender, e) =>
            {
                // Mono's WebClient leaves TotalBytesToSend at -1, so the file's length is the whole;
                // the multipart header sent with it is why the share is capped at 100. Only a new
                // percentage is reported, which keeps the UI thread free for a cancel.
                int percentage = (int)Math.Min(100, 100 * e.BytesSent / info.ClientFilePath.Length);
                if (percentage != lastPercentage && TransferFileProgressChanged != null)
                    TransferFileProgressChanged(this, new TransferFileProgressChangedEventArgs(percentage, e.UserState));
                lastPercentage = percentage;
            };
            webClient.UploadFileCompleted += (sender, e) =>
            {
                transfers.Remove(e.UserState);
                webClient.Dispose();
                if (e.Error == null && !e.Cancelled)
                    info.DownloadUrl = Encoding.UTF8.GetString(e.Result).Trim();
                // WebClient gives a cancelled transfer an error as well; here a cancel is no error.
                if (TransferFileCompleted != null)
                    TransferFileCompleted(this, new TransferFileCompletedEventArgs(info, e.Cancelled ? null : e.Error, e.Cancelled, e.UserState));
            };
            transfers[userState] = webClient;
            webClient.UploadFileAsync(new Uri(ConfigurationManager.AppSettings["UploadServiceUrl"]), "POST", info.ClientFilePath.FullName, userState);
        }

        public void CancelAsync(object userState)
        {
            WebClient webClient;
            if (transfers.TryGetValue(userState, out webClient))
                webClient.CancelAsync();
        }
    }
}
