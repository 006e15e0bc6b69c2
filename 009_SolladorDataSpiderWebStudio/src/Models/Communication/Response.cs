/*
 * Holds the ordered Results of a server reply. XmlSerializer.Deserialize fills it, and CommandUtil
 * inspects its Results for communication and server errors. ResponseBuilder builds one by chained
 * calls, with Param attaching to the latest Result and Attr to the latest Param.
 */
using Sollador.DataSpider.WebStudio.Resources;
using System;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Models.Communication {
    public class Response {
        /// <summary>
        /// Results in arrival order; the order matters because HasCommunicationError looks only at
        /// the first entry.
        /// </summary>
        private readonly List<Result> commandList = new List<Result>();

        public Response() {
        }

        /// <summary>
        /// <code>ResponseBuilder</code>のインスタンスを作成する。
        /// </summary>
        public static ResponseBuilder CreateResult(String name) {
            return new ResponseBuilder(name);
        }

        /// <summary>
        /// Resultを追加する。
        /// </summary>
        public void AddResult(Result result) {
            commandList.Add(result);
        }

        /// <summary>
        /// Resultを追加し、自身を返す。
        /// メソッドチェーンの為のメソッド。
        /// </summary>
        public Response Result(Result result) {
            AddResult(result);
            return this;
        }

        /// <summary>
        /// A new array on each read, so adding to it does not change the Response.
        /// </summary>
        public Result[] Results {
            get { return commandList.ToArray(); }
        }

        /// <summary>
        /// ResponseTagを作成するためのビルダークラス。
        /// </summary>
        public class ResponseBuilder {
            private Result result;
            private Param param;
            /// <summary>
            /// Despite its name, this holds the Response being built.
            /// </summary>
            private Response request = new Response();

            /// <summary>
            /// Results made by this constructor, or by the Result method below, get the default
            /// status "ok".
            /// </summary>
            public ResponseBuilder(String name) {
                result = new Result(name);
                request.AddResult(result);
            }

            public ResponseBuilder(String name, String status) {
                result = new Result(name, status);
                request.AddResult(result);
            }

            /// <summary>
            /// Responseのインスタンスを返す。
            /// メソッドチェーンの最後に呼ばれる。
            /// </summary>
            public Response Response {
                get { return request; }
            }

            /// <summary>
            /// Resultを作成する。
            /// メソッドチェーンの中で呼ばれる。
            /// </summary>
            public ResponseBuilder Result(String name) {
                result = new Result(name);
                request.AddResult(result);
                return this;
            }

            /// <summary>
            /// Paramを作成する。
            /// メソッドチェーンの中で呼ばれる。
            /// </summary>
            public ResponseBuilder Param(String name) {
                // Attaches to the latest Result; there is no overload that takes text.
                param = new Param(name);
                result.AddParam(param);
                return this;
            }

            /// <summary>
            /// 属性を設定する。
            /// メソッドチェーンの中で呼ばれる。
            /// </summary>
            public ResponseBuilder Attr(String name, String value) {
                // Needs an earlier Param call, since param is null until then.
                param.Attr(name, value);
                return this;
            }
        }
    }
}
