/*
 * Wraps file-manager operations as asynchronous requests. Most public methods build a Command with
 * named Params, wrap it in a Request, and post it to the "fileManager" endpoint through
 * StudioContext. They then read named params from the response Results and pass them to a
 * caller-supplied callback, with ToEntry turning entry params into Directory or File objects. Many
 * operations come in pairs that differ only in the command name, routed through a private Do
 * helper. Binary reads and writes instead use a fresh WebClient against fileManager/binary URLs,
 * and text goes through CommandUtil resource calls; a binary upload is finished by a separate
 * writeCompleted command carrying the same id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Resources;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Models.FileSystem
{

    /// <summary>
    /// The methods return nothing; every result reaches the caller only through the callbacks, and
    /// no state is kept between calls beyond the context handed to the base class.
    /// </summary>
    public class FileSystemService : BaseService, IFileSystemService
    {

        #region 構築

        public FileSystemService(StudioContext context)
            : base(context)
        {
        }

        #endregion

        #region StudioServer上のDataSpiderのファイルに対する操作

        /// <summary>
        /// The callback receives the single Entry parsed from the result's "entry" param. A null
        /// callback is allowed, but the response is still parsed, so a malformed entry can still
        /// throw.
        /// </summary>
        public void GetEntry(string path, Action<Entry> callback)
        {
            DoGetEntry("getEntry", path, callback);
        }

        public void GetLocalEntry(string path, Action<Entry> callback)
        {
            DoGetEntry("getLocalEntry", path, callback);
        }

        /// <summary>
        /// The read-style commands here (getEntry, the entry lists, exists, writeCompleted) are
        /// posted with PostCommandParallel, while the commands that change entries or mounts use
        /// PostCommandAsync; a new command added here should follow the same split.
        /// </summary>
        private void DoGetEntry(string cmdName, string path, Action<Entry> callback)
        {
            Command cmd = new Command(cmdName);
            Param param = new Param("path");
            param.Text = path;
            cmd.AddParam(param);

            Request request = new Request();
            request.AddCommand(cmd);

            StudioContext.PostCommandParallel("fileManager", request, delegate(Response response) {
                // The request holds exactly one command, so only the first result is read.
                Result result = response.Results[0];

                Param entryParam = result.GetParam("entry");
                Entry entry = ToEntry(entryParam);
                if (callback != null)
                {
                    callback(entry);
                }
            }, true, true);
        }

        public void GetChildEntries(string path, Action<string, Entry[]> callback)
        {
            DoGetChildEntries("getEntryList", path, callback);
        }

        public void GetChildEntries(string path, int depth, Action<string, Entry[]> callback)
        {
            DoGetChildEntries("getEntryList", path, depth, callback);
        }

        public void GetLocalChildEntries(string path, Action<string, Entry[]> callback)
        {
            DoGetChildEntries("getLocalEntryList", path, callback);
        }

        public void GetLocalChildEntries(string path, int depth, Action<string, Entry[]> callback)
        {
            DoGetChildEntries("getLocalEntryList", path, depth, callback);
        }

        /// <summary>
        /// Overloads without a depth forward here and send a recursion value of 0.
        /// </summary>
        private void DoGetChildEntries(string cmdName, string path, Action<string, Entry[]> callback)
        {
            DoGetChildEntries(cmdName, path, 0, callback);
        }

        /// <summary>
        /// The depth is sent as decimal text in the "recursion" param, for example depth 2 becomes
        /// "2". The callback gets the listed path and the entries in the order the server returned
        /// them.
        /// </summary>
        private void DoGetChildEntries(string cmdName, string path, int depth, Action<string, Entry[]> callback)
        {
            Command cmd = new Command(cmdName);
            Param param = new Param("path");
            param.Text = path;
            cmd.AddParam(param);
            Param recursionParam = new Param("recursion");
            recursionParam.Text = Convert.ToString(depth);
            cmd.AddParam(recursionParam);

            Request request = new Request();
            request.AddCommand(cmd);

            StudioContext.PostCommandParallel("fileManager", request, delegate(Response response) {
                Result result = response.Results[0];

                // The listed path comes from the server's "current" param rather than from the
                // path argument, so callers receive the form the server reports.
                Param currentParam = result.GetParam("current");
                string currentPath = currentParam["path"];

                List<Entry> entryList = new List<Entry>();
                // Each "entry" param becomes one Entry. With no entry params, the callback gets an
                // empty array rather than null.
                foreach (Param entryParam in result.GetParams("entry"))
                {
                    entryList.Add(ToEntry(entryParam));
                }
                if (callback != null)
                {
                    callback(currentPath, entryList.ToArray());
                }
            }, true, true);
        }

        public void CreateDirectory(string path, Action<string, Entry> callback)
        {
            DoCreateDirectory("createDirectory", path, callback);
        }

        public void CreateLocalDirectory(string path, Action<string, Entry> callback)
        {
            DoCreateDirectory("createLocalDirectory", path, callback);
        }

        /// <summary>
        /// Both directory variants share the same reply shape: the "current" path plus the newly
        /// created entry.
        /// </summary>
        private void DoCreateDirectory(string cmdName, string path, Action<string, Entry> callback)
        {
            Command cmd = new Command(cmdName);
            Param param = new Param("path");
            param.Text = path;
            cmd.AddParam(param);

            Request request = new Request();
            request.AddCommand(cmd);

            StudioContext.PostCommandAsync("fileManager", request, delegate(Response response) {
                Result result = response.Results[0];

                Param currentParam = result.GetParam("current");
                Param entryParam = result.GetParam("entry");
                if (callback != null)
                {
                    callback(currentParam["path"], ToEntry(entryParam));
                }
            }, true, true);
        }

        /// <summary>
        /// There is only one file variant here. Its request and reply shape match createDirectory,
        /// and the callback gets the "current" path and the new entry.
        /// </summary>
        public void CreateFile(string path, Action<string, Entry> callback)
        {
            Command cmd = new Command("createFile");
            Param param = new Param("path");
            param.Text = path;
            cmd.AddParam(param);

            Request request = new Request();
            request.AddCommand(cmd);

            StudioContext.PostCommandAsync("fileManager", request, delegate(Response response) {
                Result result = response.Results[0];

                Param currentParam = result.GetParam("current");
                Param entryParam = result.GetParam("entry");
                if (callback != null)
                {
                    callback(currentParam["path"], ToEntry(entryParam));
                }
            }, true, true);
        }

        public void Exists(string path, Action<string, bool> callback)
        {
            DoExists("exists", path, callback);
        }

        public void ExistsOnLocal(string path, Action<string, bool> callback)
        {
            DoExists("existsOnLocal", path, callback);
        }

        /// <summary>
        /// The callback gets the path echoed in the "exists" param, not the argument. bool.Parse
        /// accepts "true" or "false" in any letter case and throws FormatException for anything
        /// else.
        /// </summary>
        private void DoExists(string cmdName, string path, Action<string, bool> callback)
        {
            Command cmd = new Command(cmdName);
            Param param = new Param("path");
            param.Text = path;
            cmd.AddParam(param);

            Request request = new Request();
            request.AddCommand(cmd);

            StudioContext.PostCommandParallel("fileManager", request, delegate(Response response) {
                Result result = response.Results[0];

                Param existsParam = result.GetParam("exists");
                if (callback != null)
                {
                    callback(existsParam["path"], bool.Parse(existsParam["result"]));
                }
            }, true, true);
        }

        /// <summary>
        /// Unlike most commands here, Move checks the response for a server error itself before
        /// reading any result.
        /// </summary>
        public void Move(string srcPath, string dstPath, Action<string, Entry> callback)
        {
            Command cmd = new Command("move");
            Param srcParam = new Param("src");
            srcParam.Text = srcPath;
            cmd.AddParam(srcParam);
            Param dstParam = new Param("dst");
            dstParam.Text = dstPath;
            cmd.AddParam(dstParam);

            Request request = new Request();
            request.AddCommand(cmd);

            // The last flag passed here is false, whereas most calls in this class pass true,
            // true; the handler below does its own server-error check.
            StudioContext.PostCommandAsync("fileManager", request, delegate(Response response) {
                // When a server error is present, the handler throws before Results[0] is read, so
                // the callback is not invoked.
                if (CommandUtil.HasServerError(response))
                {
                    var error = CommandUtil.CreateServerError(response, delegate(string message, string javaClassName, string serverStackTrace) {
                        // For this one exception class, the server message is read as a path and
                        // only its Name goes into the localized message. Any other class keeps the
                        // server's message unchanged.
                        if (javaClassName == InvalidDestinationFileException)
                        {
                            FilePath errorPath = new FilePath(message);
                            return string.Format(ModelsStrings.MoveInvalidDestinationErrorMessage, errorPath.Name);
                        }
                        return message;
                    });
                    throw error;
                }
 
                Result result = response.Results[0];

                Param currentParam = result.GetParam("current");
                Param entryParam = result.GetParam("entry");
                if (callback != null)
                {
                    callback(currentParam["path"], ToEntry(entryParam));
                }
            }, true, false);
        }

        public void Rename(string srcPath, string dstPath, Action<string, Entry> callback)
        {
            DoRename("rename", srcPath, dstPath, callback);
        }

        public void RenameLocalEntry(string srcPath, string dstPath, Action<string, Entry> callback)
        {
            DoRename("renameLocalEntry", srcPath, dstPath, callback);
        }

        /// <summary>
        /// The source and destination go in separate "src" and "dst" params. The reply carries the
        /// "current" path and the renamed entry.
        /// </summary>
        private void DoRename(string cmdName, string srcPath, string dstPath, Action<string, Entry> callback)
        {
            Command cmd = new Command(cmdName);
            Param srcParam = new Param("src");
            srcParam.Text = srcPath;
            cmd.AddParam(srcParam);
            Param dstParam = new Param("dst");
            dstParam.Text = dstPath;
            cmd.AddParam(dstParam);

            Request request = new Request();
            request.AddCommand(cmd);

            StudioContext.PostCommandAsync("fileManager", request, delegate(Response response) {
                Result result = response.Results[0];

                Param currentParam = result.GetParam("current");
                Param entryParam = result.GetParam("entry");
                if (callback != null)
                {
                    callback(currentParam["path"], ToEntry(entryParam));
                }
            }, true, true);
        }

        /// <summary>
        /// The callback gets two plain strings: the "parent" path and the "removed" path. No Entry
        /// is built for the removed item.
        /// </summary>
        public void Delete(string path, Action<string, string> callback)
        {
            Command cmd = new Command("remove");
            Param param = new Param("path");
            param.Text = path;
            cmd.AddParam(param);

            Request request = new Request();
            request.AddCommand(cmd);

            StudioContext.PostCommandAsync("fileManager", request, delegate(Response response) {
                Result result = response.Results[0];

                Param parentParam = result.GetParam("parent");
                Param removedParam = result.GetParam("removed");
                if (callback != null)
                {
                    callback(parentParam["path"], removedParam["path"]);
                }
            }, true, true);
        }

        /// <summary>
        /// Lock and Unlock report the "parent" param as the first callback argument, where most
        /// other commands here report "current".
        /// </summary>
        public void Lock(string path, Action<string, Entry> callback)
        {
            Command cmd = new Command("lock");
            Param param = new Param("path");
            param.Text = path;
            cmd.AddParam(param);

            Request request = new Request();
            request.AddCommand(cmd);

            StudioContext.PostCommandAsync("fileManager", request, delegate(Response response) {
                Result result = response.Results[0];

                Param parentParam = result.GetParam("parent");
                Param entryParam = result.GetParam("entry");
                if (callback != null)
                {
                    callback(parentParam["path"], ToEntry(entryParam));
                }
            }, true, true);
        }

        public void Unlock(string path, Action<string, Entry> callback)
        {
            Command cmd = new Command("unlock");
            Param param = new Param("path");
            param.Text = path;
            cmd.AddParam(param);

            Request request = new Request();
            request.AddCommand(cmd);

            StudioContext.PostCommandAsync("fileManager", request, delegate(Response response) {
                Result result = response.Results[0];

                Param parentParam = result.GetParam("parent");
                Param entryParam = result.GetParam("entry");
                if (callback != null)
                {
                    callback(parentParam["path"], ToEntry(entryParam));
                }
            }, true, true);
        }

        /// <summary>
        /// A new WebClient is made per call, and the URI is relative to CommandUtil.BaseAddress.
        /// The escaped path is appended directly after "binary", so it needs its leading separator;
        /// for example, "/dir/a b.txt" becomes "fileManager/binary/dir/a%20b.txt".
        /// </summary>
        public void OpenRead(string path, Action<Stream> callback)
        {
            WebClient client = new WebClient
            {
                BaseAddress = CommandUtil.BaseAddress,
                Encoding = Encoding.UTF8
            };
            client.OpenReadCompleted += delegate(object o, OpenReadCompletedEventArgs e) {
                // On a transport error, WebStudioException wrapping the original is thrown from
                // the completion handler, and the callback is not invoked.
                if (e.Error != null)
                {
                    throw new WebStudioException(e.Error.Message, e.Error);
                }

                if (callback != null)
                {
                    // The stream is not closed here, so the callback owns it and must dispose it.
                    callback(e.Result);
                }
            };

            client.OpenReadAsync(new Uri(string.Format("fileManager/binary{0}", Uri.EscapeUriString(path)), UriKind.Relative));
        }

        /// <summary>
        /// One id is generated and used both in the upload URL and in the later writeCompleted
        /// command; the server needs both to carry the same id. Append and unzip are both false.
        /// uploadCallback runs only after writeCompleted has been answered.
        /// </summary>
        public void OpenWrite(string path, Action<OpenWriteContext> openCallback, Action uploadCallback)
        {
            // The "N" format gives 32 hex digits with no hyphens or braces, so the id embeds
            // directly in the ";id=" segment.
            string id = Guid.NewGuid().ToString("N"); // UUID
            OpenWrite(path, /* append */ false, openCallback, delegate() {
                WriteCompleted(id, path, /* unzip */ false, uploadCallback);
            }, id);
        }

        /// <summary>
        /// When id is null or empty, a fresh one is generated. A caller who passes its own id must
        /// use that same id in WriteCompleted, because closeCallback here does not send
        /// writeCompleted itself.
        /// </summary>
        public void OpenWrite(string path, bool append, Action<OpenWriteContext> openCallback, Action closeCallback, string id = null)
        {
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString("N"); // UUID
            }
            WebClient client = new WebClient
            {
                BaseAddress = CommandUtil.BaseAddress,
                Encoding = Encoding.UTF8
            };
            // Order inside the handler: error check first, then openCallback with the stream, then
            // closeCallback. If the open fails, neither callback runs.
            client.OpenWriteCompleted += delegate(object o, OpenWriteCompletedEventArgs e) {
                if (e.Error != null)
                {
                    throw new WebStudioException(e.Error.Message, e.Error);
                }

                if (openCallback != null)
                {
                    openCallback(new OpenWriteContext(id, e.Result));
                }

                // Closing the stream sends the upload body and throws if that fails; openCallback
                // closes it before returning, so closeCallback runs once the body has been sent.
                if (closeCallback != null)
                {
                    closeCallback();
                }
            };

            // The bool is formatted with a capital letter. For example, path "/a.txt" with append
            // false gives "fileManager/binary/a.txt;id=" followed by the id and then
            // ";append=False".
            client.OpenWriteAsync(new Uri(string.Format("fileManager/binary{0};id={1};append={2}", Uri.EscapeUriString(path), id, append), UriKind.Relative));
        }

        /// <summary>
        /// Sends id, path and unzip as text, where unzip becomes "True" or "False". The response
        /// content is ignored, and callback only signals that the command was answered.
        /// </summary>
        public void WriteCompleted(string id, string path, bool unzip, Action callback)
        {
            Request request = Request.CreateCommand("writeCompleted")
                .Param("id", id)
                .Param("path", path)
                .Param("unzip", unzip.ToString())
                .Request;
            StudioContext.PostCommandParallel("fileManager", request, delegate(Response response) {
                if (callback != null) {
                    callback();
                }
            }, true, true);
        }

        /// <summary>
        /// Targets FileSystemType.DataSpider.
        /// </summary>
        public void DownloadText(string path, string charsetName, Action<string> callback)
        {
            DownloadText(FileSystemType.DataSpider, path, charsetName, callback);
        }

        public void DownloadText(FileSystemType type, string path, string charsetName, Action<string> callback)
        {
            // Only FileSystemType.ServerLocal sends serverLocal=True; every other type sends
            // False.
            bool serverLocal = (type == FileSystemType.ServerLocal);
            // An empty or null charset is sent as UTF-8. For example, "/a.txt" with no charset and
            // a ServerLocal type gives "fileManager/text/a.txt;charset=UTF-8;serverLocal=True".
            string resource = string.Format("fileManager/text{0};charset={1};serverLocal={2}", Uri.EscapeUriString(path), GetCharsetName(charsetName), serverLocal);
            CommandUtil.GetResourceAsync(resource, delegate(string text) {

                Response response = new Response();
                // The body is either the file's text or a serialized Response describing a
                // failure. Text that does not deserialize as a Response, or that deserializes
                // without a server error, is handed to the callback as content.
                bool isResponse = XmlSerializer.TryDeserialize(response, text);
                if (isResponse && CommandUtil.HasServerError(response))
                {
                    Result result = response.Results[0];
                    Param exceptionParam = result.GetParam("exception");
                    // An unsupported-charset failure gets a localized message containing the
                    // server's message. The Java class name and server stack trace are kept on the
                    // exception.
                    if (exceptionParam["className"] == "java.io.UnsupportedEncodingException")
                    {
                        string message = string.Format(ModelsStrings.UnsupportedEncodingErrorMessage, exceptionParam["message"]);
                        throw new WebStudioException(message)
                            {
                                JavaClassName = exceptionParam["className"],
                                ServerStackTrace = result.GetParam("stackTrace").Text,
                            };
                    }
                    // Any other server error is converted generically. In both cases the handler
                    // throws, and the callback is not invoked.
                    throw CommandUtil.CreateServerError(response);
                }

                if (callback != null)
                {
                    callback(text);
                }
            }, false, false);
        }

        public void UploadText(string path, string charsetName, string data, Action callback)
        {
            UploadText(FileSystemType.DataSpider, path, charsetName, data, callback);
        }

        /// <summary>
        /// Uses the same resource format as DownloadText, with data as the posted body. The
        /// callback takes no arguments, and the response passed to the handler is not inspected.
        /// </summary>
        public void UploadText(FileSystemType type, string path, string charsetName, string data, Action callback)
        {
            bool serverLocal = (type == FileSystemType.ServerLocal);
            string resource = string.Format("fileManager/text{0};charset={1};serverLocal={2}", Uri.EscapeUriString(path), GetCharsetName(charsetName), serverLocal);
            CommandUtil.PostResourceAsync(resource, data, delegate(Response response) {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Returns the default "UTF-8" for null or "". Any other value, such as "ISO-8859-1", is
        /// passed through unchanged, without validation.
        /// </summary>
        private static string GetCharsetName(string charsetName) {
            return !string.IsNullOrEmpty(charsetName) ? charsetName : "UTF-8";
        }

        /// <summary>
        /// With errorCallback supplied, communication and server errors are delivered to it and the
        /// success callback is skipped. Without it, the same exceptions are thrown from the
        /// response handler.
        /// </summary>
        public void Copy(string srcPath, string dstPath, Action<string, Entry> callback, Action<Exception> errorCallback)
        {
            Command cmd = new Command("copy");
            Param srcParam = new Param("src");
            srcParam.Text = srcPath;
            cmd.AddParam(srcParam);
            Param dstParam = new Param("dst");
            dstParam.Text = dstPath;
            cmd.AddParam(dstParam);

            Request request = new Request();
            request.AddCommand(cmd);

            StudioContext.PostCommandAsync("fileManager", request, delegate(Response response) {
                // Communication errors are checked first, so a response carrying both kinds
                // reports the communication error.
                if (CommandUtil.HasCommunicationError(response))
                {
                    Exception ex = CommandUtil.CreateCommunicationError(response);
                    if (errorCallback != null)
                    {
                        errorCallback(ex);
                        return;
                    }
                    else
                    {
                        throw ex;
                    }
                }

                if (CommandUtil.HasServerError(response))
                {
                    Exception ex = CommandUtil.CreateServerError(response);
                    if (errorCallback != null)
                    {
                        errorCallback(ex);
                        return;
                    }
                    else
                    {
                        throw ex;
                    }
                }
                // This point is reached only when neither error was found; the reply then has the
                // same shape as move and rename.
                Result result = response.Results[0];

                Param currentParam = result.GetParam("current");
                Param entryParam = result.GetParam("entry");
                if (callback != null)
                {
                    callback(currentParam["path"], ToEntry(entryParam));
                }
            }, false, false);
        }

        #endregion

        #region パーミッション

        /// <summary>
        /// The shared command builders below are also used by ChangePermissions, so the single and
        /// batched forms send identical commands.
        /// </summary>
        public void ChangeOwner(string path, string owner, Action<Entry> callback)
        {
            Command cmd = CreateChangeOwnerCommand(path, owner);

            Request request = new Request();
            request.AddCommand(cmd);

            StudioContext.PostCommandAsync("fileManager", request, delegate(Response response) {
                Result result = response.Results[0];

                Param entryParam = result.GetParam("entry");
                if (callback != null)
                {
                    callback(ToEntry(entryParam));
                }
            }, true, true);
        }

        public void ChangeGroup(string path, string group, Action<Entry> callback)
        {
            Command cmd = CreateChangeGroupCommand(path, group);

            Request request = new Request();
            request.AddCommand(cmd);

            StudioContext.PostCommandAsync("fileManager", request, delegate(Response response) {
                Result result = response.Results[0];

                Param entryParam = result.GetParam("entry");
                if (callback != null)
                {
                    callback(ToEntry(entryParam));
                }
            }, true, true);
        }

        /// <summary>
        /// The mode is sent as decimal text from int.ToString. The callback receives the updated
        /// entry from the first result.
        /// </summary>
        public void ChangeMode(string path, int mode, Action<Entry> callback)
        {
            Command cmd = CreateChangeModeCommand(path, mode);

            Request request = new Request();
            request.AddCommand(cmd);

            StudioContext.PostCommandAsync("fileManager", request, delegate(Response response) {
                Result result = response.Results[0];

                Param entryParam = result.GetParam("entry");
                if (callback != null)
                {
                    callback(ToEntry(entryParam));
                }
            }, true, true);
        }

        /// <summary>
        /// Batches up to three permission commands into one request, so a single round trip applies
        /// all the chosen changes.
        /// </summary>
        public void ChangePermissions(PermissionArgs args, Action<Entry> callback)
        {
            // Checked before anything is sent. With all three flags false, an ArgumentException is
            // thrown and no request is posted.
            if (!args.AllowChangeOwner && !args.AllowChangeGroup && !args.AllowChangeMode)
            {
                throw new ArgumentException("One of these properties must be true: AllowChangeOwner, AllowChangeGroup and AllowChangeMode");
            }

            Request request = new Request();
            // Commands are added in owner, group, mode order, and only the enabled ones are
            // included.
            if (args.AllowChangeOwner)
            {
                request.AddCommand(CreateChangeOwnerCommand(args.Path, args.Owner));
            }
            if (args.AllowChangeGroup)
            {
                request.AddCommand(CreateChangeGroupCommand(args.Path, args.Group));
            }
            if (args.AllowChangeMode)
            {
                request.AddCommand(CreateChangeModeCommand(args.Path, args.Mode));
            }

            StudioContext.PostCommandAsync("fileManager", request, delegate(Response response) {
                // The last result is used because it reflects every earlier change. For example,
                // with owner and mode enabled, the request holds two commands and Results[1] (the
                // mode result) supplies the entry.
                Result result = response.Results[response.Results.Length - 1];

                Param entryParam = result.GetParam("entry");
                if (callback != null)
                {
                    callback(ToEntry(entryParam));
                }
            }, true, true);
        }

        /// <summary>
        /// Builds a command with a "path" param and an "owner" param. It is also used by
        /// ChangePermissions.
        /// </summary>
        private static Command CreateChangeOwnerCommand(string path, string owner)
        {
            Command cmd = new Command("changeOwner");
            Param pathParam = new Param("path");
            pathParam.Text = path;
            cmd.AddParam(pathParam);
            Param ownerParam = new Param("owner");
            ownerParam.Text = owner;
            cmd.AddParam(ownerParam);
            return cmd;
        }

        private static Command CreateChangeGroupCommand(string path, string group)
        {
            Command cmd = new Command("changeGroup");
            Param pathParam = new Param("path");
            pathParam.Text = path;
            cmd.AddParam(pathParam);
            Param groupParam = new Param("group");
            groupParam.Text = group;
            cmd.AddParam(groupParam);
            return cmd;
        }

        private static Command CreateChangeModeCommand(string path, int mode)
        {
            Command cmd = new Command("changeMode");
            Param pathParam = new Param("path");
            pathParam.Text = path;
            cmd.AddParam(pathParam);
            Param modeParam = new Param("mode");
            modeParam.Text = mode.ToString();
            cmd.AddParam(modeParam);
            return cmd;
        }

        #endregion

        #region ユーティリティメソッド

        /// <summary>
        /// Turns an entry param into a Directory or a File and attaches an EntryInfo built from the
        /// same param.
        /// </summary>
        private static Entry ToEntry(Param entryParam)
        {
            string type = entryParam["type"];
            Entry entry;
            long? size;

            // Any type text that begins with "DIRECTORY" makes a Directory with no size.
            // Everything else is treated as a file and must carry a numeric size.
            if (type.StartsWith("DIRECTORY"))
            {
                entry = new Directory(entryParam["name"]);
                size = null;
            }
            else
            {
                entry = new File(entryParam["name"]);
                // long.Parse throws FormatException if "size" is missing or not numeric. For
                // example, "1024" gives a size of 1024.
                size = long.Parse(entryParam["size"]);
            }
            // The timestamps are kept as the raw numbers the server sent, with no conversion here.
            long created = long.Parse(entryParam["created"]);
            long modified = long.Parse(entryParam["modified"]);

            int mode = int.Parse(entryParam["mode"]);
            // The full type string is stored, not just the Directory/File choice made above.
            entry.EntryInfo = EntryInfo.Create(entryParam["path"])
                .Lock(entryParam["lock"])
                .Size(size)
                .Type(type)
                .Created(created)
                .Modified(modified)
                .Mode(mode)
                .Owner(entryParam["owner"])
                .Group(entryParam["group"])
                .ToEntryInfo();
            return entry;
        }

        #endregion

        #region マウント操作

        /// <summary>
        /// A null callback returns before any parsing, unlike the entry commands above.
        /// </summary>
        public void GetMountPointList(Action<Mount[]> callback)
        {
            Request request = new Request();
            request.AddCommand(new Command("getMountPointList"));

            StudioContext.PostCommandAsync("fileManager", request, delegate(Response response) {
                if (callback == null)
                {
                    return;
                }
                Result result = response.Results[0];

                List<Mount> mountList = new List<Mount>();
                foreach (Param param in result.GetParams("mount"))
                {
                    // The "systemMount" text goes through bool.Parse, so only "true" or "false" in
                    // any case is accepted.
                    Mount mount = new Mount(bool.Parse(param["systemMount"]), param["path"], param["type"], param["device"]);
                    mountList.Add(mount);
                }
                
                callback(mountList.ToArray());
            }, true, true);
        }

        /// <summary>
        /// The mount point is sent as MountPoint.AbsolutePath. The callback gets a new Mount built
        /// from the server's reply, not the argument.
        /// </summary>
        public void Mount(Mount mount, Action<Mount> callback)
        {
            Request request = new Request();
            Command cmd = new Command("mount")
                .Param("systemMount", mount.SystemMount.ToString())
                .Param("path", mount.MountPoint.AbsolutePath)
                .Param("type", mount.Type)
                .Param("device", mount.Device);
            request.AddCommand(cmd);

            StudioContext.PostCommandAsync("fileManager", request, delegate(Response response) {
                if (callback == null)
                {
                    return;
                }
                Result result = response.Results[0];

                Param param = result.GetParam("mount");
                callback(new Mount(bool.Parse(param["systemMount"]), param["path"], param["type"], param["device"]));
            }, true, true);
        }

        /// <summary>
        /// The callback gets the path from the "removed" param, as reported by the server.
        /// </summary>
        public void Unmount(string path, Action<string> callback)
        {
            Command cmd = new Command("unmount");
            Param param = new Param("path");
            param.Text = path;
            cmd.AddParam(param);

            Request request = new Request();
            request.AddCommand(cmd);

            StudioContext.PostCommandAsync("fileManager", request, delegate(Response response) {
                if (callback == null)
                {
                    return;
                }
                Result result = response.Results[0];

                callback(result.GetParam("removed")["path"]);
            }, true, true);
        }

        /// <summary>
        /// The server expects the names "oldPath" and "newPath" here, not the "src"/"dst" pair used
        /// by move and rename.
        /// </summary>
        public void ChangeMountPoint(string srcPath, string dstPath, Action<string, Mount> callback)
        {
            Request request = new Request();
            Command cmd = new Command("changeMountPoint")
                .Param("oldPath", srcPath)
                .Param("newPath", dstPath);
            request.AddCommand(cmd);

            StudioContext.PostCommandAsync("fileManager", request, delegate(Response response) {
                if (callback == null)
                {
                    return;
                }
                Result result = response.Results[0];

                Param param = result.GetParam("mount");
                // The first callback argument is the dstPath the caller passed in, while the Mount
                // carries the path the server reported.
                callback(dstPath, new Mount(bool.Parse(param["systemMount"]), param["path"], param["type"], param["device"]));
            }, true, true);
        }

        #endregion

        #region 定数・フィールド

        /// <summary>
        /// A fully qualified Java exception class name, compared with the class name reported in
        /// server errors so that Move can replace the message.
        /// </summary>
        private static readonly string InvalidDestinationFileException = "com.sollador.ds.common.io.InvalidDestinationFileException";

        #endregion

    }

}
