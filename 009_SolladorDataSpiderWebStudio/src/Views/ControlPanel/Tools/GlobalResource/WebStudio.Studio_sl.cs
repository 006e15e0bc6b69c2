/*
 * Declares the shared vocabulary of the studio's view layer: enums, event-handler delegates and
 * interfaces, grouped into one namespace per view area such as global resources, mounts, the
 * explorer, projects, services, triggers, logs, property editing and the structured-text wizard.
 * The interfaces list the commands that each pane or dialog exposes to its callers. The CommandKey
 * enums name the menu commands of each area, and small result enums carry dialog outcomes. The
 * closed-event delegates follow the (sender, e) pattern for reporting those outcomes. There are no
 * method bodies, so behaviour lives entirely in the implementers, and these shapes are the
 * contract between them and their callers.
 */
namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource {
    /// <summary>
    /// Several namespaces here declare their own CommandKey, so a file that imports two of them
    /// makes the bare name ambiguous and must qualify it. Members take implicit values from 0 in
    /// declaration order, so here Create = 0 and Refresh = 7.
    /// </summary>
    public enum CommandKey {
        Create, 
        AddType, 
        Restart, 
        Delete, 
        ShowProperty, 
        Copy, 
        Paste, 
        Refresh, 
    }
    
    /// <summary>
    /// Create is the zero member, so default(ConfigMode) and any field that is never assigned read
    /// as Create rather than Edit.
    /// </summary>
    public enum ConfigMode {
        Create, 
        Edit, 
        AddType, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Logger {
    public enum CommandKey {
        Create, 
        Delete, 
        ShowProperty, 
        Refresh, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Mount {
    public enum CommandKey {
        Mount, 
        ChangeMountPoint, 
        Unmount, 
        ShowProperty, 
        Refresh, 
    }
    
    /// <summary>
    /// Both mount delegates follow the (sender, e) event shape, and each passes its own closed-args
    /// type, so handlers for the two dialogs are not interchangeable.
    /// </summary>
    public delegate void MountPointChangeClosedEventHandler(object sender, MountPointChangeClosedEventArgs e);
    
    public delegate void MountPointConfigClosedEventHandler(object sender, MountPointConfigClosedEventArgs e);
    
    /// <summary>
    /// The values are SimpleLFS = 0, ExtendedLFS = 1 and DBFS = 2. Inserting or reordering members
    /// shifts these numbers for any code that casts or stores them.
    /// </summary>
    public enum MountType {
        SimpleLFS, 
        ExtendedLFS, 
        DBFS, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount {
    /// <summary>
    /// Add is 0, so an unset EditMode means Add.
    /// </summary>
    public enum EditMode {
        Add, 
        Edit, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.Controls {
    /// <summary>
    /// The second argument is a ConfirmDialogResult rather than a type named as event args, so
    /// handlers read the dialog outcome straight from e.
    /// </summary>
    public delegate void ConfirmDialogClosedEventHandler(object sender, ConfirmDialogResult e);
    
    public enum DateUpDownFormat {
        MonthAndDay, 
        DayOnly, 
    }
    
    /// <summary>
    /// Standard is the zero member and therefore the default when no dialog type is given.
    /// </summary>
    public enum DialogType {
        Standard, 
        Warning, 
        Error, 
        Question, 
    }
    
    /// <summary>
    /// None is 0, so default(DropPosition) means no drop position. Before, Into and After are 1, 2
    /// and 3, and IWizardViewModel.Drop takes this type.
    /// </summary>
    public enum DropPosition {
        None, 
        Before, 
        Into, 
        After, 
    }
    
    /// <summary>
    /// InProgress is 0 and is the default. Cancelled, Completed and Closed are separate members, so
    /// a check for one end state does not match the others.
    /// </summary>
    public enum ProgressDialogStatus {
        InProgress, 
        Cancelled, 
        Completed, 
        Closed, 
    }
    
    public delegate void TextInputDialogClosedEventHandler(object sender, TextInputDialogClosedEventArgs e);
    
    /// <summary>
    /// OK is 0, so a result field that was never assigned compares equal to OK and not to Cancel.
    /// WarningDialogResult, DirectoryChooserDialogResult and FileChooserDialogResult have the same
    /// two-member layout.
    /// </summary>
    public enum TextInputDialogResult {
        OK, 
        Cancel, 
    }
    
    /// <summary>
    /// OK offers a single button, while OKCancel also allows WarningDialogResult.Cancel.
    /// </summary>
    public enum WarningDialogButtonOption {
        OK, 
        OKCancel, 
    }
    
    public delegate void WarningDialogClosedEventHandler(object sender, WarningDialogClosedEventArgs e);
    
    public enum WarningDialogResult {
        OK, 
        Cancel, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.Controls.DirectoryChooser {
    public delegate void DirectoryChooserDialogClosedEventHandler(object sender, DirectoryChooserDialogClosedEventArgs e);
    
    public enum DirectoryChooserDialogResult {
        OK, 
        Cancel, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.Controls.FileChooser {
    public enum FileChooserDialogResult {
        OK, 
        Cancel, 
    }
    
    /// <summary>
    /// Open is 0 and Save is 1. An unset mode therefore reads as Open.
    /// </summary>
    public enum FileChooserMode {
        Open, 
        Save, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.Controls.Files {
    public delegate void FileCreatedEventHandler(object sender, FileCreatedEventArgs e);
    
    public delegate void FileLoadedEventHandler(object sender, FileLoadedEventArgs e);
    
    /// <summary>
    /// All four members are read-only. IsDirectory is what separates directories from files, since
    /// Name and Path have the same shape for both.
    /// </summary>
    public interface IEntry {
        string Name { get; }
        string Path { get; }
        string ImageUri { get; }
        bool IsDirectory { get; }
    }
    
    /// <summary>
    /// Modified is a nullable DateTime, so code that displays or sorts it must handle the case
    /// where HasValue is false.
    /// </summary>
    public interface IFileListItem {
        string Name { get; }
        System.Nullable<System.DateTime> Modified { get; }
        string SystemDescription { get; }
    }
}
namespace Sollador.DataSpider.WebStudio.Views.Controls.Menu {
    public interface IMenuItemViewModel {
        string Label { get; }
        bool IsVisible { get; }
    }
}
namespace Sollador.DataSpider.WebStudio.Views.Controls.Variable {
    /// <summary>
    /// Designer is 0 and is the default for IVariableInputAssistant.Type.
    /// </summary>
    public enum AssistantType {
        Designer, 
        Trigger, 
    }
    
    /// <summary>
    /// The four Set methods correspond by name to the four VariableType members. The first three
    /// take flat string arrays, while trigger variables arrive as TriggerVariableGroup arrays.
    /// </summary>
    public interface IVariableInputAssistant {
        
        event System.EventHandler<VariableSelectedEventArgs> VariableSelected;
        
        /// <summary>
        /// Takes a System.Windows.Controls.Control, so an assistant is tied to a concrete UI
        /// control rather than to a view model.
        /// </summary>
        void AttachTo(System.Windows.Controls.Control control);
        
        void SetScriptVariables(string[] scriptVariables);
        
        void SetEnvironmentVariables(string[] environmentVariables);
        
        void SetComponentVariables(string[] componentVariables);
        
        void SetTriggerVariables(Sollador.DataSpider.WebStudio.Models.Trigger.TriggerVariableGroup[] triggerVariableGroups);
        
        /// <summary>
        /// Type has a setter, so one instance can be switched between designer and trigger use
        /// after it is created.
        /// </summary>
        AssistantType Type { get; set; }
    }
    
    public enum VariableType {
        Script, 
        Environment, 
        Component, 
        Trigger, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.Controls.Wizard {
    /// <summary>
    /// Builds one PropertyConfigWizardPage for each group key it is given.
    /// </summary>
    public delegate PropertyConfigWizardPage PageCreateHandler(string groupKey);
    
    /// <summary>
    /// The generic TArg lets each caller pass its own extra argument along with the
    /// WizardPropertyConfigurator when it creates a WizardDialog.
    /// </summary>
    public delegate WizardDialog WizardCreateHandler<TArg>(Sollador.DataSpider.WebStudio.Models.Wizard.WizardPropertyConfigurator configurator, TArg arg);
    
    public enum WizardDialogResult {
        Finish, 
        Cancel, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.Explorer {
    public delegate void ClipboardEventHandler(object sender, ClipboardEventArgs e);
    
    /// <summary>
    /// This enum has 19 members, from Open = 0 to Help = 18.
    /// </summary>
    public enum CommandKey {
        Open, 
        CreateDirectory, 
        CreateTextFile, 
        CreateXmlFile, 
        Delete, 
        Rename, 
        Lock, 
        Unlock, 
        Download, 
        Upload, 
        ShowProperty, 
        Close, 
        Cut, 
        Copy, 
        Paste, 
        SelectAll, 
        Refresh, 
        Mount, 
        Help, 
    }
    
    public delegate void FileSelectionChangedEventHandler(object sender, FileSelectionChangedEventArgs e);
    
    /// <summary>
    /// Commands is exposed as an array of MenuCommand.
    /// </summary>
    public interface ICommandDictionary {
        Sollador.DataSpider.WebStudio.Views.Controls.Menu.MenuCommand[] Commands { get; }
    }
    
    /// <summary>
    /// Every method takes no arguments, so an implementer has to act on the selection and state it
    /// holds itself.
    /// </summary>
    public interface IExplorer {
        
        void Open();
        
        void EnterEditMode();
        
        void CreateDirectory();
        
        void CreateTextFile();
        
        void CreateXmlFile();
        
        void Delete();
        
        void Lock();
        
        void Unlock();
        
        void Download();
        
        void Upload();
        
        void ShowProperty();
        
        void Close();
        
        void Cut();
        
        void Copy();
        
        void Paste();
        
        void SelectAll();
        
        void Refresh();
        
        void Mount();
        
        void ShowHelp();
    }
    
    /// <summary>
    /// Cut is 0 and Copy is 1. PasteAction in the structured-text namespace lists the same two
    /// operations in the reverse order, so the numeric values of the two enums do not match.
    /// </summary>
    public enum PasteOption {
        Cut, 
        Copy, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.Explorer.Editor {
    public enum CommandKey {
        New, 
        Open, 
        Save, 
        SaveAs, 
        Reload, 
        Close, 
        SelectAll, 
    }
    
    /// <summary>
    /// Initialized is 0, so content starts in the unmodified state by default.
    /// </summary>
    public enum ContentState {
        Initialized, 
        Modified, 
    }
    
    /// <summary>
    /// CharsetNames and ChangeCharset both work with plain string names. Nothing in the interface
    /// limits ChangeCharset to the listed names, so each implementer decides what happens with an
    /// unknown name.
    /// </summary>
    public interface ITextEditor {
        
        string[] CharsetNames { get; }
        
        void OpenNew();
        
        void Open();
        
        void Save();
        
        void SaveAs();
        
        void Reload();
        
        void CloseEditor();
        
        void SelectAll();
        
        void ChangeCharset(string charset);
    }
    
    /// <summary>
    /// Default is 0, so an editor whose type is never set uses the Default kind.
    /// </summary>
    public enum TextEditorType {
        Default, 
        TextPreviewer, 
        XmlSchemaPreviewer, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.Explorer.Property {
    public delegate void FilePropertyDialogClosedEventHandler(object sender, FilePropertyClosedEventArgs e);
}
namespace Sollador.DataSpider.WebStudio.Views.MyApps {
    /// <summary>
    /// Extends ICommand, so implementers must supply Execute, CanExecute and CanExecuteChanged in
    /// addition to Description.
    /// </summary>
    public interface ITask : System.Windows.Input.ICommand {
        string Description { get; }
    }
}
namespace Sollador.DataSpider.WebStudio.Views.MyApps.Logs {
    /// <summary>
    /// Refresh is the last member, with value 5.
    /// </summary>
    public enum CommandKey {
        CreateCondition, 
        EditCondition, 
        DeleteCondition, 
        DownloadTextLog, 
        Close, 
        Refresh, 
    }
    
    public delegate void ConditionItemEventHandler(object sender, ConditionItemEventArgs e);
    
    /// <summary>
    /// The interface also has ShowExecutionTrace, which has no matching member in the Logs
    /// CommandKey enum.
    /// </summary>
    public interface IMyLogs {
        
        void CreateCondition();
        
        void EditCondition();
        
        void DeleteCondition();
        
        void ShowExecutionTrace();
        
        void DownloadTextLog();
        
        void Close();
        
        void Refresh();
    }
}
namespace Sollador.DataSpider.WebStudio.Views.MyApps.Logs.Dialog {
    public enum SearchConditionConfigDialogResult {
        OK, 
        Cancel, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects {
    /// <summary>
    /// EnablePspDataFlow and DisablePspDataFlow are separate keys, while IMyProjects exposes one
    /// UpdatePspDataFlow(bool) method.
    /// </summary>
    public enum CommandKey {
        Open, 
        CreateProject, 
        Delete, 
        Rename, 
        ShareProject, 
        ConfigTag, 
        Download, 
        Upload, 
        ShowProperty, 
        Close, 
        Copy, 
        Paste, 
        SelectAll, 
        Refresh, 
        EnablePspDataFlow, 
        DisablePspDataFlow, 
    }
    
    public interface IMyProjects {
        
        void Open();
        
        void CreateProject();
        
        void Delete();
        
        void EnterEditMode();
        
        void ShareProject();
        
        void ConfigTag();
        
        void Download();
        
        void Upload();
        
        void ShowProperty();
        
        void Close();
        
        void Copy();
        
        void Paste();
        
        void SelectAll();
        
        void Refresh();
        
        void GenerateDocument();
        
        void UpdatePspDataFlow(bool enablePspDataFlow);

        /// <summary>
        /// AllowShareProject is read-only, so callers can test it but cannot set it through this
        /// interface.
        /// </summary>
        bool AllowShareProject { get; }
    }
}
namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Chooser {
    public enum ProjectChooserResult {
        OK, 
        Cancel, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Property {
    public delegate void ProjectPropertyDialogClosedEventHandler(object sender, ProjectPropertyDialogClosedEventArgs e);
    
    public enum ProjectPropertyDialogResult {
        OK, 
        Cancel, 
    }
    
    /// <summary>
    /// General is 0 and is the default tab selection.
    /// </summary>
    public enum PropertyTabSelection {
        General, 
        Sharing, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.MyApps.Services {
    public delegate void CloneNameInputDialogClosedEventHandler(object sender, CloneNameInputDialogClosedEventArgs e);

    public enum CommandKey {
        Delete, 
        Rename, 
        ShowProperty, 
        Close, 
        Clone, 
        SelectAll, 
        Refresh, 
    }
    
    /// <summary>
    /// Every method is parameterless and acts on the implementer's own current selection.
    /// </summary>
    public interface IMyServices {
        
        void Delete();
        
        void EnterEditMode();
        
        void ShowProperty();
        
        void Close();
        
        void Clone();
        
        void SelectAll();
        
        void Refresh();
    }
}
namespace Sollador.DataSpider.WebStudio.Views.MyApps.Services.Property {
    /// <summary>
    /// Normal is 0 and is the default. Added, Updated, Deleted and Warning are values 1 to 4.
    /// </summary>
    public enum Status {
        Normal, 
        Added, 
        Updated, 
        Deleted, 
        Warning, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.MyApps.Triggers {
    /// <summary>
    /// Twelve Create…Trigger keys sit alongside a single IMyTriggers.CreateTrigger(moduleName,
    /// label). The six XmlLog keys likewise sit alongside a single SetLogLevel(string).
    /// </summary>
    public enum CommandKey {
        Open, 
        CreateScheduleTrigger, 
        CreateFileTrigger, 
        CreateHttpTrigger, 
        CreateWebServicesTrigger, 
        CreateDatabaseTrigger, 
        CreateHulftTrigger, 
        CreateHulftScriptTrigger, 
        CreateSapTrigger, 
        CreateSapBcTrigger, 
        CreateAppFabricTrigger, 
        CreateFtpTrigger,
        CreateAmazonKinesisTrigger, 
        Delete, 
        EnterEditMode, 
        Close, 
        Copy, 
        Paste, 
        SelectAll, 
        Refresh, 
        Enable, 
        Disable, 
        Suspend, 
        XmlLogNotice, 
        XmlLogInfo, 
        XmlLogFinfo, 
        XmlLogFinest, 
        XmlLogDebug, 
        XmlLogDisabled, 
    }
    
    public interface IMyTriggers {
        
        void Open();
        
        void CreateTrigger(string moduleName, string label);
        
        void EnterEditMode();
        
        void Delete();
        
        void Close();
        
        void Copy();
        
        void Paste();
        
        void SelectAll();
        
        void Refresh();
        
        /// <summary>
        /// One bool covers both the Enable and Disable keys.
        /// </summary>
        void SetEnabled(bool enabled);
        
        /// <summary>
        /// Takes the log level as a free string, so this interface does not check the value against
        /// the XmlLog keys.
        /// </summary>
        void SetLogLevel(string logLevel);
        
        void Suspend();
    }
}
namespace Sollador.DataSpider.WebStudio.Views.PropertyConfig {
    /// <summary>
    /// Implementers must raise PropertyChanged, report validation through INotifyDataErrorInfo and
    /// release resources in Dispose. Groups is an ObservableCollection, so bound views see
    /// additions and removals.
    /// </summary>
    public interface IPropertyConfigViewModel : System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.INotifyDataErrorInfo, System.IDisposable {
        
        string Name { get; set; }
        
        string Header { get; }
        
        string DisplayName { get; }
        
        string Description { get; }
        
        bool IsLocked { get; }
        
        Sollador.DataSpider.WebStudio.Views.PropertyConstraints.EditorContext EditorContext { get; set; }
        
        System.Collections.ObjectModel.ObservableCollection<Sollador.DataSpider.WebStudio.Models.PropertyConstraints.ConfigElementGroup> Groups { get; }
        
        Sollador.DataSpider.WebStudio.Models.Properties.Property[] GetProperties();
        
        /// <summary>
        /// The default null is written in at each call site that omits the argument, so
        /// implementers must accept a null callback.
        /// </summary>
        void Apply(System.Action callback = null);
    }
}
namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints {
    /// <summary>
    /// Has the same shape as TableColumnProvider&lt;TColumn&gt;.CreateColumn, one as a delegate and
    /// one as an interface.
    /// </summary>
    public delegate TColumn ColumnProvider<TColumn>();

    /// <summary>
    /// The Has and Create methods come in pairs, one pair for ordinary input and one pair for table
    /// input.
    /// </summary>
    public interface EditorContext {
        
        bool HasVariableInputAssistant();

        bool HasTableVariableInputAssistant();
        
        Sollador.DataSpider.WebStudio.Views.Controls.Variable.IVariableInputAssistant CreateVariableInputAssistant();
        
        Sollador.DataSpider.WebStudio.Views.Controls.Variable.IVariableInputAssistant CreateTableVariableInputAssistant();
    }
    
    public enum LabelPosition {
        Left, 
        Top, 
        None, 
    }
    
    /// <summary>
    /// The four members name the hour, minute, second and millisecond parts, with HoursValue = 0
    /// through MillisValue = 3.
    /// </summary>
    public enum PropertyName {
        HoursValue, 
        MinutesValue, 
        SecondsValue, 
        MillisValue, 
    }
    
    public interface TableColumnProvider<TColumn> {
        
        TColumn CreateColumn();
    }
    
    /// <summary>
    /// XamGrid is 0 and is the default.
    /// </summary>
    public enum UsingGridType {
        XamGrid, 
        DataGrid, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor {
    public enum FileSelectionMode {
        DirectoriesOnly, 
        FilesAndDirectories, 
    }
    
    /// <summary>
    /// Every operation except the IsGlobalResourceShowing flag takes the target ResourceComboBox
    /// explicitly, so one handler can serve several combo boxes.
    /// </summary>
    public interface IResourceComboBoxHandler {
        
        bool CanAccept(ResourceComboBox comboBox);
        
        bool IsGlobalResourceShowing { get; set; }
        
        void AddResource(ResourceComboBox comboBox);
        
        void EditResource(ResourceComboBox comboBox);
        
        void Update(ResourceComboBox comboBox);
    }
}
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel {
    public enum MoveMode {
        Up, 
        Down, 
    }
    
    /// <summary>
    /// The stages are declared in ascending order from Start = 0 to ExecutionInfoDone = 4.
    /// Reordering them changes those values for any code that compares or casts them.
    /// </summary>
    public enum SQLWizardStatus {
        Start, 
        BaseInfoDone, 
        JoinTablesInfoDone, 
        DetailedInfoDone, 
        ExecutionInfoDone, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText {
    public enum ChildrenChangedAction {
        Add, 
        Remove, 
    }
    
    public enum ConfigType {
        Add, 
        Edit, 
    }
    
    /// <summary>
    /// Constant is 0 and is the default. Structured and Format have the same names as the members
    /// of TreeType.
    /// </summary>
    public enum CreatedAs {
        Constant, 
        Structured, 
        Format, 
    }
    
    /// <summary>
    /// Holds seven JA/EN constant pairs: three pairs for padding modes and four for padding
    /// characters. Because they are const, the values are compiled into every caller, so changing
    /// one means recompiling code that uses it.
    /// </summary>
    public static class FieldCompatStrings {
        public const string PADDING_MODE_LIST_COMPAT_JA = "一覧から選択";

        public const string PADDING_MODE_LIST_COMPAT_EN = "List";

        public const string PADDING_MODE_DIRECT_COMPAT_JA = "直接入力";

        public const string PADDING_MODE_DIRECT_COMPAT_EN = "Direct";

        public const string PADDING_MODE_CHARCODE_COMPAT_JA = "文字コード入力";

        public const string PADDING_MODE_CHARCODE_COMPAT_EN = "Code";

        public const string PADDING_SINGLE_BYTE_SPACE_COMPAT_JA = "半角スペース";

        public const string PADDING_SINGLE_BYTE_SPACE_COMPAT_EN = "Space";

        public const string PADDING_SINGLE_BYTE_ZERO_COMPAT_JA = "半角ゼロ";

        public const string PADDING_SINGLE_BYTE_ZERO_COMPAT_EN = "Zero";

        public const string PADDING_DOUBLE_BYTE_SPACE_COMPAT_JA = "全角スペース";

        public const string PADDING_DOUBLE_BYTE_SPACE_COMPAT_EN = "Double-byte Space";

        public const string PADDING_DOUBLE_BYTE_ZERO_COMPAT_JA = "全角ゼロ";

        public const string PADDING_DOUBLE_BYTE_ZERO_COMPAT_EN = "Double-byte Zero";
    }
    
    /// <summary>
    /// Pairs a display name with the ITreeNode it summarises.
    /// </summary>
    public interface INodeSummary {
        
        string Name { get; }
        
        ITreeNode Node { get; }
    }
    
    /// <summary>
    /// Adds repetition settings to a tree node: IsUnlimited, a numeric Occurrence and IsRequired.
    /// All three are settable.
    /// </summary>
    public interface IRepeatableNode : ITreeNode {
        
        bool IsUnlimited { get; set; }
        
        int Occurrence { get; set; }
        
        bool IsRequired { get; set; }
    }
    
    /// <summary>
    /// Parent and the child list are managed separately through Add, Insert and Remove, so an
    /// implementer has to keep the two in step. Remove returns a bool for whether the child was
    /// removed.
    /// </summary>
    public interface ITreeNode {

        event System.EventHandler<ChildrenChangedEventArgs> ChildrenChanged;

        event System.EventHandler IsExpandedChanged;
        
        Sollador.DataSpider.WebStudio.Models.StructuredText.StructuredTextType StructuredTextType { get; }

        TreeType TreeType { get; }

        string Path { get; set; }

        string Name { get; set; }

        string ImageUri { get; }

        ITreeNode Parent { get; set; }

        System.Collections.Generic.IEnumerable<ITreeNode> Children { get; }

        bool IsExpanded { get; set; }

        bool IsSelected { get; set; }

        bool IsInitialized { get; }

        void Add(ITreeNode child);

        void Insert(int index, ITreeNode child);

        bool Remove(ITreeNode child);

        int IndexOf(ITreeNode child);
        
        /// <summary>
        /// Returns an ITreeNode, so the copy is seen only through the interface.
        /// </summary>
        ITreeNode Clone();
        
        void OnInitializeFinished();
    }
    
    /// <summary>
    /// Each Show…Dialog method takes the same node type that its matching …Requested event carries:
    /// ITreeNode for edit and delete, IRootNode for a group, IRecordContainer for a record and
    /// IFieldContainer for a field. Import and export use plain EventHandler events plus ICommand
    /// properties.
    /// </summary>
    public interface IWizardViewModel {

        event System.EventHandler<Sollador.DataSpider.Framework.Util.EventArgs<ITreeNode>> EditDialogRequested;

        event System.EventHandler<Sollador.DataSpider.Framework.Util.EventArgs<IRootNode>> NewGroupDialogRequested;

        event System.EventHandler<Sollador.DataSpider.Framework.Util.EventArgs<IRecordContainer>> NewRecordDialogRequested;

        event System.EventHandler<Sollador.DataSpider.Framework.Util.EventArgs<IFieldContainer>> NewFieldDialogRequested;

        event System.EventHandler<Sollador.DataSpider.Framework.Util.EventArgs<ITreeNode>> DeleteConfDialogRequested;

        event System.EventHandler ImportDialogRequested;

        event System.EventHandler ExportDialogRequested;

        event System.EventHandler<Sollador.DataSpider.Framework.Util.EventArgs<ITreeNode>> ClipboardChanged;

        event System.EventHandler Updated;

        void Initialize(Sollador.DataSpider.WebStudio.Models.Properties.TreeProperty treeProperty);

        void ShowEditDialog(ITreeNode node);

        void ShowNewGroupDialog(IRootNode parent);

        void ShowNewRecordDialog(IRecordContainer parent);

        void ShowNewFieldDialog(IFieldContainer parent);

        void ShowDeleteConfDialog(ITreeNode node);

        void ResetSelectedNodeInfo(ITreeNode node);

        void UpdateLink(ITreeNode node);

        /// <summary>
        /// The DropPosition tells whether the source goes before, into or after the target.
        /// </summary>
        void Drop(ITreeNode source, ITreeNode target, Sollador.DataSpider.WebStudio.Views.Controls.DropPosition dropPosition);

        void Remove(ITreeNode node);

        /// <summary>
        /// Copy and Cut take the source node, and PasteTo takes the destination. ClipboardChanged
        /// reports an ITreeNode payload.
        /// </summary>
        void Copy(ITreeNode node);

        void Cut(ITreeNode node);

        void PasteTo(ITreeNode target);
        
        Sollador.DataSpider.WebStudio.Models.Properties.TreeProperty CreateTreeProperty();

        Sollador.DataSpider.WebStudio.Models.StructuredText.StructuredTextType StructuredTextType { get; }

        Sollador.DataSpider.WebStudio.Models.StructuredText.OperationMode OperationMode { get; }

        StructuredRoot StructuredRoot { get; }

        FormatRoot FormatRoot { get; }

        System.Windows.Input.ICommand ImportCommand { get; }

        System.Windows.Input.ICommand ExportCommand { get; }
    }
    
    /// <summary>
    /// NotAllowed is 0, so a move that was never classified defaults to being refused.
    /// </summary>
    public enum MoveAction {
        NotAllowed, 
        Link, 
        Reorder, 
    }
    
    public enum PasteAction {
        Copy, 
        Cut, 
    }
    
    /// <summary>
    /// Matches ITreeNode.TreeType and the StructuredRoot and FormatRoot properties of
    /// IWizardViewModel.
    /// </summary>
    public enum TreeType {
        Structured, 
        Format, 
    }
    
    public enum WizardResult {
        Finish, 
        Cancel, 
    }
}
namespace Sollador.DataSpider.WebStudio.Views.TriggerRetry {
    /// <summary>
    /// SetUnread and SetUnreadAll take the unread flag as a string rather than a bool.
    /// </summary>
    public interface ITriggerRetryPane {
        
        void Execute();
        
        void Delete();
        
        void Close();
        
        void SelectAll();
        
        void SetUnread(string unread);
        
        void SetUnreadAll(string unread);
        
        void CopyExecId();
        
        void ShowInputData();
        
        void Refresh();
        
        void FilterReadOnly();
        
        void FilterUnreadOnly();
    }
}
namespace Sollador.DataSpider.WebStudio.Views.Util {
    /// <summary>
    /// AllFiles is 0 and is the default filter.
    /// </summary>
    public enum Filter {
        AllFiles, 
        ZipFiles, 
        XmlFiles, 
    }
}
