/*
 * An ordered list of commands sent together as one request, plus a fluent builder. The builder
 * tracks the command and param it made most recently, so each Param call attaches to the latest
 * command and each Attr call to the latest param.
 */
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Models.Communication {
    public class Request {
        private readonly List<Command> commandList = new List<Command>();

        public Request() {
        }

        /// <summary>
        /// <code>RequestBuilder</code>のインスタンスを作成する。
        /// </summary>
        public static RequestBuilder CreateCommand(string name) {
            return new RequestBuilder(name);
        }

        /// <summary>
        /// Commandを追加する。
        /// </summary>
        public void AddCommand(Command command) {
            commandList.Add(command);
        }

        /// <summary>
        /// Commandを追加し、自身を返す。
        /// メソッドチェーンの為のメソッド。
        /// </summary>
        public Request Command(Command command) {
            AddCommand(command);
            return this;
        }

        /// <summary>
        /// A new array on each read; changing it does not change the request.
        /// </summary>
        public Command[] Commands {
            get { return commandList.ToArray(); }
        }

        /// <summary>
        /// RequestTagを作成するためのビルダークラス。
        /// </summary>
        public class RequestBuilder {
            /// <summary>
            /// The cursors that the chain appends to; Command moves the command cursor, and each
            /// Param call moves the param cursor.
            /// </summary>
            private Command command;
            private Param param;
            private Request request = new Request();

            /// <summary>
            /// The first command is created and added here, so a built Request always holds at
            /// least one command.
            /// </summary>
            public RequestBuilder(string name) {
                command = new Command(name);
                request.AddCommand(command);
            }

            /// <summary>
            /// Requestのインスタンスを返す。
            /// メソッドチェーンの最後に呼ばれる。
            /// </summary>
            public Request Request {
                get { return request; }
            }

            /// <summary>
            /// Commandを作成する。
            /// メソッドチェーンの中で呼ばれる。
            /// </summary>
            public RequestBuilder Command(string name) {
                command = new Command(name);
                request.AddCommand(command);
                return this;
            }

            /// <summary>
            /// Paramを作成する。
            /// メソッドチェーンの中で呼ばれる。
            /// </summary>
            public RequestBuilder Param(string name) {
                // Attaches to the latest command. For example,
                // CreateCommand("a").Param("p").Command("b").Param("q") puts p under a and q under
                // b.
                param = new Param(name);
                command.AddParam(param);
                return this;
            }

            /// <summary>
            /// Paramを作成する。
            /// メソッドチェーンの中で呼ばれる。
            /// </summary>
            public RequestBuilder Param(string name, string value) {
                param = new Param(name, value);
                command.AddParam(param);
                return this;
            }

            /// <summary>
            /// 属性を設定する。
            /// メソッドチェーンの中で呼ばれる。
            /// </summary>
            public RequestBuilder Attr(string name, string value) {
                // Needs a preceding Param call, because param is null until then; the attribute
                // goes on the most recent param only.
                param.Attr(name, value);
                return this;
            }
        }
    }
}
