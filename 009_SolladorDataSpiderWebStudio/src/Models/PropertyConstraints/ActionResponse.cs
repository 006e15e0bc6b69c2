using System;

namespace Sollador.DataSpider.WebStudio.Models.PropertyConstraints {
    /// <summary>
    /// Base of the server's replies to an action; Key is fixed at construction.
    /// </summary>
    public class ActionResponse : EventArgs {
        private readonly string key;

        public ActionResponse(string key) {
            this.key = key;
        }

        /// <summary>
        /// 実行元の Action を知る目的で設定する。
        /// IPropertyEditor.Invoking の action.Key を参照する。
        /// </summary>
        public string Key {
            get {
                return key;
            }
        }
    }

    /// <summary>
    /// OK、Error、Warn のダイアログを表示させる
    /// </summary>
    public class DialogResponse : ActionResponse {
        // JSON の key と一致させる
        public enum DialogType {
            /// <summary>
            /// Member names must match the JSON values exactly; renaming one breaks
            /// deserialization.
            /// </summary>
            OK,
            Error,
            Warn
        }

        public DialogResponse(string key) :
            base(key) {
        }

        public DialogType Type { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Only used when Type is Error.
        /// </summary>
        public ThrowableInfo Throwable { get; set; }

        /// <summary>
        /// Type が Error の時に Message の下にボタンと共に表示する
        /// </summary>
        public class ThrowableInfo {
            public string ClassName { get; set; }
            public string Message { get; set; }
            public string StackTrace { get; set; }
        }
    }

    /// <summary>
    /// 返してきた値をもとに UI で処理してほしい場合
    /// </summary>
    public class MethodInvocationResponse : ActionResponse {
        public MethodInvocationResponse(string key) :
            base(key) {
        }

        /// <summary>
        /// Dynamic because the shape of the result depends on the invoked method.
        /// </summary>
        public dynamic ResponseObject { get; set; }
    }

    /// <summary>
    /// PeekHook で Test などを実行して、UI を操作しない場合。
    /// PreviewHook を設定すればこのクラスを返すことをサーバ側で防げる
    /// </summary>
    public class EmptyResponse : ActionResponse {
        public EmptyResponse(string key) :
            base(key) {
        }
    }
}
