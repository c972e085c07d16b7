// Stand-in for ZetaLib (the maker's library, which can't be had here): zipping files and folders
// through System.IO.Compression, with only the members that the client calls.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace ZetaLib.Core.IO.Compression
{
    public enum CancelMode
    {
        Cancel,
        ContinueWithoutCheckingCancel
    }

    public enum DeepMode
    {
        AllFolders
    }

    public enum PathSaveMode
    {
        RelativeWithoutDrive
    }

    /// <summary>
    /// Called with the CompressHeterogenousInfo of the file at hand; Cancel stops at once.
    /// </summary>
    public delegate CancelMode Cancelable(object userState);

    /// <summary>
    /// One file to zip: its path on disk and its path in the zip.
    /// </summary>
    public sealed class CompressHeterogenousInfo
    {
        internal CompressHeterogenousInfo(string filePath, string pathInZip)
        {
            FilePath = filePath;
            PathInZip = pathInZip;
        }

        public string FilePath { get; private set; }

        internal string PathInZip { get; private set; }
    }

    public sealed class CompressHeterogenousInfos
    {
        internal readonly List<CompressHeterogenousInfo> Infos = new List<CompressHeterogenousInfo>();

        /// <summary>
        /// Puts the file at the zip's root.
        /// </summary>
        public void AddFile(FileInfo file)
        {
            Infos.Add(new CompressHeterogenousInfo(file.FullName, file.Name));
        }

        /// <summary>
        /// Adds every file below the folder, subfolders included (the one DeepMode), with its path
        /// relative to the folder (the one PathSaveMode), under folderNameInZip or, when that is
        /// null, at the root. A null filePattern takes all files.
        /// </summary>
        public void AddFolder(DirectoryInfo folder, string filePattern, DeepMode deepMode, PathSaveMode pathSaveMode, string folderNameInZip)
        {
            string root = folder.FullName.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            foreach (FileInfo file in folder.GetFiles(filePattern ?? "*", SearchOption.AllDirectories))
            {
                string relativePath = file.FullName.Substring(root.Length);
                if (folderNameInZip != null)
                    relativePath = Path.Combine(folderNameInZip, relativePath);
                Infos.Add(new CompressHeterogenousInfo(file.FullName, relativePath.Replace(Path.DirectorySeparatorChar, '/')));
            }
        }
    }

    public static class CompressionHelper
    {
        /// <summary>
        /// Asks cancelable before each file and after each megabyte written, so that a large file
        /// does not hold up a cancel.
        /// </summary>
        public static void CompressHeterogenousToFile(CompressHeterogenousInfos infos, Cancelable cancelable, FileInfo zipFile)
        {
            using (ZipArchive zip = new ZipArchive(zipFile.Create(), ZipArchiveMode.Create))
            {
                byte[] buffer = new byte[1 << 20];
                foreach (CompressHeterogenousInfo info in infos.Infos)
                {
                    if (cancelable(info) == CancelMode.Cancel)
                        return;
                    using (Stream source = File.OpenRead(info.FilePath))
                    using (Stream target = zip.CreateEntry(info.PathInZip).Open())
                    {
                        int count;
                        while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            target.Write(buffer, 0, count);
                            if (cancelable(info) == CancelMode.Cancel)
                                return;
                        }
                    }
                }
            }
        }
    }
}
