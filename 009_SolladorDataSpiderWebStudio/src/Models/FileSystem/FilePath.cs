/*
 * Parses absolute slash-separated paths into a normalized list of segments and rebuilds the
 * canonical string from it. The public constructor calls ToAbsolutePathList, which rejects
 * relative input, and then Normalize. Normalize drops empty and "." segments and resolves ".."
 * against the segments already kept. The private constructor derives Name and AbsolutePath from
 * that list once, and the parent accessors build new instances from a shortened list. Static
 * helpers also judge text files by extension, check file names against a fixed set of forbidden
 * characters, and hold well-known directory paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Sollador.DataSpider.WebStudio.Models.FileSystem
{
    public class FilePath
    {
        public static readonly char SeparatorChar = '/';
        public static readonly string Separator = Char.ToString(SeparatorChar);
        public static readonly string CurrentSymbol = ".";
        public static readonly string ParentSymbol = "..";
        public static readonly string HomeSymbol = "~";
        public static readonly string RootDir = "/";
        public static readonly string DataDir = "/data";
        public static readonly string TmpDir = "/tmp";
        public static readonly string RelayServerDir = TmpDir + "/relayserver";

        /// <summary>
        /// Compared against lowercased input, so every entry here must stay lowercase to match.
        /// </summary>
        static readonly string[] TextExtentions = new string[]{
            "txt", "text", "log", "properties", "csv", "htm", "html",
            "xml", "wsdl", "xsl", "xsd"
        };

        /// <summary>
        /// Normalized segments with no empty, "." or ".." entries; an empty list means the root.
        /// </summary>
        readonly List<String> list;
        readonly String name;
        readonly String absolutePath;

        /// <summary>
        /// Null or empty input yields the root, and a path not starting with "/" throws
        /// ArgumentException.
        /// </summary>
        public FilePath(String absPath) : this(ToAbsolutePathList(absPath))
        {
        }

        FilePath(List<String> list)
        {
            this.list = list;
            // The root has no last segment, so its name is "/" itself.
            this.name = (list.Count == 0) ? RootDir : list[list.Count - 1];
            this.absolutePath = ToPathString(list);
        }

        public String Name
        {
            get { return this.name; }
        }

        public String AbsolutePath
        {
            get { return this.absolutePath; }
        }

        public FilePath ParentFilePath
        {
            get
            {
                // The root has no parent, so this returns null; "/a" yields the root.
                if (list.Count == 0) {
                    return null;
                }

                return new FilePath(list.GetRange(0, list.Count - 1));
            }
        }

        /// <summary>
        /// The same path as ParentFilePath.AbsolutePath, and null for the root; e.g. "/data/x"
        /// gives "/data".
        /// </summary>
        public String ParentAbsolutePath
        {
            get
            {
                if (list.Count == 0) {
                    return null;
                }

                return new FilePath(list.GetRange(0, list.Count - 1)).AbsolutePath;
            }
        }

        public static bool IsText(string path)
        {
            if (!String.IsNullOrEmpty(path)) {
                // Uses the last dot anywhere in the path, so "/a/.log" counts as text, while
                // "/d.txt/f" yields "txt/f" and matches nothing.
                int index = path.LastIndexOf(".");
                if (index != -1) {
                    string extension = path.Substring(index + 1);
                    return IsTextExtension(extension);
                }
            }
            return false;
        }

        public static bool IsTextExtension(string extension)
        {
            if (!String.IsNullOrEmpty(extension)) {
                // Lowercasing makes the match case-insensitive, e.g. "CSV" matches "csv".
                return TextExtentions.Any(ext => ext == extension.ToLower());
            }
            return false;
        }

        public static bool TryValidateFileName(String fileName)
        {
            // An empty name passes because no character fails, and a null name throws when
            // enumerated.
            foreach (var ch in fileName) {
                if (!IsValidChar(ch)) {
                    return false;
                }
            }
            return true;
        }

        public static void ValidateFileName(String fileName)
        {
            if (!TryValidateFileName(fileName)) {
                throw new ArgumentException(String.Format("Invalid char in fileName [{0}]", fileName));
            }
        }

        public static bool IsValidChar(Char ch)
        {
            foreach (var c in InvalidChars) {
                if (c == ch) {
                    return false;
                }
            }
            return true;
        }

        public static Char[] InvalidChars
        {
            // Builds a new array on each access, so callers cannot alter the set; IsValidChar
            // scans it linearly.
            get { return new Char[] { '\\', '/', ':', ';', '*', '?', '\'', '\"', '<', '>', '|', '~' }; }
        }

        public static bool IsAbsolute(String path)
        {
            // Checks only the leading "/"; the segments themselves are not inspected here.
            return !String.IsNullOrEmpty(path) && path.StartsWith(RootDir);
        }

        /// <summary>
        /// Always starts with "/" and puts "/" between segments, so an empty list gives "/" and
        /// ["a","b"] gives "/a/b".
        /// </summary>
        static String ToPathString(List<String> list)
        {
            var paths = list.ToArray();
            var sb = new StringBuilder();
            sb.Append(RootDir);
            for (int i = 0; i < paths.Length; i++) {
                if (i > 0) {
                    sb.Append(Separator);
                }
                sb.Append(paths[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Empty input is treated as the root, and relative input is rejected before any parsing.
        /// </summary>
        static List<String> ToAbsolutePathList(String absPath)
        {
            var list = new List<String>();
            if (String.IsNullOrEmpty(absPath)) {
                return list;
            }
            if (IsAbsolute(absPath)) {
                Normalize(list, absPath);
            } else {
                throw new ArgumentException(String.Format(
                    "Path is not absolute: [{0}]", absPath
                ));
            }
            return list;
        }

        static void Normalize(List<String> list, String absPath)
        {
            // Splitting "/a/./b/../c" gives "", "a", ".", "b", "..", "c"; skipping and popping
            // leaves ["a","c"].
            var paths = absPath.Split(SeparatorChar);
            foreach (var path in paths) {
                if (path == "" || path == CurrentSymbol) {
                    continue;
                }

                if (path == ParentSymbol) {
                    // A ".." at the root is ignored, so "/../x" normalizes to "/x".
                    if (list.Count > 0) {
                        list.RemoveAt(list.Count - 1);
                    }
                    continue;
                }
                list.Add(path);
            }
        }
    }
}
