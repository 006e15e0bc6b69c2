/*
 * Reports upload progress. Id is the upload id from OpenWriteContext, TotalBytes is the local
 * file's length, and BytesUploaded is the running total across all chunks so far. A percentage is
 * BytesUploaded * 100 / TotalBytes; an empty file gives TotalBytes 0, so guard before dividing.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.FileSystem {

    public class UploadProgressChangedEventArgs : EventArgs {

        private readonly long totalBytes;
        private readonly long bytesUploaded;
        private readonly string id;

        public UploadProgressChangedEventArgs(string id, long totalBytes, long bytesUploaded) {
            this.id = id;
            this.totalBytes = totalBytes;
            this.bytesUploaded = bytesUploaded;
        }

        public string Id {
            get { return id; }
        }

        public long TotalBytes {
            get { return totalBytes; }
        }

        public long BytesUploaded {
            get { return bytesUploaded; }
        }

    }

}
