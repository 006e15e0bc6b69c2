/*
 * Keeps one shared DesignerConfigModel per process and keeps it in step with the per-user designer
 * configuration held on the server. Load fetches an XML document from
 * designerService/config/{user}, writes each element into that shared model and hands the same
 * model to the callback. Save builds the same set of elements from a new model and posts it to the
 * same path. Only after the response does Save copy the values into the shared model and raise
 * DesignerConfigSaved. Because both change the shared model in place, anything holding ConfigModel
 * sees new values without asking again, while ClearRecentProject is a separate command sent to
 * designerService.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Models.Config {
    /// <summary>
    /// Designer 설정을 관리하는 매니저.
    /// </summary>
    public class DesignerConfigManager {
        /// <summary>
        /// Created once, when the class is first used; the private constructor keeps it the only
        /// instance, reachable through Instance.
        /// </summary>
        private static readonly DesignerConfigManager instance = new DesignerConfigManager();
        
        /// <summary>
        /// Designer 설정을 저장했을 때 발생하는 이벤트.
        /// </summary>
        public event EventHandler<EventArgs<DesignerConfigModel>> DesignerConfigSaved = (sender, e) => { };

        /// <summary>
        /// Never replaced: Load and Save overwrite its properties in place. Until a load finishes
        /// it holds the model's constructor defaults: backup on, interval 15, smart compiler on.
        /// </summary>
        private readonly DesignerConfigModel configModel = new DesignerConfigModel();
        
        private DesignerConfigManager() {}

        /// <summary>
        /// Designer 설정에 관한 데이터.
        /// </summary>
        public DesignerConfigModel ConfigModel {
            get { return configModel; }
        }

        /// <summary>
        /// 유일한 인스턴스.
        /// </summary>
        public static DesignerConfigManager Instance {
            get { return instance; }
        }

        /// <summary>
        /// Designer 설정 데이터를 로드한다.
        /// </summary>
        /// <param name="userName">사용자 이름.</param>
        /// <param name="callback">Designer 설정 데이터 로딩이 끝났을 때 호출될 함수.</param>
        public void Load(string userName, Action<DesignerConfigModel> callback) {
            // Checked before any request goes out, since the name becomes the last path segment of
            // the resource URL.
            Assert.NotNullNorBlank(userName, "UserName");

            CommandUtil.GetXmlResourceAsync(string.Format("designerService/config/{0}", userName), doc => {
                Assert.NotNull(doc, "Document");
                
                // These elements are read without a null check, so the reply must contain them:
                // executionType, typeSwitchEnabled, xmlLogEnabled,
                // showExecutingNonDefaultTypeWarning, logLevel, projectHistorySize and
                // showCommitConfirmDialog. For a missing one, Element returns null and reading
                // Value throws.
                var executionType = doc.Root.Element("executionType");
                // A value of "default" unchecks IsExecutionTypeChecked, and any other value checks
                // it and is stored.
                configModel.SetExecutionType(executionType.Value);
                
                var typeSwitchEnabled = doc.Root.Element("typeSwitchEnabled");
                // Lowercasing lets the "True"/"False" text that Save writes through
                // bool.ToString() read back correctly; any other text, such as "1" or "yes", gives
                // false.
                configModel.IsTypeSwitchChecked = typeSwitchEnabled.Value.ToLower() == "true";
                
                var xmlLogEnabled = doc.Root.Element("xmlLogEnabled");
                configModel.IsXmlLogChecked = xmlLogEnabled.Value.ToLower() == "true";
                
                var showExecutingNonDefaultTypeWarning = doc.Root.Element("showExecutingNonDefaultTypeWarning");
                configModel.IsNonDefaultTypeChecked = showExecutingNonDefaultTypeWarning.Value.ToLower() == "true";
                
                var logLevel = doc.Root.Element("logLevel");
                // A name that matches no LogLevelMap entry leaves LogLevel at its previous value.
                configModel.SetLogLevelString(logLevel.Value);
                
                var projectHistorySize = doc.Root.Element("projectHistorySize");
                // int.Parse throws a FormatException for non-numeric text.
                configModel.ProjectHistorySize = int.Parse(projectHistorySize.Value);

                var backupEnabled = doc.Root.Element("backupEnabled");
                // Optional element: when it is absent, the shared model keeps the value it already
                // had rather than being reset.
                if (backupEnabled != null) {
                    configModel.IsBackupEnabled = backupEnabled.Value.ToLower() == "true";
                }
                
                // Save writes the same name, backupInteval, and both must match for the interval
                // to round-trip.
                var backupInterval = doc.Root.Element("backupInteval");
                if (backupInterval != null) {
                    configModel.BackupInterval = int.Parse(backupInterval.Value);
                }
                
                var showCommitConfirmDialog = doc.Root.Element("showCommitConfirmDialog");
                configModel.IsCommitConfirmDialogChecked = showCommitConfirmDialog.Value.ToLower() == "true";
                
                var smartCompilerEnabled = doc.Root.Element("smartCompilerEnabled");
                if (smartCompilerEnabled != null) {
                    configModel.IsSmartCompilerEnabled = smartCompilerEnabled.Value.ToLower() == "true";
                }

                var pspDataFlowVisible = doc.Root.Element("pspDataFlowVisible");
                if (pspDataFlowVisible != null) {
                    configModel.IsPspDataFlowVisible = pspDataFlowVisible.Value.ToLower() == "true";
                }

                // The callback receives the shared instance itself, not a copy.
                if (callback != null) {
                    callback(configModel);
                }
            });
        }

        /// <summary>
        /// 변경된 Designer 설정 데이터를 서버에 저장한다.
        /// </summary>
        /// <param name="userName">사용자 이름.</param>
        /// <param name="newConfigModel">새로 설정된 Designer 설정 데이터.</param>
        /// <param name="callback">Designer 설정 저장이 끝났을 때 호출될 함수.</param>
        public void Save(string userName, DesignerConfigModel newConfigModel, Action<Response> callback) {
            Assert.NotNullNorBlank(userName, "UserName");
            Assert.NotNull(newConfigModel, "ConfigModel");
            
            // Load looks each element up by name, so the order here need not match.
            // GetExecutionType writes "default" whenever the execution type checkbox is off,
            // whatever type was stored.
            XDocument doc = new XDocument(
                new XElement("config",
                    new XElement("executionType", newConfigModel.GetExecutionType()),
                    new XElement("typeSwitchEnabled", newConfigModel.IsTypeSwitchChecked.ToString()),
                    new XElement("xmlLogEnabled", newConfigModel.IsXmlLogChecked.ToString()),
                    new XElement("logLevel", newConfigModel.GetLogLevelString()),
                    new XElement("showExecutingNonDefaultTypeWarning", newConfigModel.IsNonDefaultTypeChecked.ToString()),
                    new XElement("projectHistorySize", newConfigModel.ProjectHistorySize.ToString()),
                    new XElement("backupEnabled", newConfigModel.IsBackupEnabled.ToString()),
                    new XElement("backupInteval", newConfigModel.BackupInterval.ToString()),
                    new XElement("showCommitConfirmDialog", newConfigModel.IsCommitConfirmDialogChecked.ToString()),
                    new XElement("smartCompilerEnabled", newConfigModel.IsSmartCompilerEnabled.ToString()),
                    new XElement("pspDataFlowVisible", newConfigModel.IsPspDataFlowVisible.ToString())
                )
            );

            // The shared model changes only inside this response handler, so until the post
            // completes ConfigModel still shows the old values.
            CommandUtil.PostXmlResourceAsync(string.Format("designerService/config/{0}", userName), doc, response => {
                // 서버에 저장했다...
                configModel.CopyFrom(newConfigModel);
                
                // 끝났다고 통보한다.
                DesignerConfigSaved(this, new EventArgs<DesignerConfigModel>(newConfigModel));
                
                // By this point DesignerConfigSaved has already fired with newConfigModel; the
                // caller's callback runs last, with the response as received.
                if (callback != null) {
                    callback(response);
                }
            });
        }

        /// <summary>
        /// 최근에 사용된 프로젝트 목록을 초기화한다.
        /// </summary>
        public void ClearRecentProject(Action<Response> callback) {
            // Unlike Load and Save, this goes through the command channel rather than the XML
            // resource path, and it sends no user name.
            var request = new Request();
            request.AddCommand(new Command("clearRecentProject"));
        
            StudioContext.PostCommandAsync("designerService", request, response => {
                if (callback != null) {
                    callback(response);
                }
            });
        }
    }
}
