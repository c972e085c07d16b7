using System.IO;

namespace VelneLio.ClientLib
{
    /// <summary>
    /// What one upload sends and, once it has completed, the link the service gave for it.
    /// </summary>
    public class VelneLioInformation
    {
        public string ApiKey { get; set; }

        public FileInfo ClientFilePath { get; set; }

        public string DownloadUrl { get; set; }
    }
}
