namespace Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.ScriptRunnerSQS {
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
    public class ScriptRunnerSQSStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ScriptRunnerSQSStrings() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.ScriptRunnerSQS.ScriptRunnerSQSStrings", typeof(ScriptRunnerSQSStrings).Assembly);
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
        ///   'アクセスキー' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AwsAccessKey {
            get {
                return ResourceManager.GetString("AwsAccessKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'アクセスキーを入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AwsAccessKeyValidatorMessage {
            get {
                return ResourceManager.GetString("AwsAccessKeyValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '地域' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AwsRegion {
            get {
                return ResourceManager.GetString("AwsRegion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '秘密鍵' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AwsSecretKey {
            get {
                return ResourceManager.GetString("AwsSecretKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '秘密鍵を入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AwsSecretKeyValidatorMessage {
            get {
                return ResourceManager.GetString("AwsSecretKeyValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続に失敗しました。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionFailedErrorMessage {
            get {
                return ResourceManager.GetString("ConnectionFailedErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続チェック' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectTest {
            get {
                return ResourceManager.GetString("ConnectTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '機能を有効にする' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string EnableScriptRunnerSQS {
            get {
                return ResourceManager.GetString("EnableScriptRunnerSQS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '機能を有効にするにはチェックを入れてください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string EnableScriptRunnerSQSDescription {
            get {
                return ResourceManager.GetString("EnableScriptRunnerSQSDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'キュー名' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PollingQueueName {
            get {
                return ResourceManager.GetString("PollingQueueName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'キュー名を入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PollingQueueNameValidatorMessage {
            get {
                return ResourceManager.GetString("PollingQueueNameValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '機能ステータス' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScriptRunnerSQSStatus {
            get {
                return ResourceManager.GetString("ScriptRunnerSQSStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '無効' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScriptRunnerSQSStatusDisabled {
            get {
                return ResourceManager.GetString("ScriptRunnerSQSStatusDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '有効' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScriptRunnerSQSStatusEnabled {
            get {
                return ResourceManager.GetString("ScriptRunnerSQSStatusEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続設定詳細' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SQSConnectionSettings {
            get {
                return ResourceManager.GetString("SQSConnectionSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '[接続チェック] ボタンで、接続情報が妥当かどうかをテストすることができます。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SQSConnectionSettingsDescription {
            get {
                return ResourceManager.GetString("SQSConnectionSettingsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続確認' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TestConnectCompletedDialogHeader {
            get {
                return ResourceManager.GetString("TestConnectCompletedDialogHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '{0} に接続しました。接続に成功しました。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TestConnectCompletedDialogMessage {
            get {
                return ResourceManager.GetString("TestConnectCompletedDialogMessage", resourceCulture);
            }
        }
    }
}
