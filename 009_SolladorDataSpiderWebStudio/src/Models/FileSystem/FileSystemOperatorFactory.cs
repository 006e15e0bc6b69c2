/*
 * Picks an IFileSystemOperator for a FileSystemType, giving callers one interface over two
 * targets: the DataSpider file system and the server's local file system. Both implementations
 * wrap the same IFileSystemService and only forward calls to it; the DataSpider one uses the
 * service's plain methods, and the local one uses its Local variants. DownloadText is shared on
 * the service and takes the operator's own FileSystemType to tell the two apart. Each operator
 * also supplies the directory a browser should open first.
 */
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Services;
using System;

namespace Sollador.DataSpider.WebStudio.Models.FileSystem {

    public static class FileSystemOperatorFactory {

        /// <summary>
        /// DataSpider yields the operator over the service's plain methods, and ServerLocal yields
        /// the one over its Local methods. Any other value throws ArgumentException, with the type
        /// in the message.
        /// </summary>
        public static IFileSystemOperator Create(IFileSystemService fileSystemService, FileSystemType fsType) {
            switch (fsType) {
            case FileSystemType.DataSpider:
                return new FileSystemOperator(fileSystemService);
            case FileSystemType.ServerLocal:
                return new LocalFileSystemOperator(fileSystemService);
            default:
                throw new ArgumentException("Unsupported FileSystemType. type=" + fsType);
            }
        }

        private class FileSystemOperator : IFileSystemOperator {

            private readonly IFileSystemService fileSystemService;

            internal FileSystemOperator(IFileSystemService fileSystemService) {
                // Assert.NotNull is applied before the service is stored, and every member below
                // dereferences this field.
                Assert.NotNull(fileSystemService, "FileSystemService");

                this.fileSystemService = fileSystemService;
            }

            public void GetEntry(string path, Action<Entry> callback) {
                fileSystemService.GetEntry(path, callback);
            }

            public void GetChildEntries(string path, Action<string, Entry[]> callback) {
                fileSystemService.GetChildEntries(path, callback);
            }

            public void CreateDirectory(string path, Action<string, Entry> callback) {
                fileSystemService.CreateDirectory(path, callback);
            }

            public void Exists(string path, Action<string, bool> callback) {
                fileSystemService.Exists(path, callback);
            }

            public void Rename(string src, string dst, Action<string, Entry> callback) {
                fileSystemService.Rename(src, dst, callback);
            }

            public void DownloadText(string path, string charsetName, Action<string> callback) {
                // Passes FileSystemType.DataSpider so the shared service call targets this file
                // system.
                fileSystemService.DownloadText(FileSystemType, path, charsetName, callback);
            }

            public FileSystemType FileSystemType {
                get { return FileSystemType.DataSpider; }
            }

            public string DefaultPath {
                // Browsing starts in FilePath.DataDir, unlike the local operator, which starts in
                // FilePath.RootDir.
                get { return FilePath.DataDir; }
            }

        }

        private class LocalFileSystemOperator : IFileSystemOperator {

            private readonly IFileSystemService fileSystemService;

            internal LocalFileSystemOperator(IFileSystemService fileSystemService) {
                Assert.NotNull(fileSystemService, "FileSystemService");

                this.fileSystemService = fileSystemService;
            }

            public void GetEntry(string path, Action<Entry> callback) {
                fileSystemService.GetLocalEntry(path, callback);
            }

            public void GetChildEntries(string path, Action<string, Entry[]> callback) {
                fileSystemService.GetLocalChildEntries(path, callback);
            }

            public void CreateDirectory(string path, Action<string, Entry> callback) {
                fileSystemService.CreateLocalDirectory(path, callback);
            }

            public void Exists(string path, Action<string, bool> callback) {
                fileSystemService.ExistsOnLocal(path, callback);
            }

            public void Rename(string src, string dst, Action<string, Entry> callback) {
                fileSystemService.RenameLocalEntry(src, dst, callback);
            }

            public void DownloadText(string path, string charsetName, Action<string> callback) {
                // Passes FileSystemType.ServerLocal; this is the only call that does not go
                // through a Local variant of the service.
                fileSystemService.DownloadText(FileSystemType, path, charsetName, callback);
            }

            public FileSystemType FileSystemType {
                get { return FileSystemType.ServerLocal; }
            }

            public string DefaultPath {
                get { return FilePath.RootDir; }
            }

        }
    }

}
