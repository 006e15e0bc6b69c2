/*
 * Callback-based file system access: no operation returns a value, and each passes its result to
 * the callback it is given. FileSystemType and DefaultPath identify the target file system and its
 * default path.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.FileSystem
{
    public interface IFileSystemOperator
    {
        void GetEntry(string path, Action<Entry> callback);
        void GetChildEntries(string path, Action<string, Entry[]> callback);
        void CreateDirectory(string path, Action<string, Entry> callback);
        void Exists(string path, Action<string, bool> callback);
        void Rename(string src, string dst, Action<string, Entry> callback);
        void DownloadText(string path, string charsetName, Action<string> callback);

        FileSystemType FileSystemType { get; }
        string DefaultPath { get; }
    }
}
