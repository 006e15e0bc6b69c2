/*
 * Holds the running WPF Application in a static property and fills its resource dictionary with
 * one new instance of each localized string class, keyed by that class's own name. The Application
 * property has to be assigned before AppendResources runs, because every registration goes through
 * Application.Resources and an unset property makes the first Add throw a NullReferenceException.
 * AppendResources adds 59 entries in a fixed order, and nothing else in this class reads them
 * back. Any lookup by key against Application.Resources must use exactly the key text written
 * here.
 */
using System;
using System.Windows;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Resources;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Calendar;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Environment;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.FTPServer;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalResource;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalSchema;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Logger;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Mount;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.RepositoryDB;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.ScriptRunnerSQS;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.TaskManager;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.UserAccount;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.WebStudio.Resources.Designer;
using Sollador.DataSpider.WebStudio.Resources.Designer.Converter;
using Sollador.DataSpider.WebStudio.Resources.Designer.Debug;
using Sollador.DataSpider.WebStudio.Resources.Designer.ErrorLog;
using Sollador.DataSpider.WebStudio.Resources.Designer.ExecLog;
using Sollador.DataSpider.WebStudio.Resources.Designer.History;
using Sollador.DataSpider.WebStudio.Resources.Designer.Memo;
using Sollador.DataSpider.WebStudio.Resources.Designer.Option;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Sollador.DataSpider.WebStudio.Resources.Designer.ProjectExplorer;
using Sollador.DataSpider.WebStudio.Resources.Designer.PropertyEditor;
using Sollador.DataSpider.WebStudio.Resources.Designer.PropertyInspector;
using Sollador.DataSpider.WebStudio.Resources.Designer.Schema;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Resources.Designer.Services;
using Sollador.DataSpider.WebStudio.Resources.Explorer;
using Sollador.DataSpider.WebStudio.Resources.Explorer.Editor;
using Sollador.DataSpider.WebStudio.Resources.Explorer.Property;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Resources.MyApps;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Logs;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Logs.Dialog;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Chooser;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Download;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Property;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Tag;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Upload;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Services;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Services.Property;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Triggers;
using Sollador.DataSpider.WebStudio.Resources.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.OAuth2;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.TableBrowser;
using Sollador.DataSpider.WebStudio.Resources.TriggerRetry;
using Sollador.DataSpider.WebStudio.Resources.Util;

namespace Sollador.DataSpider.WebStudio
{
	/// <summary>
	/// Static-only holder: it keeps no per-instance state, so creating an instance gives access to
	/// nothing beyond the two static members.
	/// </summary>
	public class ApplicationContext
	{
		/// <summary>
		/// Shared by every caller through static access and publicly settable. If it is replaced
		/// after AppendResources, the new application starts without these string entries until
		/// AppendResources is called again.
		/// </summary>
		public static Application Application { get; set; }

