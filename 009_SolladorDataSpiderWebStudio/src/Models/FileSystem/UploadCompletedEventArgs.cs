/*
 * Carries the final result of a FileUploader run: the upload id from the server stream context and
 * the total bytes counted while writing. It is raised only after the service has confirmed
 * WriteCompleted.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.FileSystem {

    public class UploadCompletedEventArgs : EventArgs {

        private readonly long totalBytesUploaded;
        private readonly string id;

        public UploadCompletedEventArgs(string id, long totalBytesUploaded) {
            this.id = id;
            this.totalBytesUploaded = totalBytesUploaded;
        }

        public string Id {
            get { return id; }
        }

        public long TotalBytesUploaded {
            get { return totalBytesUploaded; }
        }
    }

}
