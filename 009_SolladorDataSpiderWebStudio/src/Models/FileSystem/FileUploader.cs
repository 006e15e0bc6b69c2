/*
 * Copies a local file to a server directory through IFileSystemService.OpenWrite and reports
 * progress and completion through two events. Files under Threshold go in one OpenWrite call.
 * Larger files go one chunk per call to Upload, each resuming at bytesUploaded. After the final
 * bytes are written, WriteCompleted finalizes the upload (unzipping it if asked), and its callback
 * raises UploadCompleted. The id from the OpenWriteContext is kept in uploadedId for the events
 * and for WriteCompleted.
 */
using Sollador.DataSpider.WebStudio.Services;
using System;
using System.IO;


namespace Sollador.DataSpider.WebStudio.Models.FileSystem {

    public class FileUploader {

        public event EventHandler<UploadProgressChangedEventArgs> UploadProgressChanged;
        public event EventHandler<UploadCompletedEventArgs> UploadCompleted;

        /// <summary>
        /// 4 MiB chunk bound, 64 MiB size at which chunking starts, and a 2048-byte copy buffer.
        /// </summary>
        private const long ChunkSize = 1024 * 1024 * 4;
        private const long Threshold = 1024 * 1024 * 64;
        private const long BufferSize = 2048;

        // dependencies
        private readonly IFileSystemService fileSystemService;

        private readonly FileInfo file;
        private readonly string path;

        /// <summary>
        /// Running byte count across chunks; it also sets the file position at which the next chunk
        /// starts reading.
        /// </summary>
        private long bytesUploaded;
        private string uploadedId;

        public FileUploader(FileInfo file, string serverDirPath) {
            fileSystemService = StudioContext.GetService<IFileSystemService>();
            this.file = file;
            // Target server path is the directory, FilePath.Separator and the local file name, for
            // example "dir" and "a.csv" joined into one path.
            this.path = serverDirPath + FilePath.Separator + file.Name;
        }

        public void Upload(bool unzip) {
            Upload(unzip, false, null);
        }

        public void Upload(bool unzip, bool append, string id) {
            // A 10 MiB file is copied in one call; a 100 MiB file needs repeated Upload calls, one
            // chunk each.
            if (file.Length < Threshold) {
                ExecuteNormalUpload(unzip, append, id);
            } else {
                ExecuteChunkUpload(unzip, append, id);
            }
        }

        private void ExecuteNormalUpload(bool unzip, bool append, string id) {
            fileSystemService.OpenWrite(path, append, delegate(OpenWriteContext context) {
                uploadedId = context.Id;
                Stream writeStream = context.Stream;
                try {
                    using (FileStream stream = file.OpenRead()) {
                        int read = 0;
                        byte[] buffer = new byte[BufferSize];
                        while ((read = stream.Read(buffer, 0, buffer.Length)) != 0) {
                            writeStream.Write(buffer, 0, read);
                            bytesUploaded += read;
                        }
                    }
                    // Progress is raised once, after the whole file is copied, not once per
                    // buffer.
                    NotifyUploadProgressChanged();
                } finally {
                    // The server stream is disposed even when reading the local file throws.
                    if (writeStream != null) {
                        writeStream.Dispose();
                    }
                }
            }, delegate() {
                NotifyWriteCompleted(unzip);
            }, id);
        }

        private void ExecuteChunkUpload(bool unzip, bool append, string id) {
            // Captured by both delegates, so the completion delegate finalizes only if this call's
            // write reached the end of the file.
            bool uploadCompleted = false;
            fileSystemService.OpenWrite(path, append, delegate(OpenWriteContext context) {
                uploadedId = context.Id;
                Stream writeStream = context.Stream;
                try {
                    using (FileStream stream = file.OpenRead()) {
                        // Skips the bytes sent by earlier calls. Nothing here schedules the next
                        // chunk, so the caller must call Upload again until completion.
                        stream.Position = bytesUploaded;
                        int read;
                        int totalRead = 0;
                        byte[] buffer = new byte[BufferSize];
                        // The read happens before the size check, so the buffer that would reach
                        // ChunkSize is read but not written. It is read again next call from
                        // bytesUploaded. With full 2048-byte reads a chunk holds 2047 buffers,
                        // 4,192,256 bytes.
                        while ((read = stream.Read(buffer, 0, buffer.Length)) != 0 && totalRead + read < ChunkSize) {
                            writeStream.Write(buffer, 0, read);
                            bytesUploaded += read;
                            totalRead += read;
                        }
                    }
                    uploadCompleted = (bytesUploaded == file.Length);
                    NotifyUploadProgressChanged();
                } finally {
                    if (writeStream != null) {
                        writeStream.Dispose();
                    }
                }
            }, delegate() {
                if (uploadCompleted) {
                    NotifyWriteCompleted(unzip);
                }
            }, id);
        }

        private void NotifyUploadProgressChanged() {
            if (UploadProgressChanged != null) {
                UploadProgressChanged(this, new UploadProgressChangedEventArgs(uploadedId, file.Length, bytesUploaded));
            }
        }

        private void NotifyWriteCompleted(bool unzip) {
            // UploadCompleted is raised only inside the WriteCompleted callback, after the service
            // has finalized the file.
            fileSystemService.WriteCompleted(uploadedId, path, unzip, delegate() {
                if (UploadCompleted != null) {
                    UploadCompleted(this, new UploadCompletedEventArgs(uploadedId, bytesUploaded));
                }
            });
        }

    }
}
