/*
 * Builds the ControlPanelTool descriptor for a given ToolKey through one shared factory instance.
 * Create switches on the key and fills in a localized name and description from
 * ControlPanelStrings, an image resource URI, a help path from HelpUtil and a brush made from the
 * caller's header color. Some titles and descriptions are formatted with ProductInfo.Abbreviation.
 * Every key except DSServer also gets a freshly constructed view model that receives the studio
 * context. A key with no case is rejected with an ArgumentException rather than producing an empty
 * tool.
 */
using System;
using System.Windows.Media;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Logger;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Mount;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.TaskManager;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Environment;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.FTPServer;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.ScriptRunnerSQS;
using Sollador.DataSpider.WebStudio.Views.Controls.GlobalSchema;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel
{
    public class ControlPanelToolFactory
    {
        /// <summary>
        /// Created once during type initialization; together with the private constructor, every
        /// caller shares this single instance, and the factory holds no other state.
        /// </summary>
        private static readonly ControlPanelToolFactory instance = new ControlPanelToolFactory();

        /// <summary>
        /// Private so that Instance is the only way to obtain a factory.
        /// </summary>
        private ControlPanelToolFactory()
        {
        }

        public static ControlPanelToolFactory Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Returns a new descriptor on each call, so two calls with the same key yield separate
        /// brushes and separate view models. The headerColor argument is wrapped in a fresh
        /// SolidColorBrush, and studioContext is used only by the view model constructors. Every
        /// case copies the key argument into Key, so callers can match a descriptor back to its
        /// key.
        /// </summary>
        public ControlPanelTool Create(StudioContext studioContext, ToolKey key, Color headerColor)
        {
            // The keys handled here are the same twelve that ToolKeyExtensions.IsLicensed handles.
            // A key added to one switch but not the other makes the missing side throw
            // ArgumentException.
            switch (key)
            {
                // DSServer is the only case with no ViewModel, so that property stays null. Both
                // its title and its description take ProductInfo.Abbreviation as the format
                // argument.
                case ToolKey.DSServer:
                    // ImageUri uses the WPF "/assembly;component/path" form, so the image is
                    // resolved from the resources of the WebStudio.Studio assembly rather than
                    // from a file on disk.
                    return new ControlPanelTool
                    {
                        Name = string.Format(ControlPanelStrings.DSServerTitle, ProductInfo.Abbreviation),
                        ImageUri = "/WebStudio.Studio;component/Images/ControlPanel/DSServer/DataSpiderServer.png",
                        Key = key,
                        HeaderBackgroundBrush = new SolidColorBrush(headerColor),
                        Description = string.Format(ControlPanelStrings.DSServerDescription, ProductInfo.Abbreviation),
                        HelpPath = HelpUtil.ServerConfigurationPath,
                    };

                // Here only the description is formatted with ProductInfo.Abbreviation; the title
                // is used exactly as stored in ControlPanelStrings.
                case ToolKey.Mount:
                    return new ControlPanelTool
                    {
                        Name = ControlPanelStrings.MountManagerTitle,
                        ImageUri = "/WebStudio.Studio;component/Images/ControlPanel/Mount/MountManager.png",
                        Key = key,
                        HeaderBackgroundBrush = new SolidColorBrush(headerColor),
                        Description = string.Format(ControlPanelStrings.MountManagerDescription, ProductInfo.Abbreviation),
                        HelpPath = HelpUtil.MountPath,
                        ViewModel = new MountMainViewModel(studioContext)
                    };

                // Title and description are taken from the resources as they are, with no format
                // argument.
                case ToolKey.UserAccount:
                    return new ControlPanelTool
                    {
                        Name = ControlPanelStrings.UserAccountTitle,
                        ImageUri = "/WebStudio.Studio;component/Images/ControlPanel/UserAccount/UserAccount.png",
                        Key = key,
                        HeaderBackgroundBrush = new SolidColorBrush(headerColor),
                        Description = ControlPanelStrings.UserAccountDescription,
                        HelpPath = HelpUtil.UserAccountPath,
                        ViewModel = new UserAccountMainViewModel(studioContext)
                    };

                // The view model is constructed inside Create, so any work its constructor does
                // with studioContext happens when the descriptor is built, not when the tool is
                // first displayed.
                case ToolKey.GlobalResource:
                    return new ControlPanelTool
                    {
                        Name = ControlPanelStrings.GlobalResourceManagerTitle,
                        ImageUri = "/WebStudio.Studio;component/Images/ControlPanel/GlobalResource/GlobalDataResourceManager.png",
                        Key = key,
                        HeaderBackgroundBrush = new SolidColorBrush(headerColor),
                        Description = ControlPanelStrings.GlobalResourceManagerDescription,
                        HelpPath = HelpUtil.GlobalResourcePath,
                        ViewModel = new GlobalResourceMainViewModel(studioContext)
                    };

                // Image and help path are fixed for this key; only the header brush varies with
                // the color the caller passes in.
                case ToolKey.RepositoryDB:
                    return new ControlPanelTool
                    {
                        Name = ControlPanelStrings.RepositoryDatabaseTitle,
                        ImageUri = "/WebStudio.Studio;component/Images/ControlPanel/RepositoryDB/RepositoryDatabase.png",
                        Key = key,
                        HeaderBackgroundBrush = new SolidColorBrush(headerColor),
                        Description = ControlPanelStrings.RepositoryDatabaseDescription,
                        HelpPath = HelpUtil.RepositoryDatabasePath,
                        ViewModel = new RepositoryDBMainViewModel(studioContext)
                    };

                // The description is formatted with ProductInfo.Abbreviation, while the title is
                // not.
                case ToolKey.Environment:
                    return new ControlPanelTool
                    {
                        Name = ControlPanelStrings.EnvironmentTitle,
                        ImageUri = "/WebStudio.Studio;component/Images/ControlPanel/Environment/Variables.png",
                        Key = key,
                        HeaderBackgroundBrush = new SolidColorBrush(headerColor),
                        Description = string.Format(ControlPanelStrings.EnvironmentDescription, ProductInfo.Abbreviation),
                        HelpPath = HelpUtil.EnvironmentVariablesPath,
                        ViewModel = new EnvironmentVariableMainViewModel(studioContext)
                    };

                // The Logger key is presented with the application logger title, description and
                // help path.
                case ToolKey.Logger:
                    return new ControlPanelTool
                    {
                        Name = ControlPanelStrings.AppLoggerManagerTitle,
                        ImageUri = "/WebStudio.Studio;component/Images/ControlPanel/Logger/LoggerManager.png",
                        Key = key,
                        HeaderBackgroundBrush = new SolidColorBrush(headerColor),
                        Description = ControlPanelStrings.AppLoggerManagerDescription,
                        HelpPath = HelpUtil.ApplicationLoggerPath,
                        ViewModel = new LoggerMainViewModel(studioContext)
                    };

                // The Calendar key is shown under the holiday settings title and help path, with
                // CalendarMainViewModel as its view model.
                case ToolKey.Calendar:
                    return new ControlPanelTool
                    {
                        Name = ControlPanelStrings.HolidaySettingsTitle,
                        ImageUri = "/WebStudio.Studio;component/Images/ControlPanel/Calendar/CalendarManager.png",
                        Key = key,
                        HeaderBackgroundBrush = new SolidColorBrush(headerColor),
                        Description = ControlPanelStrings.HolidaySettingsDescription,
                        HelpPath = HelpUtil.HolidaySettingPath,
                        ViewModel = new CalendarMainViewModel(studioContext)
                    };

                // As with Environment, only the description receives ProductInfo.Abbreviation.
                case ToolKey.TaskManager:
                    return new ControlPanelTool
                    {
                        Name = ControlPanelStrings.TaskManagerTitle,
                        ImageUri = "/WebStudio.Studio;component/Images/ControlPanel/TaskManager/TaskManager.png",
                        Key = key,
                        HeaderBackgroundBrush = new SolidColorBrush(headerColor),
                        Description = string.Format(ControlPanelStrings.TaskManagerDescription, ProductInfo.Abbreviation),
                        HelpPath = HelpUtil.TaskManagerPath,
                        ViewModel = new TaskManagerMainViewModel(studioContext)
                    };

                // Built regardless of licensing. Whether this tool may be used is decided
                // separately by IsLicensed, which asks the trigger service for this key.
                case ToolKey.FTPServer:
                    return new ControlPanelTool
                    {
                        Name = ControlPanelStrings.FTPServerSettingsTitle,
                        ImageUri = "/WebStudio.Studio;component/Images/ControlPanel/FTPServer/FtpServer.png",
                        Key = key,
                        HeaderBackgroundBrush = new SolidColorBrush(headerColor),
                        Description = ControlPanelStrings.FTPServerSettingsDescription,
                        HelpPath = HelpUtil.FtpServerConfigurationPath,
                        ViewModel = new FTPServerMainViewModel(studioContext)
                    };

                // Also built regardless of licensing; IsLicensed checks IScriptRunnerSQSService
                // for this key.
                case ToolKey.ScriptRunnerSQS:
                    return new ControlPanelTool
                    {
                        Name = ControlPanelStrings.ScriptRunnerSQSTitle,
                        ImageUri = "/WebStudio.Studio;component/Images/ControlPanel/ScriptRunnerSQS/ScriptRunnerSQS.png",
                        Key = key,
                        HeaderBackgroundBrush = new SolidColorBrush(headerColor),
                        Description = ControlPanelStrings.ScriptRunnerSQSDescription,
                        HelpPath = HelpUtil.ScriptRunnerSQSConfigurationPath,
                        ViewModel = new ScriptRunnerSQSMainViewModel(studioContext)
                    };

                // Unlike the other tools, which use a *MainViewModel type, this view model is the
                // list panel view model from Views.Controls.GlobalSchema.
                case ToolKey.GlobalSchema:
                    return new ControlPanelTool
                    {
                        Name = ControlPanelStrings.GlobalSchemaTitle,
                        ImageUri = "/WebStudio.Studio;component/Images/ControlPanel/GlobalSchema/GlobalSchema.png",
                        Key = key,
                        HeaderBackgroundBrush = new SolidColorBrush(headerColor),
                        Description = ControlPanelStrings.GlobalSchemaDescription,
                        HelpPath = HelpUtil.GlobalSchemaPath,
                        ViewModel = new GlobalSchemaListPanelViewModel(studioContext)
                    };

                // Reached for any ToolKey value without a case above, such as an integer cast to
                // ToolKey. Formatting an undefined value gives its number, so 42 produces "Unknown
                // ToolKey: 42".
                default:
                    throw new ArgumentException(string.Format("Unknown ToolKey: {0}", key));
            }
        }
    }
}
