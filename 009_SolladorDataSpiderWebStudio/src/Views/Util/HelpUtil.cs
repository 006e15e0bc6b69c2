/*
 * Builds absolute help page URLs from the address the Silverlight application was loaded from, and
 * opens them in a new browser window. The static constructor derives the help root once. That root
 * is the directory of the application's source path plus "/doc/help", prefixed with scheme, host
 * and port. ShowHelp resolves paths against that root and uses a language-specific index page when
 * no path is given. ShowWebStudioHelp resolves paths under the WebStudio section of the root.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Browser;
using Sollador.DataSpider.WebStudio.Resources.Util;

namespace Sollador.DataSpider.WebStudio.Views.Util
{
    public static class HelpUtil
    {
        /// <summary>
        /// {0} is filled in ShowHelp with "en" or the current UI culture's two-letter language
        /// code.
        /// </summary>
        public static readonly string HelpIndexPath = @"/index_{0}.html";
        /// <summary>
        /// These fields read HelpUtilStrings.LanguagePath once, when the class is first
        /// initialized, so a later change of UI culture does not change them.
        /// </summary>
        public static readonly string WebStudioPath = HelpUtilStrings.LanguagePath + @"/webstudio";
        public static readonly string WebStudioIndexPath = @"/webstudio.html";
        public static readonly string MessageAllPath = HelpUtilStrings.LanguagePath + @"/message/message_all.html";
        public static readonly string DesignerPath = HelpUtilStrings.LanguagePath + @"/designer/designer.html";
        public static readonly string MapperPath = HelpUtilStrings.LanguagePath + @"/mapper/mapper.html";
        public static readonly string MergePath = HelpUtilStrings.LanguagePath + @"/mapper/merge/merge.html";
        public static readonly string CustomLogicPath = HelpUtilStrings.LanguagePath + @"/mapper/custom_logic.html";
        public static readonly string ParallelStreamingProcessingPath = HelpUtilStrings.LanguagePath + @"/designer/parallel_streaming_processing.html";
        public static readonly string TeamDevelopmentPath = HelpUtilStrings.LanguagePath + @"/servista/service_practice.html#team_development";
        public static readonly string ServerConfigurationPath = HelpUtilStrings.LanguagePath + @"/studio/server_configuration.html";
        public static readonly string MountPath = HelpUtilStrings.LanguagePath + @"/studio/mount.html";
        public static readonly string UserAccountPath = HelpUtilStrings.LanguagePath + @"/studio/user_account.html";
        public static readonly string GlobalResourcePath = HelpUtilStrings.LanguagePath + @"/studio/global_resource.html";
        public static readonly string RepositoryDatabasePath = HelpUtilStrings.LanguagePath + @"/studio/repository_database.html";
        public static readonly string EnvironmentVariablesPath = HelpUtilStrings.LanguagePath + @"/studio/environment_variables.html";
        public static readonly string ApplicationLoggerPath = HelpUtilStrings.LanguagePath + @"/studio/application_logger.html";
        public static readonly string HolidaySettingPath = HelpUtilStrings.LanguagePath + @"/studio/holiday_setting.html";
        public static readonly string TaskManagerPath = HelpUtilStrings.LanguagePath + @"/studio/task_manager.html";
        public static readonly string FtpServerConfigurationPath = HelpUtilStrings.LanguagePath + @"/studio/ftpserver_configuration.html";
        public static readonly string ScriptRunnerSQSConfigurationPath = HelpUtilStrings.LanguagePath + @"/studio/scriptrunnersqs_configuration.html";
        public static readonly string GlobalSchemaPath = HelpUtilStrings.LanguagePath + @"/studio/global_schema.html";
        public static readonly string ExplorerPath = HelpUtilStrings.LanguagePath + @"/studio/explorer.html";
        public static readonly string MyLogsPath = HelpUtilStrings.LanguagePath + @"/studio/mylogs.html";
        public static readonly string MyProjectsPath = HelpUtilStrings.LanguagePath + @"/studio/myprojects.html";
        public static readonly string MyServicesPath = HelpUtilStrings.LanguagePath + @"/studio/myservices.html";
        public static readonly string MyTriggersPath = HelpUtilStrings.LanguagePath + @"/studio/mytriggers.html";

        private static readonly string helpPath;
        public static string HelpPath { get { return helpPath; } }

        private static readonly string baseUri;

        static HelpUtil() {
            var uri = ApplicationContext.Application.Host.Source;
            // Example: an AbsolutePath of "/app/ClientBin/Studio.xap" is cut at its last '/' to
            // "/app/ClientBin", so servicePath is "/app/ClientBin/doc" and helpPath is
            // "/app/ClientBin/doc/help".
            var servicePath = string.Format("{0}/doc", uri.AbsolutePath.Substring(0, uri.AbsolutePath.LastIndexOf('/')));
            helpPath = string.Format("{0}/help", servicePath);
            // The port is always written out, because Uri.Port returns the scheme's default port
            // when none was given.
            baseUri = string.Format("{0}://{1}:{2}", uri.Scheme, uri.Host, uri.Port) + HelpPath;
        }

        public static string WebStudioHelpPath
        {
            // Concatenates baseUri with WebStudioPath, so it already includes the language section
            // from HelpUtilStrings.LanguagePath.
            get { return baseUri + WebStudioPath; }
        }

        public static void ShowHelp(string path)
        {
            if (string.IsNullOrEmpty(path)) {
                // == compares CultureInfo references, so it matches only the InvariantCulture
                // instance itself, the one UserLanguageManager.Restore assigns. Example: ja-JP
                // gives "ja" and the path "/index_ja.html".
                var lang = Thread.CurrentThread.CurrentUICulture == CultureInfo.InvariantCulture ? "en" : Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                path = string.Format(HelpIndexPath, lang);
            }

            // Ensures exactly one '/' between baseUri, which has no trailing slash, and the path.
            path = path.StartsWith("/") ? path : "/" + path;

            // "_blank" opens the page in a new browser window instead of replacing the application
            // page.
            HtmlPage.Window.Navigate(new Uri(baseUri + path, UriKind.Absolute), "_blank");
        }

        public static void ShowWebStudioHelp(string path)
        {
            // An empty or null path opens the WebStudio index page.
            path = string.IsNullOrEmpty(path) ? WebStudioIndexPath : path;
            path = path.StartsWith("/") ? path : "/" + path;

            HtmlPage.Window.Navigate(new Uri(WebStudioHelpPath + path, UriKind.Absolute), "_blank");
        }
    }
}