		/// <summary>
		/// Meant to run once per Application. ResourceDictionary.Add does not overwrite an existing
		/// key, so a second call on the same application fails on the first key already present,
		/// "ModelsStrings", and adds nothing after it.
		/// </summary>
		public static void AppendResources()
		{
			// Each key repeats the class name of the instance stored under it, so a key can be
			// found by searching for its type. Renaming a class here without renaming its key
			// leaves lookups on the old text.
			Application.Resources.Add("ModelsStrings", new ModelsStrings());
			Application.Resources.Add("StudioStrings", new StudioStrings());
			// Resources.Version is not among the imported namespaces, so this type is reached by
			// its partly qualified name.
			Application.Resources.Add("VersionStrings", new Resources.Version.VersionStrings());
			Application.Resources.Add("HelpUtilStrings", new HelpUtilStrings());
			Application.Resources.Add("TriggerRetryStrings", new TriggerRetryStrings());
			// String sets for the property editor and its sub-editors: table browser, structured
			// text, SQL wizard, OAuth2 and property constraints.
			Application.Resources.Add("PropertyEditorStrings", new PropertyEditorStrings());
			Application.Resources.Add("TableBrowserStrings", new TableBrowserStrings());
			Application.Resources.Add("StructuredTextStrings", new StructuredTextStrings());
			Application.Resources.Add("SQLWizardStrings", new SQLWizardStrings());
			Application.Resources.Add("OAuth2EditorStrings", new OAuth2EditorStrings());
			Application.Resources.Add("PropertyConstraintsStrings", new PropertyConstraintsStrings());
			// String sets for the MyApps area, covering triggers, services, projects and their
			// dialogs, logs and search conditions.
			Application.Resources.Add("MyAppsStrings", new MyAppsStrings());
			Application.Resources.Add("MyTriggersStrings", new MyTriggersStrings());
			Application.Resources.Add("MyServicesStrings", new MyServicesStrings());
			Application.Resources.Add("ServicePropertyStrings", new ServicePropertyStrings());
			Application.Resources.Add("MyProjectsStrings", new MyProjectsStrings());
			Application.Resources.Add("ProjectUploadStrings", new ProjectUploadStrings());
			Application.Resources.Add("TagConfigStrings", new TagConfigStrings());
			Application.Resources.Add("ProjectPropertyStrings", new ProjectPropertyStrings());
			Application.Resources.Add("ProjectDownloadStrings", new ProjectDownloadStrings());
			Application.Resources.Add("ProjectChooserStrings", new ProjectChooserStrings());
			Application.Resources.Add("MyLogsStrings", new MyLogsStrings());
			Application.Resources.Add("SearchConditionConfigStrings", new SearchConditionConfigStrings());
			Application.Resources.Add("CustomLogicStrings", new CustomLogicStrings());
			// Mapper and explorer string sets, followed by the file property and text editor sets.
			Application.Resources.Add("MapperStrings", new MapperStrings());
			Application.Resources.Add("ExplorerStrings", new ExplorerStrings());
			Application.Resources.Add("FilePropertyStrings", new FilePropertyStrings());
			Application.Resources.Add("TextEditorStrings", new TextEditorStrings());
			// Designer string sets: services, script, schema, property inspector and editor,
			// project views, options, memo, history, execution and error logs, debug, and
			// converters.
			Application.Resources.Add("DesignerStrings", new DesignerStrings());
			Application.Resources.Add("ServicesStrings", new ServicesStrings());
			Application.Resources.Add("ScriptStrings", new ScriptStrings());
			Application.Resources.Add("SchemaStrings", new SchemaStrings());
			Application.Resources.Add("PropertyInspectorStrings", new PropertyInspectorStrings());
			Application.Resources.Add("DesignerPropertyEditorStrings", new DesignerPropertyEditorStrings());
			Application.Resources.Add("ProjectExplorerStrings", new ProjectExplorerStrings());
			Application.Resources.Add("ProjectStrings", new ProjectStrings());
			Application.Resources.Add("DesignerOptionStrings", new DesignerOptionStrings());
			Application.Resources.Add("MemoStrings", new MemoStrings());
			Application.Resources.Add("HistoryStrings", new HistoryStrings());
			Application.Resources.Add("ExecLogStrings", new ExecLogStrings());
			Application.Resources.Add("ErrorLogStrings", new ErrorLogStrings());
			Application.Resources.Add("DebugStrings", new DebugStrings());
			Application.Resources.Add("ConverterConfigStrings", new ConverterConfigStrings());
			Application.Resources.Add("ConverterStrings", new ConverterStrings());
			// General control and menu strings. They are added before the control panel group,
			// although order only matters for where a duplicate-key failure would stop.
			Application.Resources.Add("ControlsStrings", new ControlsStrings());
			Application.Resources.Add("MenuStrings", new MenuStrings());
			// Control panel string sets, then one set for each control panel tool, from user
			// accounts through to the calendar.
			Application.Resources.Add("ControlPanelStrings", new ControlPanelStrings());
			Application.Resources.Add("UserAccountStrings", new UserAccountStrings());
			Application.Resources.Add("TaskManagerStrings", new TaskManagerStrings());
			Application.Resources.Add("ScriptRunnerSQSStrings", new ScriptRunnerSQSStrings());
			Application.Resources.Add("RepositoryDBStrings", new RepositoryDBStrings());
			Application.Resources.Add("MountStrings", new MountStrings());
			Application.Resources.Add("LoggerStrings", new LoggerStrings());
			Application.Resources.Add("GlobalSchemaStrings", new GlobalSchemaStrings());
			Application.Resources.Add("GlobalResourceStrings", new GlobalResourceStrings());
			Application.Resources.Add("FTPServerStrings", new FTPServerStrings());
			Application.Resources.Add("EnvironmentStrings", new EnvironmentStrings());
			Application.Resources.Add("DSServerStrings", new DSServerStrings());
			// This is the last registration. A new string class needs its own Add line here and a
			// key that no other line uses.
			Application.Resources.Add("CalendarStrings", new CalendarStrings());
		}
	}
}
