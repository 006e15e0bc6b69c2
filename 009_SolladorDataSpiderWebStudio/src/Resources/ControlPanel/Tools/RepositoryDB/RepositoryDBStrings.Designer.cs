namespace Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.RepositoryDB {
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
    public class RepositoryDBStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RepositoryDBStrings() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.RepositoryDB.RepositoryDBStrings", typeof(RepositoryDBStrings).Assembly);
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
        ///   '接続チェック間隔' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CheckInterval {
            get {
                return ResourceManager.GetString("CheckInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '[接続チェック間隔] を入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CheckIntervalRequiredErrorMessage {
            get {
                return ResourceManager.GetString("CheckIntervalRequiredErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '最適化' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Cleanup {
            get {
                return ResourceManager.GetString("Cleanup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '最適化処理が完了しました。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CleanupCompletedMessage {
            get {
                return ResourceManager.GetString("CleanupCompletedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '(DataSpiderデータベースを使用している場合のみ) DataSpider データベース内の接続テーブルの最適化を行います。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CleanupDescription {
            get {
                return ResourceManager.GetString("CleanupDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'DBMS接続設定を更新しました。DataSpider サーバ再起動後に反映されます。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectConfigUpdatedMessage {
            get {
                return ResourceManager.GetString("ConnectConfigUpdatedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続容量' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionCapacity {
            get {
                return ResourceManager.GetString("ConnectionCapacity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '容量は1万(10,000)以上100万(1,000,000)以下で指定してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionCapacityDescription {
            get {
                return ResourceManager.GetString("ConnectionCapacityDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続容量設定' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionCapacitySettings {
            get {
                return ResourceManager.GetString("ConnectionCapacitySettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続容量設定を更新しました。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionCapacityUpdatedMessage {
            get {
                return ResourceManager.GetString("ConnectionCapacityUpdatedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続先のDBMSの設定をします。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionConfigDescription {
            get {
                return ResourceManager.GetString("ConnectionConfigDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'リポジトリへの接続に失敗しました。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionFailedErrorMessage {
            get {
                return ResourceManager.GetString("ConnectionFailedErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続有効時間' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionLifetime {
            get {
                return ResourceManager.GetString("ConnectionLifetime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '"決められた時間内に開放"または、"アイドル時間を超えた場合に開放" 扱いとして開放される接続を判断するための時間をミリ秒単位で指定して下さい。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionLifetimeDescription {
            get {
                return ResourceManager.GetString("ConnectionLifetimeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '[接続有効時間] を入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionLifetimeRequiredErrorMessage {
            get {
                return ResourceManager.GetString("ConnectionLifetimeRequiredErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続有効時間設定' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionLifetimeSettings {
            get {
                return ResourceManager.GetString("ConnectionLifetimeSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続有効時間設定を更新しました。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionLifetimeUpdatedMessage {
            get {
                return ResourceManager.GetString("ConnectionLifetimeUpdatedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続開放' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionRelease {
            get {
                return ResourceManager.GetString("ConnectionRelease", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'アイドル接続の開放タイマーの時間を設定して下さい。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionReleaseDescription {
            get {
                return ResourceManager.GetString("ConnectionReleaseDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続設定' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionSettings {
            get {
                return ResourceManager.GetString("ConnectionSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続サイズと開放設定' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionSizeAndRelease {
            get {
                return ResourceManager.GetString("ConnectionSizeAndRelease", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続設定' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectionWizard {
            get {
                return ResourceManager.GetString("ConnectionWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続テスト' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConnectTest {
            get {
                return ResourceManager.GetString("ConnectTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '現在の接続数' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CurrentConnectionSize {
            get {
                return ResourceManager.GetString("CurrentConnectionSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'DBMS' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Dbms {
            get {
                return ResourceManager.GetString("Dbms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '共通設定' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '初期容量' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InitialCapacity {
            get {
                return ResourceManager.GetString("InitialCapacity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '初期容量を入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InitialCapacityRequiredErrorMessage {
            get {
                return ResourceManager.GetString("InitialCapacityRequiredErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続チェック間隔には、接続有効時間より小さい値を入力して下さい。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InvalidCheckIntervalRangeErrorMessage {
            get {
                return ResourceManager.GetString("InvalidCheckIntervalRangeErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '最大容量は初期容量以上の値を入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InvalidMaxCapacityErrorMessage {
            get {
                return ResourceManager.GetString("InvalidMaxCapacityErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '最大容量は10,000以上の値を入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InvalidMaxCapacityRangeErrorMessage {
            get {
                return ResourceManager.GetString("InvalidMaxCapacityRangeErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'DataSpider Studioが起動しているマシンで、DBMSのJDBCドライバを直接記入して下さい。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string JdbcDriverPath {
            get {
                return ResourceManager.GetString("JdbcDriverPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '最大容量' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MaxCapacity {
            get {
                return ResourceManager.GetString("MaxCapacity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '最大容量を入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MaxCapacityRequiredErrorMessage {
            get {
                return ResourceManager.GetString("MaxCapacityRequiredErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'Int型の値ではありません。Int型で入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NotIntErrorMessage {
            get {
                return ResourceManager.GetString("NotIntErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'Long型の値ではありません。Long型で入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NotLongErrorMessage {
            get {
                return ResourceManager.GetString("NotLongErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'パスワード' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '再接続設定' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ReconnectConfigDescription {
            get {
                return ResourceManager.GetString("ReconnectConfigDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '再接続設定' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ReconnectConfigHeader {
            get {
                return ResourceManager.GetString("ReconnectConfigHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '再接続設定を更新しました。DataSpider サーバ再起動後に反映されます。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ReconnectConfigUpdatedMessage {
            get {
                return ResourceManager.GetString("ReconnectConfigUpdatedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '再接続試行回数' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ReconnectCount {
            get {
                return ResourceManager.GetString("ReconnectCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '再接続試行間隔' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ReconnectInterval {
            get {
                return ResourceManager.GetString("ReconnectInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'リポジトリ再接続設定' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ReconnectSettings {
            get {
                return ResourceManager.GetString("ReconnectSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'リポジトリが使用可能です。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RepositoryAvailableMessagae {
            get {
                return ResourceManager.GetString("RepositoryAvailableMessagae", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'リポジトリ DB 接続ウィザード' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RepositoryDBConnectionConfigWizardHeader {
            get {
                return ResourceManager.GetString("RepositoryDBConnectionConfigWizardHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'リポジトリが使用できません。DBMSの起動及び、DB接続情報を確認してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RepositoryNotAvailableMessage {
            get {
                return ResourceManager.GetString("RepositoryNotAvailableMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '[再接続試行回数] を入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RetryCountRequiredErrorMessage {
            get {
                return ResourceManager.GetString("RetryCountRequiredErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '[再接続試行間隔] を入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RetryIntervalRequiredErrorMessage {
            get {
                return ResourceManager.GetString("RetryIntervalRequiredErrorMessage", resourceCulture);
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
        ///   '{0} に接続しました。DBMSへの接続に成功しました。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TestConnectCompletedDialogMessage {
            get {
                return ResourceManager.GetString("TestConnectCompletedDialogMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'DataSpiderサーバの起動中に、DBMSに接続ができない場合の再接続値及び、起動後、DBMS接続が切断した場合の再接続情報を設定して下さい。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TestConnectConfigDescription {
            get {
                return ResourceManager.GetString("TestConnectConfigDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続テスト設定' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TestConnectConfigHeader {
            get {
                return ResourceManager.GetString("TestConnectConfigHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '接続テスト設定を更新しました。DataSpider サーバ再起動後に反映されます。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TestConnectConfigUpdatedMessage {
            get {
                return ResourceManager.GetString("TestConnectConfigUpdatedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '再接続試行回数' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TestConnectCount {
            get {
                return ResourceManager.GetString("TestConnectCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '再接続試行間隔' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TestConnectInterval {
            get {
                return ResourceManager.GetString("TestConnectInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'URL' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Url {
            get {
                return ResourceManager.GetString("Url", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'ユーザ' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
    }
}
