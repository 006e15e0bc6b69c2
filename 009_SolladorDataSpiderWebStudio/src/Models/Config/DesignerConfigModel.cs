using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Sollador.DataSpider.WebStudio.Models.Config {
    /// <summary>
    /// Designer 설정에 관한 데이터를 가지는 모델.
    /// </summary>
    public class DesignerConfigModel {
        public const string ExecutionTypeDefault = "default";
        public const string ExecutionTypeTest = "test";
        public const string ExecutionTypeProduction = "production";

        /// <summary>
        /// Maps each LogLevel to the string sent to the server. A new enum member needs an entry
        /// here, or GetLogLevelString throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<LogLevel, string> LogLevelMap;

        /// <summary>
        /// The constructor does not apply this value, so LogLevel starts at NOTICE, the enum's zero
        /// value, until SetLogLevelString or the setter changes it.
        /// </summary>
        public readonly LogLevel DefaultLogLevel = LogLevel.INFO;
        public readonly int DefaultBackupInterval = 15;

        private string executionType;

        static DesignerConfigModel() {
            LogLevelMap = new Dictionary<LogLevel, string>();
            LogLevelMap.Add(LogLevel.NOTICE, "NOTICE");
            LogLevelMap.Add(LogLevel.INFO, "INFO");
            LogLevelMap.Add(LogLevel.FINFO, "FINFO");
            LogLevelMap.Add(LogLevel.FINEST, "FINEST");
            LogLevelMap.Add(LogLevel.DEBUG, "DEBUG");
        }
        
        /// <summary>
        /// These defaults cover settings the server document may omit, since Load sets them only
        /// when their elements are present.
        /// </summary>
        public DesignerConfigModel() {
            IsBackupEnabled = true;
            BackupInterval = DefaultBackupInterval;
            
            IsSmartCompilerEnabled = true;
        }
        
        /// <summary>
        /// Execution Type 체크 여부.
        /// </summary>
        public bool IsExecutionTypeChecked { get; set; }

        /// <summary>
        /// Type Switch 체크 여부.
        /// </summary>
        public bool IsTypeSwitchChecked { get; set; }
        
        /// <summary>
        /// Non Default Type 체크 여부.
        /// </summary>
        public bool IsNonDefaultTypeChecked { get; set; }
        
        /// <summary>
        /// XmlLog 체크 여부.
        /// </summary>
        public bool IsXmlLogChecked { get; set; }
        
        /// <summary>
        /// Log Level.
        /// </summary>
        public LogLevel LogLevel { get; set; }
        
        /// <summary>
        /// Project History Size.
        /// </summary>
        public int ProjectHistorySize { get; set; }
        
        /// <summary>
        /// AutoSave 체크 여부.
        /// </summary>
        public bool IsBackupEnabled { get; set; }
        
        /// <summary>
        /// AutoSave 간격.
        /// </summary>
        public int BackupInterval { get; set; }
        
        /// <summary>
        /// Commit 일 때 확인된 메시지를 보일지에 대한 정보.
        /// </summary>
        public bool IsCommitConfirmDialogChecked { get; set; }
        
        /// <summary>
        /// Smart Compiler 사용 여부.
        /// </summary>
        public bool IsSmartCompilerEnabled { get; set; }

        /// <summary>
        /// PSP 흐름도 활성화 여부.
        /// </summary>
        public bool IsPspDataFlowVisible { get; set; }

        /// <summary>
        /// Copies every field, including the private executionType. A new property must be added
        /// here, or Save will not carry it into the shared model. other must not be null.
        /// </summary>
        public void CopyFrom(DesignerConfigModel other) {
            IsExecutionTypeChecked = other.IsExecutionTypeChecked;
            executionType = other.executionType;
            IsTypeSwitchChecked = other.IsTypeSwitchChecked;
            IsNonDefaultTypeChecked = other.IsNonDefaultTypeChecked;
            IsXmlLogChecked = other.IsXmlLogChecked;
            LogLevel = other.LogLevel;
            ProjectHistorySize = other.ProjectHistorySize;
            IsBackupEnabled = other.IsBackupEnabled;
            BackupInterval = other.BackupInterval;
            IsCommitConfirmDialogChecked = other.IsCommitConfirmDialogChecked;
            IsSmartCompilerEnabled = other.IsSmartCompilerEnabled;
            IsPspDataFlowVisible = other.IsPspDataFlowVisible;
        }

        /// <summary>
        /// Execution Type.
        /// </summary>
        /// <returns>Execution Type. 이 값은 서버에 저장된 Execution Type 과 다를 수 있다.</returns>
        public string GetExecutionType() {
            // An unchecked box reports "default" whatever was stored. For example, a stored "test"
            // with the box unchecked is saved as "default".
            if (!IsExecutionTypeChecked) {
                return ExecutionTypeDefault;
            }
            return executionType;
        }
        
        /// <summary>
        /// Execution Type 을 설정한다.
        /// </summary>
        /// <param name="executionType">Execution Type.</param>
        public void SetExecutionType(string executionType) {
            // Any value other than "default", null included, checks the box; the raw value is kept
            // either way.
            if (executionType == ExecutionTypeDefault) {
                // default 일 경우 체크박스는 언체크.
                IsExecutionTypeChecked = false;
            }
            if (executionType != ExecutionTypeDefault) {
                // default 가 아닐 경우 체크박스를 체크.
                IsExecutionTypeChecked = true;
            }
            this.executionType = executionType;
        }

        /// <summary>
        /// Log Level 값을 문자열로 반환한다.
        /// </summary>
        /// <returns>Log Level을 문자열로 반환한 값.</returns>
        public string GetLogLevelString() {
            return LogLevelMap[LogLevel];
        }
        
        /// <summary>
        /// Log Level 값을 문자열로 입력한다.
        /// </summary>
        /// <param name="logLevelString">문자열 형태의 Log Level.</param>
        public void SetLogLevelString(string logLevelString) {
            // Matching is exact and case-sensitive. An unknown string leaves LogLevel unchanged.
            foreach (KeyValuePair<LogLevel, string> kvp in LogLevelMap) {
                if (kvp.Value == logLevelString) {
                    LogLevel = kvp.Key;
                }
            }
        }
    }
}
