/*
 * File system operations that report through callbacks, with variants whose names mark the local
 * file system. Most callbacks receive a path string along with the result, so one handler can tell
 * requests apart. WriteCompleted takes an id and a path, like the longer OpenWrite overload, plus
 * an unzip flag.
 */
using System;
using System.IO;
using System.Windows;

using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.Framework.Services;

namespace Sollador.DataSpider.WebStudio.Services
{
    public interface IFileSystemService : IService
    {
        void GetEntry(string path, Action<Entry> callback);
        void GetLocalEntry(string path, Action<Entry> callback);

        /// <summary>
        /// The depth overload lets the caller set how far down to list; the callback gets a path
        /// plus the child entries.
        /// </summary>
        void GetChildEntries(string path, Action<string, Entry[]> callback);
        void GetChildEntries(string path, int depth, Action<string, Entry[]> callback);

        void GetLocalChildEntries(string path, Action<string, Entry[]> callback);
        void GetLocalChildEntries(string path, int depth, Action<string, Entry[]> callback);

        void CreateDirectory(string path, Action<string, Entry> callback);
        void CreateLocalDirectory(string path, Action<string, Entry> callback);
        void CreateFile(string path, Action<string, Entry> callback);

        void Exists(string path, Action<string, bool> callback);
        void ExistsOnLocal(string path, Action<string, bool> callback);

        void Move(string srcPath, string dstPath, Action<string, Entry> callback);

        void Rename(string srcPath, string dstPath, Action<string, Entry> callback);
        void RenameLocalEntry(string srcPath, string dstPath, Action<string, Entry> callback);

        /// <summary>
        /// Delete's callback gets two strings rather than an Entry.
        /// </summary>
        void Delete(string path, Action<string, string> callback);

        void Lock(string path, Action<string, Entry> callback);
        void Unlock(string path, Action<string, Entry> callback);

        void OpenRead(string path, Action<Stream> callback);
        void OpenWrite(string path, Action<OpenWriteContext> openCallback, Action uploadCallback);
        /// <summary>
        /// The id parameter defaults to null; append and closeCallback replace the shorter
        /// overload's uploadCallback form.
        /// </summary>
        void OpenWrite(string path, bool append, Action<OpenWriteContext> openCallback, Action closeCallback, string id = null);

        void WriteCompleted(string id, string path, bool unzip, Action callback);

        void DownloadText(string path, string charsetName, Action<string> callback);
        /// <summary>
        /// Overloads taking a FileSystemType choose the file system; charsetName sets the text
        /// encoding for the transfer.
        /// </summary>
        void DownloadText(FileSystemType type, string path, string charsetName, Action<string> callback);
        void UploadText(string path, string charsetName, string data, Action callback);
        void UploadText(FileSystemType type, string path, string charsetName, string data, Action callback);

        /// <summary>
        /// Copy is the only method here with a separate callback for exceptions.
        /// </summary>
        void Copy(string srcPath, string dstPath, Action<string, Entry> callback, Action<Exception> errorCallback);

        void ChangeOwner(string path, string owner, Action<Entry> callback);
        void ChangeGroup(string path, string group, Action<Entry> callback);
        void ChangeMode(string path, int mode, Action<Entry> callback);
        /// <summary>
        /// ChangePermissions takes every change in one PermissionArgs, while ChangeOwner,
        /// ChangeGroup and ChangeMode each set one attribute.
        /// </summary>
        void ChangePermissions(PermissionArgs args, Action<Entry> callback);

        void GetMountPointList(Action<Mount[]> callback);
        void Mount(Mount mount, Action<Mount> callback);
        void Unmount(string path, Action<string> callback);
        void ChangeMountPoint(string srcPath, string dstPath, Action<string, Mount> callback);
    }
}
