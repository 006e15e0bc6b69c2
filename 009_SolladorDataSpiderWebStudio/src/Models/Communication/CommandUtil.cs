/*
 * Wraps HTTP traffic with the Studio server in blocking Sync helpers and callback-based Async
 * helpers. Command posts serialize a Request with XmlSerializer, and response bodies are parsed
 * back into a Response whose Results are then checked. A first Result named CommunicationError
 * marks a transport failure folded into the Response; any other Result with status error plus
 * exception and stackTrace params marks a server failure. Every helper except PostCommandParallel
 * goes through CommandExecutor, so those requests are sent one at a time and count toward
 * InvokeAfterAllCommandFinished. The Sync helpers refuse to run on the UI thread because they
 * block until the response callback runs.
 */
using System;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Text;
using System.Windows;
using System.Diagnostics;
using System.Threading;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Models.Communication {
    /// <summary>
    /// サーバの任意のURIにアクセスしてレスポンスを取得するユーティリティメソッドを提供する。
    /// 
    /// 引数throwsCommunicationErrorがtrueならクライアントサーバ間で通信エラー時に
    /// 例外を投げ、falseならResponseにエラー情報を格納して呼び出し元に返す。引数throwsServerErrorの動作も同様。
    /// </summary>
    public static class CommandUtil {
        /// <summary>
        /// Sent as the X-Client-Type header on every request built in this code, by both
        /// CommandExecutor and PostCommandParallel.
        /// </summary>
        public static readonly string XClientType = "Studio for Web";

        /// <summary>
        /// The server address that the relative URIs of the commands and resources resolve
        /// against, as Silverlight resolved them against the server the client came from. The
        /// program's start sets it; every WebClient of the models takes it as its BaseAddress.
        /// </summary>
        public static string BaseAddress { get; set; }

        /// <summary>
        /// 現在進行中のCommandLink処理が終了した後でactionを呼び出す。
        /// 
        /// 重要: アクションは別スレッド(WebClientのスレッド)で実行されることがある。
        /// </summary>
        /// <param name="action"></param>
        public static void InvokeAfterAllCommandFinished(Action action) {
            // Only requests that go through CommandExecutor delay the action; PostCommandParallel
            // requests are not counted.
            CommandExecutor.InvokeAfterAllCommandFinished(action);
        }

        #region PostCommand
        /// <summary>
        /// Studioのコマンドを実行するURLにPostして、レスポンスが得られるまで待機して
        /// Responseとして返す。
        /// 通信中、アプリケーションのスレッドはブロックされる。
        /// </summary>
        /// <exception cref="InvalidOperationException">UIスレッドのメソッドからの実行時</exception>
        /// <exception cref="WebStudioException">クライアント-サーバ間の通信エラー</exception>
        /// <exception cref="Exception">サーバでの処理中にエラーが発生</exception>
        public static Response PostCommandSync(string uri, Request request, bool throwsCommunicationError = true, bool throwsServerError = true) {
            // An empty userName makes XmlSerializer leave out the user attribute of the request
            // element.
            return PostCommandSync(uri, request, "", throwsCommunicationError, throwsServerError);
        }

        /// <summary>
        /// Studioのコマンドを実行するURLにPostして、レスポンスが得られるまで待機して
        /// Responseとして返す。
        /// 通信中、アプリケーションのスレッドはブロックされる。
        /// </summary>
        /// <exception cref="InvalidOperationException">UIスレッドのメソッドからの実行時</exception>
        /// <exception cref="WebStudioException">クライアント-サーバ間の通信エラー</exception>
        /// <exception cref="Exception">サーバでの処理中にエラーが発生</exception>
        public static Response PostCommandSync(string uri, Request request, string userName, bool throwsCommunicationError = true, bool throwsServerError = true) {
            // The method waits on an AutoResetEvent until the response callback runs, so calling
            // it on the UI thread is refused rather than blocking that thread.
            if (Deployment.Current.Dispatcher.CheckAccess())
                throw new InvalidOperationException("PostCommandSync cannot be called from UI Thread.");

            // A bare command name such as "run" splits into one part and passes; "a/b" splits into
            // two and fails.
            Assert.IsTrue(uri.Split('/').Length == 1, "uri must not contain slash");
            // PostAndWait leaves both error kinds inside the Response, so the two flags below
            // alone decide what is thrown.
            Response response = PostAndWait(uri, XmlSerializer.Serialize(request, userName));

            if (throwsCommunicationError && HasCommunicationError(response)) {
                throw CreateCommunicationError(response);
            }

            if (throwsServerError && HasServerError(response)) {
                throw CreateServerError(response);
            }

            return response;
        }

        /// <summary>
        /// Studioのコマンドを実行するURLにPostして、コールバックハンドラを登録して呼び出し元に戻る。
        /// 
        /// コールバックハンドラの戻り値で繰り返し回数が指定できる。boolean型でtrueを返すと繰り返し、falseを返すと繰り返しは
        /// やめる。
        /// 
        /// 重要: ハンドラは別スレッド(WebClientのスレッド)で実行されることがある。
        /// </summary>
        /// <param name="uri">リクエストを送信するURL</param>
        /// <param name="request">リクエスト</param>
        /// <param name="callback">コールバックハンドラ。タイムアウトが上限値以上になると、引数が空白で呼び出される。</param>
        /// <exception cref="WebStudioException">クライアント-サーバ間の通信エラー</exception>
        /// <exception cref="Exception">サーバでの処理中にエラーが発生</exception>
        public static void PostCommandAsync(string uri, Request request, ResponseReceiveHandler callback, bool throwsCommunicationError = true, bool throwsServerError = true) {
            PostCommandAsync(uri, request, callback, "", throwsCommunicationError, throwsServerError);
        }

        public static void PostCommandAsync(string uri, Request request, ResponseReceiveHandler callback, string userName, bool throwsCommunicationError = true, bool throwsServerError = true) {
            Assert.IsTrue(uri.Split('/').Length == 1, "uri must not contain slash");
            // Queued through CommandExecutor, so it waits for earlier requests and its result
            // comes back on the main thread if this was called there.
            CommandExecutor.PostAync(
                new Uri(uri, UriKind.Relative),
                XmlSerializer.Serialize(request, userName), resultInfo => {
                    PostCommandResultHandler(resultInfo, callback, throwsCommunicationError, throwsServerError);
                });
        }

        public static void PostCommandParallel(string uri, Request request, ResponseReceiveHandler callback, bool throwsCommunicationError = true, bool throwsServerError = true) {
            PostCommandParallel(uri, request, callback, "", throwsCommunicationError, throwsServerError);
        }

        /// <summary>
        /// Bypasses the CommandExecutor queue: the request goes out at once, runs alongside others,
        /// is not waited for by InvokeAfterAllCommandFinished, and its callback runs wherever the
        /// WebClient raises its completed event.
        /// </summary>
        public static void PostCommandParallel(string uri, Request request, ResponseReceiveHandler callback, string userName, bool throwsCommunicationError = true, bool throwsServerError = true) {
            Assert.IsTrue(uri.Split('/').Length == 1, "uri must not contain slash");

            WebClient webClient = new WebClient();
            webClient.Encoding = Encoding.UTF8;
            webClient.BaseAddress = CommandUtil.BaseAddress;
            webClient.Headers["X-Client-Type"] = CommandUtil.XClientType;
            webClient.Headers["content-type"] = "text/xml";
            webClient.UploadStringCompleted += (o, a) => {
                ResultInfo resultInfo = a.Error == null
                    ? new ResultInfo(a.Result, null)
                    : new ResultInfo(null, a.Error);
                PostCommandResultHandler(resultInfo, callback, throwsCommunicationError, throwsServerError);
            };
            webClient.UploadStringAsync(new Uri(uri, UriKind.Relative), XmlSerializer.Serialize(request, userName));
        }

        /// <summary>
        /// Common result handling for command posts. It turns the body or the transport error into
        /// a Response, throws according to the flags, and otherwise passes the Response to
        /// callback. Any exception it throws surfaces on the thread that runs the result.
        /// </summary>
        private static void PostCommandResultHandler(ResultInfo resultInfo, ResponseReceiveHandler callback, bool throwsCommunicationError, bool throwsServerError) {
            // レスポンスから結果を解析する
            Response response = new Response();
            if (resultInfo.Error == null) {
                try {
                    XmlSerializer.Deserialize(response, resultInfo.Result);
                } catch (XmlException) {
                    // A body that is not XML always throws, whatever the flags, and the raw body
                    // is kept in Details.
                    throw new WebStudioException(ModelsStrings.GeneralErrorMessage) {
                        Details = resultInfo.Result
                    };
                }
            } else {
                // 通信エラー時
                if (throwsCommunicationError) {
                    throw new WebStudioException(resultInfo.Error.Message, resultInfo.Error);
                } else {
                    // Builds a Result named CommunicationError with status error, an exception
                    // param carrying message and className attributes, and a stackTrace param.
                    // HasCommunicationError and CreateCommunicationError read this exact shape.
                    Result result = new Result("CommunicationError", "error").Param("exception").Attr("message", resultInfo.Error.Message).Attr("className", resultInfo.Error.GetType().FullName);
                    result.Param("stackTrace", resultInfo.Error.StackTrace);
                    response.AddResult(result);
                }
            }

            // The synthesized CommunicationError result is never counted as a server error, so a
            // communication error that was not thrown reaches the callback.
            if (HasServerError(response)) {
                if (throwsServerError)
                    throw CreateServerError(response);
            }
            callback(response);
        }

        /// <summary>
        /// Posts the body through CommandExecutor and blocks until its response is read. Both error
        /// kinds are left inside the Response; a body that is not XML is rethrown here, after the
        /// wait has ended.
        /// </summary>
        private static Response PostAndWait(string uri, string body) {
            // The response and error are written by the callback and read after WaitOne, which
            // orders the writes before the reads.
            Response response = null;
            Exception error = null;
            AutoResetEvent wait = new AutoResetEvent(false);
            CommandExecutor.PostAync(new Uri(uri, UriKind.Relative), body, resultInfo => {
                try {
                    // Both flags are false, so the only exception expected here is the non-XML
                    // WebStudioException, or one from the callback chain.
                    PostCommandResultHandler(resultInfo, res => { response = res; }, false, false);
                } catch (Exception e) {
                    // The error is caught so it does not escape on the thread that runs the
                    // result; it is rethrown below on the waiting thread.
                    error = e;
                } finally {
                    // Set in finally so the waiting thread is released even when parsing fails.
                    wait.Set();
                }
            });
            wait.WaitOne();
            if (error != null)
                throw error;
            return response;
        }

        #endregion


        #region GetResource

        /// <summary>
        /// 指定されたURIのリソースを取得する。取得にはGETメソッドが使われる。
        /// 通信中は、アプリケーションのスレッドはブロックされる。
        /// </summary>
        /// <exception cref="InvalidOperationException">UIスレッドのメソッドからの実行時</exception>
        /// <exception cref="WebStudioException">クライアント-サーバ間の通信エラー</exception>
        /// <exception cref="Exception">サーバでの処理中にエラーが発生</exception>
        public static string GetResourceSync(string uri) {
            if (Deployment.Current.Dispatcher.CheckAccess())
                throw new InvalidOperationException("GetResourceSync cannot be called from UI Thread.");

            string result = null;
            Exception error = null;
            AutoResetEvent wait = new AutoResetEvent(false);
            // GET through the queue; the callback only copies the outcome and releases the wait.
            CommandExecutor.GetAsync(new Uri(uri, UriKind.Relative), resultInfo => {
                result = resultInfo.Result;
                error = resultInfo.Error;
                wait.Set();
            });
            wait.WaitOne();
            // Communication errors always throw here; there is no flag to turn this off.
            if (error != null)
                throw new WebStudioException(error.Message, error);

            Response response = new Response();
            // A body that is not XML is treated as a plain resource. Only a body that parses as a
            // Response with a server-error Result throws.
            bool isValidXML = XmlSerializer.TryDeserialize(response, result);
            if (isValidXML && HasServerError(response)) {
                throw CreateServerError(response);
            }
            // The raw body is returned, never the parsed Response.
            return result;
        }

        /// <summary>
        /// 指定されたURIのリソースを取得して、コールバックハンドラを登録して呼び出し元に戻る。取得にはGETメソッドが
        /// 使われる。
        /// 
        /// 重要: ハンドラは別スレッド(WebClientのスレッド)で実行されることがある。
        /// </summary>
        /// <param name="uri">URI</param>
        /// <param name="callback">コールバックハンドラ。</param>
        /// <exception cref="WebStudioException">クライアント-サーバ間の通信エラー</exception>
        /// <exception cref="Exception">サーバでの処理中にエラーが発生</exception>
        public static void GetResourceAsync(string uri, Action<string> callback) {
            GetResourceAsync(uri, callback, true, true);
        }

        /// <summary>
        /// 指定されたURIのリソースを取得して、コールバックハンドラを登録して呼び出し元に戻る。取得にはGETメソッドが
        /// 使われる。
        /// 
        /// 重要: ハンドラは別スレッド(WebClientのスレッド)で実行されることがある。
        /// </summary>
        /// <param name="uri">URI</param>
        /// <param name="callback">コールバックハンドラ。</param>
        /// <param name="throwsCommunicationError">通信エラー時に例外を投げるかどうか</param>
        /// <param name="throwsServerError">サーバでのエラー時に例外を投げるかどうか</param>
        /// <exception cref="WebStudioException">クライアント-サーバ間の通信エラー</exception>
        /// <exception cref="Exception">サーバでの処理中にエラーが発生</exception>
        public static void GetResourceAsync(string uri, Action<string> callback, bool throwsCommunicationError, bool throwsServerError) {
            // For a transport error, CommandExecutor builds the ResultInfo with a null Result.
            CommandExecutor.GetAsync(new Uri(uri, UriKind.Relative), resultInfo => {
                // 通信エラー時
                if (resultInfo.Error != null) {
                    if (throwsCommunicationError) {
                        throw new WebStudioException(resultInfo.Error.Message, resultInfo.Error);
                    } else {
                        // With communication errors not thrown, the callback receives null rather
                        // than a body.
                        callback(resultInfo.Result);
                        return;
                    }
                }

                // When throwsServerError is false the body is not inspected at all, and a
                // server-error document is passed on as a plain string.
                if (throwsServerError) {
                    Response response = new Response();
                    bool isValidXML = XmlSerializer.TryDeserialize(response, resultInfo.Result);
                    if (isValidXML && HasServerError(response))
                        throw CreateServerError(response);
                }

                callback(resultInfo.Result);
            });
        }

        #endregion


        #region GetXmlResource

        /// <summary>
        /// 指定されたURIのXMLリソースを取得する。取得にはGETメソッドが使われる。
        /// 通信中は、アプリケーションのスレッドはブロックされる。
        /// </summary>
        /// <exception cref="InvalidOperationException">UIスレッドのメソッドからの実行時</exception>
        /// <exception cref="WebStudioException">クライアント-サーバ間の通信エラー</exception>
        /// <exception cref="Exception">サーバでの処理中にエラーが発生</exception>
        public static XDocument GetXmlResourceSync(string uri) {
            // Communication and server errors are already thrown by GetResourceSync; only XML
            // parsing is left to this method.
            string xmlString = GetResourceSync(uri);
            XDocument document = null;
            try {
                using (TextReader textReader = new StringReader(xmlString)) {
                    document = XDocument.Load(textReader);
                }
            } catch (XmlException) {
                // Any body that is not well-formed XML becomes a WebStudioException, with the body
                // in Details.
                throw new WebStudioException(ModelsStrings.GeneralErrorMessage) {
                    Details = xmlString
                };
            }
            return document;
        }

        /// <summary>
        /// 指定されたURIのリソースを取得して、コールバックハンドラを登録して呼び出し元に戻る。取得にはGETメソッドが
        /// 使われる。
        /// 
        /// 重要: ハンドラは別スレッド(WebClientのスレッド)で実行されることがある。
        /// </summary>
        public static void GetXmlResourceAsync(string uri, Action<XDocument> callback) {
            GetXmlResourceAsync(uri, callback, true, true);
        }

        /// <summary>
        /// 指定されたURIのリソースを取得して、コールバックハンドラを登録して呼び出し元に戻る。取得にはGETメソッドが
        /// 使われる。
        /// 
        /// 重要: ハンドラは別スレッド(WebClientのスレッド)で実行されることがある。
        /// </summary>
        /// <exception cref="WebStudioException">クライアント-サーバ間の通信エラー</exception>
        /// <exception cref="Exception">サーバでの処理中にエラーが発生</exception>
        public static void GetXmlResourceAsync(string uri, Action<XDocument> callback, bool throwsCommunicationError, bool throwsServerError) {
            GetResourceAsync(uri, result => {
                XDocument document = null;
                // Null comes only from a communication error that GetResourceAsync was told not to
                // throw; it is passed on as a null document.
                if (result == null) {
                    callback(document);
                    return;
                }
                using (TextReader textReader = new StringReader(result)) {
                    try {
                        document = XDocument.Load(textReader);
                    } catch (Exception) {
                        // Here throwsServerError also controls parse failures: when true they
                        // throw with the body in Details, when false the callback gets null.
                        if (throwsServerError) {
                            throw new WebStudioException(ModelsStrings.GeneralErrorMessage) {
                                Details = result
                            };
                        } else {
                            document = null;
                        }
                    }
                }
                callback(document);
            }, throwsCommunicationError, throwsServerError);
        }

        #endregion


        #region PostResource
        /// <summary>
        /// 指定したURIに指定したテキストを送信する。
        /// 通信中はアプリケーションのスレッドはブロックされる。
        /// </summary>
        /// <exception cref="InvalidOperationException">UIスレッドのメソッドからの実行時</exception>
        /// <exception cref="WebStudioException">クライアント-サーバ間の通信エラー</exception>
        /// <exception cref="Exception">サーバでの処理中にエラーが発生</exception>
        public static Response PostResourceSync(string uri, string text) {
            if (Deployment.Current.Dispatcher.CheckAccess())
                throw new InvalidOperationException("PostResourceSync cannot be called from UI Thread.");

            // The text is posted as given, not wrapped by XmlSerializer, and there is no check
            // that the uri is free of slashes.
            Response response = PostAndWait(uri, text);

            // Unlike PostCommandSync, both error kinds always throw.
            if (HasCommunicationError(response)) {
                throw CreateCommunicationError(response);
            }

            if (HasServerError(response)) {
                throw CreateServerError(response);
            }

            return response;
        }

        /// <summary>
        /// 指定したURIに指定したテキストを送信する。
        /// 通信中、アプリケーションのスレッドはブロックされない。
        /// </summary>
        /// <exception cref="WebStudioException">クライアント-サーバ間の通信エラー</exception>
        /// <exception cref="Exception">サーバでの処理中にエラーが発生</exception>
        public static void PostResourceAsync(string uri, string text, ResponseReceiveHandler callback) {
            PostResourceAsync(uri, text, callback, true, true);
        }

        public static void PostResourceAsync(string uri, string text, ResponseReceiveHandler callback, bool throwsCommunicationError, bool throwsServerError) {
            // Follows the same steps as PostCommandResultHandler, but through CommandExecutor and
            // without the slash check.
            CommandExecutor.PostAync(new Uri(uri, UriKind.Relative), text, a => {
                // レスポンスから結果を解析する
                Response response = new Response();
                if (a.Error == null) {
                    try {
                        XmlSerializer.Deserialize(response, a.Result);
                    } catch (XmlException) {
                        throw new WebStudioException(ModelsStrings.GeneralErrorMessage) {
                            Details = a.Result
                        };
                    }
                } else { // 通信エラー時
                    if (throwsCommunicationError) {
                        throw new WebStudioException(a.Error.Message, a.Error);
                    } else {
                        Result result = new Result("CommunicationError", "error").Param("exception").Attr("message", a.Error.Message).Attr("className", a.Error.GetType().FullName);
                        result.Param("stackTrace", a.Error.StackTrace);
                        response.AddResult(result);
                    }
                }

                if (HasServerError(response)) {
                    if (throwsServerError)
                        throw CreateServerError(response);
                }
                callback(response);
            });
        }

        /// <summary>
        /// 指定したURIにXMLを送信する。
        /// 通信中、アプリケーションのスレッドはブロックされない。
        /// </summary>
        /// <exception cref="WebStudioException">クライアント-サーバ間の通信エラー</exception>
        /// <exception cref="Exception">サーバでの処理中にエラーが発生</exception>
        public static void PostXmlResourceAsync(string uri, XDocument document, ResponseReceiveHandler callback) {
            PostXmlResourceAsync(uri, document, callback, true, true);
        }

        public static void PostXmlResourceAsync(string uri, XDocument document, ResponseReceiveHandler callback, bool throwsCommunicationError, bool throwsServerError) {
            // XDocument.ToString writes the document without its XML declaration.
            PostResourceAsync(uri, document.ToString(), callback, throwsCommunicationError, throwsServerError);
        }
        #endregion


        #region Common Error Process
        public static bool HasCommunicationError(Response response) {
            // An empty Response has no communication error. Only the first Result is inspected,
            // which is where the non-throwing paths put the synthesized one.
            if (response.Results.Length == 0)
                return false;
            return response.Results[0].Name == "CommunicationError";
        }

        public static Exception CreateCommunicationError(Response response) {
            // Expects the CommunicationError shape built above; a missing message attribute makes
            // the Param indexer throw KeyNotFoundException.
            string errorMessage = response.Results[0].GetParam("exception")["message"];
            // Whatever the original error was, it is reported as a WebException with status
            // ConnectFailure, carrying only its message.
            WebException webException = new WebException(errorMessage, WebExceptionStatus.ConnectFailure);
            return new WebStudioException(errorMessage, webException) {
                CommunicationErrorStackTrace = response.Results[0].GetParam("stackTrace").Text
            };
        }
        /// <summary>
        /// サーバ側でエラーが発生したかどうか。
        /// </summary>
        public static bool HasServerError(Response response) {
            if (response.Results.Length == 0)
                return false;
            foreach (Result result in response.Results) {
                if (HasServerError(result))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 指定したResultがサーバでのエラーを意味するならtrue
        /// (WebStudioException以外のExceptionがスローされて、エラー情報がResultに含められた場合)
        /// </summary>
        private static bool HasServerError(Result result) {
            // A Result counts as a server error only when all four hold. For example, name "save",
            // status "error" and both params present gives true; the same Result without a
            // stackTrace param gives false.
            return result.Name != "CommunicationError"
                && result.Status == "error"
                && result.GetParam("exception") != null
                && result.GetParam("stackTrace") != null;
        }

        public static Exception CreateServerError(Response response) {
            return CreateServerError(response, null);
        }

        /// <summary>
        /// Builds the exception from the first qualifying Result only, and returns null when there
        /// is none, so callers check HasServerError first. The translator receives the message, the
        /// className attribute and the server stack trace; when it is null the message is used
        /// unchanged.
        /// </summary>
        public static Exception CreateServerError(Response response, ExceptionMessageTranslator translator) {
            // nullだったらデフォルトの変換器（そのままメッセージをわたす）
            if (translator == null)
                translator = (message, javaClassName, serverStackTrace) => message;

            foreach (Result result in response.Results) {
                if (!HasServerError(result)) continue;

                Param exceptionParam = result.GetParam("exception");
                Param stackTraceParam = result.GetParam("stackTrace");
                string message = exceptionParam["message"];
                // A qualifying Result whose exception param lacks a className attribute makes the
                // indexer throw KeyNotFoundException here.
                string javaClassName = exceptionParam["className"];
                string serverStackTrace = stackTraceParam.Text;
                return new WebStudioException(translator(message, javaClassName, serverStackTrace)) {
                    JavaClassName = javaClassName,
                    ServerStackTrace = serverStackTrace
                };
            }
            return null;
        }
        #endregion
    }
}
