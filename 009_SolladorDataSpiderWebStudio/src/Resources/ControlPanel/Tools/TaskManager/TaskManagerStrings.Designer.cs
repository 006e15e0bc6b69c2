namespace Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.TaskManager {
    using System;
    
    
    /// <summary>
    ///   厳密に型指定されたリソース クラスなどを生成するためのクラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder というクラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class TaskManagerStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TaskManagerStrings() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.TaskManager.TaskManagerSt" +
                            "rings", typeof(TaskManagerStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての資源ルックアップの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   'セッション無効化ボタンは、自分のセッションでは押下できません。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CannotInvalidateSelfDialogHeader {
            get {
                return ResourceManager.GetString("CannotInvalidateSelfDialogHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'セッション無効化ボタンは、自分のセッションでは押下できません。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CannotInvalidateSelfDialogMessage {
            get {
                return ResourceManager.GetString("CannotInvalidateSelfDialogMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'セッション無効化ボタンは、自分のセッションでは押下できません。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CannotInvalidateSelfDialogSummary {
            get {
                return ResourceManager.GetString("CannotInvalidateSelfDialogSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'ガベージコレクションを行いました。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GCCompletedMessage {
            get {
                return ResourceManager.GetString("GCCompletedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'セッション無効化確認' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InvalidateSessionConfirmDialogHeader {
            get {
                return ResourceManager.GetString("InvalidateSessionConfirmDialogHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'この操作は取り消しできません。スクリプト実行中のセッションを無効にすると実行中のスクリプトは強制終了されます。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InvalidateSessionConfirmDialogMessage {
            get {
                return ResourceManager.GetString("InvalidateSessionConfirmDialogMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '{0}のセッションが無効になりました。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InvalidateSessionConfirmDialogSummary {
            get {
                return ResourceManager.GetString("InvalidateSessionConfirmDialogSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '強制終了確認' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string KillProcessConfirmDialogHeader {
            get {
                return ResourceManager.GetString("KillProcessConfirmDialogHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'この操作は取り消しできません。スクリプトを強制終了しますか？' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string KillProcessConfirmDialogMessage {
            get {
                return ResourceManager.GetString("KillProcessConfirmDialogMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '{0}の処理を強制終了しました' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string KillProcessConfirmDialogSummary {
            get {
                return ResourceManager.GetString("KillProcessConfirmDialogSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '整数で入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MaxExecNotIntErrorMessage {
            get {
                return ResourceManager.GetString("MaxExecNotIntErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '割り当てられているヒープ サイズ:' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MemoryPanelAllocatedHeapSize {
            get {
                return ResourceManager.GetString("MemoryPanelAllocatedHeapSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '現在のヒープ サイズ:' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MemoryPanelCurrentHeapSize {
            get {
                return ResourceManager.GetString("MemoryPanelCurrentHeapSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '最大ヒープ サイズ:' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MemoryPanelMaxHeapSize {
            get {
                return ResourceManager.GetString("MemoryPanelMaxHeapSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'メモリ使用量' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MemoryPanelMemoryUsage {
            get {
                return ResourceManager.GetString("MemoryPanelMemoryUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'GC 実行' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MemoryPanelRunGC {
            get {
                return ResourceManager.GetString("MemoryPanelRunGC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '実行中' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string QueueOrderExecuting {
            get {
                return ResourceManager.GetString("QueueOrderExecuting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '未開始' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string QueueOrderNotStarted {
            get {
                return ResourceManager.GetString("QueueOrderNotStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '待機中' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string QueueOrderWaiting {
            get {
                return ResourceManager.GetString("QueueOrderWaiting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '実行中の Script 処理を確認することができます。不要な Script 処理は [強制終了] ボタンを押下して終了してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScriptProcessPanelDescription {
            get {
                return ResourceManager.GetString("ScriptProcessPanelDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '強制終了' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScriptProcessPanelKillProcess {
            get {
                return ResourceManager.GetString("ScriptProcessPanelKillProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '最大実行時間' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScriptProcessPanelMaxExec {
            get {
                return ResourceManager.GetString("ScriptProcessPanelMaxExec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '更新' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScriptProcessPanelMaxExecUpdate {
            get {
                return ResourceManager.GetString("ScriptProcessPanelMaxExecUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '処理 ID' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScriptProcessPanelProcessId {
            get {
                return ResourceManager.GetString("ScriptProcessPanelProcessId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '実行順序' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScriptProcessPanelQueueOrder {
            get {
                return ResourceManager.GetString("ScriptProcessPanelQueueOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'スクリプト' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScriptProcessPanelScript {
            get {
                return ResourceManager.GetString("ScriptProcessPanelScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '開始時間' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScriptProcessPanelStartTime {
            get {
                return ResourceManager.GetString("ScriptProcessPanelStartTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'スクリプト処理' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScriptProcessPanelTitle {
            get {
                return ResourceManager.GetString("ScriptProcessPanelTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'ユーザ' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScriptProcessPanelUser {
            get {
                return ResourceManager.GetString("ScriptProcessPanelUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'DataSpider サーバが保持しているセッションを確認することができます。不要なセッションは [無効化] ボタンを押下して無効にしてください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SessionPanelDescription {
            get {
                return ResourceManager.GetString("SessionPanelDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'ホスト' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SessionPanelHost {
            get {
                return ResourceManager.GetString("SessionPanelHost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'アイドル' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SessionPanelIdle {
            get {
                return ResourceManager.GetString("SessionPanelIdle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '無効化' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SessionPanelInvalidateSession {
            get {
                return ResourceManager.GetString("SessionPanelInvalidateSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'セッション ID' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SessionPanelSessionId {
            get {
                return ResourceManager.GetString("SessionPanelSessionId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'セッション情報' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SessionPanelTitle {
            get {
                return ResourceManager.GetString("SessionPanelTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'ユーザ' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SessionPanelUser {
            get {
                return ResourceManager.GetString("SessionPanelUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '現在のスレッド数:' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ThreadInfoPanelCurrentThreadCount {
            get {
                return ResourceManager.GetString("ThreadInfoPanelCurrentThreadCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '詳細' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ThreadInfoPanelDetails {
            get {
                return ResourceManager.GetString("ThreadInfoPanelDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'スレッド情報' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ThreadInfoPanelTitle {
            get {
                return ResourceManager.GetString("ThreadInfoPanelTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'スレッド情報' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ThreadInformationDialogHeader {
            get {
                return ResourceManager.GetString("ThreadInformationDialogHeader", resourceCulture);
            }
        }
    }
}
