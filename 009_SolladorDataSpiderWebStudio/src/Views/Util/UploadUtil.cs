/*
 * Lets the user pick a local file and uploads it to a server directory through FileUploader. It
 * runs the completion callback when the upload completes and the cancel callback when the dialog
 * is closed without a file. The two shorter overloads always pass true for unzip, and the first
 * one passes no cancel callback.
 */
using System;
using System.IO;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.Util
{
    public static class UploadUtil
    {
        public static void Upload(string serverDirPath, Action completeCallback, params Filter[] filters)
        {
            Upload(serverDirPath, true, completeCallback, null, filters);
        }

        public static void Upload(string serverDirPath, Action completeCallback, Action cancelCallback, params Filter[] filters)
        {
            Upload(serverDirPath, true, completeCallback, cancelCallback, filters);
        }

        public static void Upload(string serverDirPath, bool unzip, Action completeCallback, Action cancelCallback, params Filter[] filters)
        {
            var dialog = new OpenFileDialog() { Filter = Filters.ToFilterString(filters) };
            var result = dialog.ShowDialog();
            // Only a true result uploads; false or null counts as a cancel.
            if (result == true && result.HasValue) {
                FileInfo file = dialog.File;
                FileUploader uploader = new FileUploader(file, serverDirPath);
                // While the uploaded byte count is below the total, each progress event calls
                // Upload again with the event's Id, so the file goes up in successive calls that
                // continue the same upload.
                uploader.UploadProgressChanged += (s, e) => {
                    if (e.TotalBytes != e.BytesUploaded) {
                        uploader.Upload(unzip, true, e.Id);
                    }
                };
                uploader.UploadCompleted += (s, e) => {
                    if (completeCallback != null) completeCallback();
                };
                uploader.Upload(unzip);
            } else {
                // With the first overload cancelCallback is null, so a cancel does nothing.
                if (cancelCallback != null) cancelCallback();
            }
        }
    }
}
