/*
 * Copies a server file, read through IFileSystemService, into a local stream that comes either
 * from a save dialog the user confirms or from an IOutputStreamProvider. Both public overloads
 * open the local stream and pass it to the private overload with a wrapped callback. That callback
 * closes the local stream before it calls the caller's callback. The private overload does the
 * copy inside the OpenRead callback.
 */
using System;
using System.IO;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Models.Util
{
    public static class DownloadUtil
    {
        public static void Download(IFileSystemService fileSystemService, string serverFilePath, Action callback, params Filter[] filters)
        {
            var dialog = new SaveFileDialog() { Filter = Sollador.DataSpider.WebStudio.Views.Util.Filters.ToFilterString(filters) };

            var result = dialog.ShowDialog();
            // result is a bool?, so a dialog closed without a choice (false or null) skips the
            // download and the callback never runs.
            if (result == true && result.HasValue) {
                var outputStream = dialog.OpenFile();
                Download(fileSystemService, serverFilePath, outputStream, () => {
                    outputStream.Close();
                    if (callback != null) callback();
                });
            }
        }

        public static void Download(IFileSystemService fileSystemService, string serverFilePath, IOutputStreamProvider streamProvider, Action callback) {
            var outputStream = streamProvider.Open();
            Download(fileSystemService, serverFilePath, outputStream, () => {
                outputStream.Close();
                if (callback != null) callback();
            });
        }

        private static void Download(IFileSystemService fileSystemService, string serverFilePath, Stream outputStream, Action callback)
        {
            fileSystemService.OpenRead(serverFilePath, remote => {
                try {
                    int size = 0;
                    byte[] buffer = new byte[2048];

                    // Read returns 0 only at the end of the remote stream, so each pass writes
                    // exactly the bytes it just read.
                    while ((size = remote.Read(buffer, 0, buffer.Length)) != 0) {
                        outputStream.Write(buffer, 0, size);
                    }

                    // Reached only when the copy finishes without an exception. If Read or Write
                    // throws, the wrapped callback does not run, and neither does the close of the
                    // local stream, but the finally still disposes the remote stream.
                    if (callback != null) callback();
                } finally {
                    if (remote != null) remote.Dispose();
                }
            });
        }

    }
}
