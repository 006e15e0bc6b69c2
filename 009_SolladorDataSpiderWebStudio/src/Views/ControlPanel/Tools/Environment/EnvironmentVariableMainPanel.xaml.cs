/*
 * Shows a grid of named variables that a root login can add to, edit and delete, and that other
 * logins can only view. The panel handles the view model's command events and the grid's row
 * events, and forwards changes to the view model. The view model sends each change to the
 * EnvironmentManager singleton and updates the observable Variables collection in that call's
 * callback. VariableModel wraps one row: its Value setter raises ValueChanged, which becomes an
 * update request, and its Name setter checks new names against the static VariableNames list. That
 * list is rebuilt each time variables load. Deletes are collected until every selected row is
 * listed, and then a confirmation dialog decides whether they are removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Controls;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Environment;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Infragistics.Controls.Menus;
using Infragistics;
using System.Windows;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using Sollador.DataSpider.WebStudio.Models.Environment;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.WebStudio.Resources.Controls;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Environment
{
    public partial class EnvironmentVariableMainPanel : UserControl
    {
        /// <summary>
        /// Variables gathered for one pending delete; emptied after the confirmation dialog closes,
        /// whatever the answer.
        /// </summary>
        private readonly List<VariableModel> deleteList;
        /// <summary>
        /// Guards the one-time grid and menu setup in OnLoaded, while the view-model subscriptions
        /// are redone on every Loaded because OnUnloaded removes them.
        /// </summary>
        private bool initialized;

        public EnvironmentVariableMainPanel()
        {
            InitializeComponent();
            deleteList = new List<VariableModel>();
        }

        public EnvironmentVariableMainViewModel ViewModel
        {
            // Every handler in the panel reads the view model through this cast of the
            // DataContext.
            get { return this.CastDataContext<EnvironmentVariableMainViewModel>(); }
        }

        /// <summary>
        /// CanExecuteReloadが変更された場合に通知します。
        /// </summary>
        public static readonly DependencyProperty CanExecuteReloadProperty =
            DependencyProperty.Register("CanExecuteReload", typeof(bool), typeof(EnvironmentVariableMainPanel),
                                                               new PropertyMetadata(
                                                               (d, e) => ((EnvironmentVariableMainPanel)d).OnCanExecuteReloadChanged((bool)e.NewValue)));

        /// <summary>
        /// Changing this dependency property runs OnCanExecuteReloadChanged, which copies the value
        /// to ReloadCommand.IsEnabled.
        /// </summary>
        public bool CanExecuteReload
        {
            get { return (bool)GetValue(CanExecuteReloadProperty); }
            set { SetValue(CanExecuteReloadProperty, value); }
        }

        /// <summary>
        /// For root, the grid gets an add row at the top, the Delete key deletes selected rows, and
        /// cell editing starts only from F2 or a double click. Enter and merely activating a cell
        /// do not start editing. Other users get no add row, no key delete and no editing.
        /// </summary>
        private void SetUpEnvGrid()
        {
            // ルート権限の場合のみ編集可能
            if (ViewModel.IsLoginUserRoot)
            {
                EnvGrid.AddNewRowSettings.AllowAddNewRow = AddNewRowLocation.Top;
                EnvGrid.DeleteKeyAction = DeleteKeyAction.DeleteSelectedRow;
                EnvGrid.EditingSettings.AllowEditing = EditingType.Cell;
                EnvGrid.EditingSettings.IsEnterKeyEditingEnabled = false;
                EnvGrid.EditingSettings.IsF2EditingEnabled = true;
                EnvGrid.EditingSettings.IsMouseActionEditingEnabled = MouseEditingAction.DoubleMouseClick;
                EnvGrid.EditingSettings.IsOnCellActiveEditingEnabled = false;
            }
            else
            {
                EnvGrid.AddNewRowSettings.AllowAddNewRow = AddNewRowLocation.None;
                EnvGrid.DeleteKeyAction = DeleteKeyAction.NoAction;
                EnvGrid.EditingSettings.AllowEditing = EditingType.None;
            }
        }

        private IEnumerable<object> CreateInRowMenuItems()
        {
            IList<object> items = new List<object>();
            items.Add(new CommandMenuItem(ViewModel.EditCommand));
            items.Add(new XamMenuSeparator());
            items.Add(new CommandMenuItem(ViewModel.DeleteCommand));
            return items;
        }

        private IEnumerable<object> CreateOutRowMenuItems()
        {
            IList<object> items = new List<object>();
            items.Add(new CommandMenuItem(ViewModel.AddCommand));
            return items;
        }

        private void StartAdding()
        {
            // Enters edit mode on the top add row first, then defers the focus step so the Name
            // cell's TextBox exists once edit mode has been applied; if no TextBox is found,
            // nothing is focused.
            AddNewRow addNewRow = EnvGrid.XamGridRowsManager.AddNewRowTop;
            EnvGrid.EnterEditMode(addNewRow);

            Dispatcher.BeginInvoke(() =>
            {
                var child = addNewRow.Cells["Name"].Control.FindChild<TextBox>();
                if (child != null)
                {
                    child.Focus();
                    child.SelectAll();
                }
            });
        }

        private void StartEditing()
        {
            if (EnvGrid.SelectionSettings.SelectedRows.Count > 0)
            {
                // Edits the Value cell of the last selected row; does nothing when no row is
                // selected.
                Row row = EnvGrid.SelectionSettings.SelectedRows[EnvGrid.SelectionSettings.SelectedRows.Count - 1];
                EnvGrid.EnterEditMode(row.Cells["Value"]);
            }
        }

        // 指定された行を削除する
        private void Delete()
        {
            // Each selected row goes through AddToDeleteList, and the dialog opens on the last
            // one, once the list count matches the selection count.
            if (EnvGrid.SelectionSettings.SelectedRows.Count > 0)
            {
                foreach (Row row in EnvGrid.SelectionSettings.SelectedRows)
                {
                    VariableModel variable = (VariableModel)row.Data;

                    // 削除リストに追加
                    AddToDeleteList(variable);
                }
            }
        }

        private void OnAddCommandExecuted(object sender, EventArgs e)
        {
            StartAdding();
        }

        private void OnEditCommandExecuted(object sender, EventArgs e)
        {
            StartEditing();
        }

        private void OnDeleteCommandExecuted(object sender, EventArgs e)
        {
            Delete();
        }

        private void OnReloadCompleted(object sender, EventArgs e)
        {
            // The message blinks, and reload is re-enabled only when the blink callback runs, so
            // the reload command stays disabled for the whole animation.
            ReloadComplatedMessage.Visibility = Visibility.Visible;
            AnimationUtil.Blink(ReloadComplatedMessage, () => { ViewModel.CanExecuteReload = true; });
        }

        private void OnEnvGridRowAdding(object sender, CancellableRowAddingEventArgs e)
        {
            // When IsAddingCancelled is set (see the selection handler), the grid's add is
            // cancelled; otherwise the typed model goes to AddVariable, whose callback later swaps
            // in a server-built model.
            VariableModel variable = (VariableModel)e.Row.Data;
            if (variable.IsAddingCancelled)
            {
                e.Cancel = true;
                // キャンセル表示にしたままだとセル編集可能にならないので必ず初期化
                variable.Reset();
            }
            else
            {
                ViewModel.AddVariable(variable);
            }
        }

        private void OnEnvGridRowDeleting(object sender, CancellableRowEventArgs e)
        {
            // The grid's own delete is cancelled so the row stays until the user confirms and
            // RemoveVariables takes it out of Variables; this makes the Delete key and the menu
            // command share one path.
            e.Cancel = true;

            // Model内で変数を削除
            VariableModel variable = (VariableModel)e.Row.Data;
            AddToDeleteList(variable);
        }

        private void OnEnvGridCellEnteringEditMode(object sender, Infragistics.Controls.Grids.BeginEditingCellEventArgs e)
        {
            // The add row's Name cell stays editable; only existing data rows redirect a Name edit
            // to Value.
            CellBase cell = e.Cell;

            // 行が普通の行のときかつ変数名の場合
            if (cell.Row.RowType == RowType.DataRow && cell.Column == EnvGrid.Columns["Name"])
            {
                // 変数名に関しては編集禁止
                e.Cancel = true;

                // 値の欄を編集状態にする（変数名のカレント状態はそのまま残しておく）
                EnvGrid.EnterEditMode(cell.Row.Cells["Value"]);
            }
        }

        private void OnEnvGridSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            // Setting IsAddingCancelled before leaving edit mode makes any RowAdding raised by
            // ExitEditMode cancel rather than add a half-typed row. While the flag is true, the
            // Name setter also skips its validation.
            if (ViewModel.IsLoginUserRoot)
            {
                VariableModel variable = (VariableModel)EnvGrid.XamGridRowsManager.AddNewRowTop.Data;
                variable.IsAddingCancelled = true;
                EnvGrid.ExitEditMode(true);

                // 確定された行をInvokeで再展開（IsAddingCancelled取得より先にEnvGrid.RowAddingイベントが発火するため）
                Dispatcher.BeginInvoke(() => variable.Reset());
            }
        }

        private void OnReloadButtonClick(object sender, RoutedEventArgs e)
        {
            // Hides any completion message still showing from an earlier reload.
            ReloadComplatedMessage.Visibility = Visibility.Collapsed;
        }

        // 変数の削除を確認
        private void OnDeleteConfDialogClosed(object sender, ConfirmDialogResult e)
        {
            // Only Yes removes the collected variables; clearing on every close means the next
            // delete starts from an empty list.
            if (e.Option == ConfirmDialogOption.Yes)
            {
                ViewModel.RemoveVariables(deleteList.ToArray());
            }
            deleteList.Clear();
        }

        private void AddToDeleteList(VariableModel variable)
        {
            // With three rows selected, the first two calls only collect, and the third brings the
            // count to 3 and shows the dialog.
            deleteList.Add(variable);

            // 選択した変数全てが削除リストにあれば削除ダイアログを表示
            if (deleteList.Count == EnvGrid.SelectionSettings.SelectedRows.Count)
            {
                ShowDeleteConfDialog();
            }
        }

        private void ShowDeleteConfDialog()
        {
            // 変数の削除を確認
            ConfirmDialog dlg = new ConfirmDialog(EnvironmentStrings.DeleteConfirmDialogHeader,
                GetDeleteConfMessage());
            dlg.Closed += OnDeleteConfDialogClosed;
            dlg.Show(MainContentPanel);
        }

        private string GetDeleteConfMessage()
        {
            int count = deleteList.Count;
            // One variable gives the singular message with its name; any other count gives the
            // plural message with the count, e.g. 4.
            if (count == 1)
            {
                VariableModel variable = deleteList[0];
                return string.Format(EnvironmentStrings.DeleteConfirmDialogMessage, variable.Name);
            }
            else
            {
                return string.Format(EnvironmentStrings.DeleteConfirmDialogMessagePlural, count);
            }
        }

        private void CreateViewMenu()
        {
            MenuCommand command = new MenuCommand() { Label = MenuStrings.Refresh };
            // Refresh clears and reloads the list from the manager.
            command.ExecuteInvoked += (s, e) => ViewModel.Refresh();
            ViewMenu.Items.Add(new CommandMenuItem(command));
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Subscriptions are made on every Loaded, before the initialized check, because
            // OnUnloaded removes them each time.
            ViewModel.AddCommandExecuted += OnAddCommandExecuted;
            ViewModel.EditCommandExecuted += OnEditCommandExecuted;
            ViewModel.DeleteCommandExecuted += OnDeleteCommandExecuted;
            ViewModel.ReloadCompleted += OnReloadCompleted;

            if (initialized)
            {
                return;
            }

            SetUpEnvGrid();
            CreateViewMenu();

            // Row selection by mouse and the context menus are added only for root, matching the
            // editing rules from SetUpEnvGrid. The in-row menu offers Edit and Delete, and the
            // empty-area menu offers Add.
            if (ViewModel.IsLoginUserRoot)
            {
                XamGridUtil.AddMouseButtonRowSelectionHandler(EnvGrid);
                XamGridUtil.SetContextMenu(EnvGrid, CreateInRowMenuItems(), CreateOutRowMenuItems());
            }

            initialized = true;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Detaching here lets the view model outlive the panel without calling into an
            // unloaded control.
            ViewModel.AddCommandExecuted -= OnAddCommandExecuted;
            ViewModel.EditCommandExecuted -= OnEditCommandExecuted;
            ViewModel.DeleteCommandExecuted -= OnDeleteCommandExecuted;
            ViewModel.ReloadCompleted -= OnReloadCompleted;
        }

        private void OnCanExecuteReloadChanged(bool canExecuteReload)
        {
            // The command's enabled state follows the dependency property, not the view model's
            // flag directly.
            ViewModel.ReloadCommand.IsEnabled = canExecuteReload;
        }
    }

    /// <summary>
    /// Owns the variable list and turns user actions into EnvironmentManager requests, updating
    /// Variables and VariableNames only inside their callbacks.
    /// </summary>
    public class EnvironmentVariableMainViewModel : StudioBaseViewModel
    {
        /// <summary>
        /// Command set keyed by CommandKey; the four command properties below index into it.
        /// </summary>
        private readonly EnvironmentCommands commands;

        private readonly ObservableCollection<VariableModel> variables
            = new ObservableCollection<VariableModel>();

        private bool canExecuteReload = true;

        public EnvironmentVariableMainViewModel(StudioContext studioContext)
            : base(studioContext)
        {
            commands = new EnvironmentCommands(this);
            // Loading starts in the constructor; Variables stays empty until the manager's
            // callback fills it.
            LoadVariables();
        }

        public ObservableCollection<VariableModel> Variables
        {
            get { return variables; }
        }

        /// <summary>
        /// ログインユーザーの権限がRootであるかを取得します。
        /// </summary>
        public bool IsLoginUserRoot
        {
            get { return Studio.StudioContext.LoginUser.IsRoot; }
        }

        /// <summary>
        /// 変数の再読込を実行可能かどうかを取得または設定します。
        /// </summary>
        public bool CanExecuteReload
        {
            get { return canExecuteReload; }
            set
            {
                // Notifies even when the value is unchanged.
                canExecuteReload = value;
                NotifyPropertyChanged("CanExecuteReload");
            }
        }

        #region Commands

        public MenuCommand AddCommand
        {
            get { return commands[CommandKey.Add]; }
        }

        public MenuCommand EditCommand
        {
            get { return commands[CommandKey.Edit]; }
        }

        public MenuCommand DeleteCommand
        {
            get { return commands[CommandKey.Delete]; }
        }

        public MenuCommand ReloadCommand
        {
            get { return commands[CommandKey.Reload]; }
        }

        #endregion

        ///////////////////////////////////////////////////////////////補助処理///////////////
        /// <summary>
        /// 変数を追加します。
        /// </summary>
        /// <param name="variable"></param>
        public void AddVariable(VariableModel variable)
        {
            // When the manager's callback runs, the adding-mode model is replaced at the same
            // index by one built from the returned variable. The replacement is a normal model
            // with the ValueChanged handler and the regular icon, and its name joins VariableNames
            // so later adds see it as a duplicate.
            EnvironmentManager.Instance.AddVariable(variable.Name, variable.Value,
                env =>
                {
                    // 追加した変数はデフォルトで昇順ソートされるように無理やり並び替え
                    var index = variables.IndexOf(variable);
                    variables.RemoveAt(index);
                    variables.Insert(index, CreateModel(env));

                    VariableNames.Add(env.Name);
                });
        }

        /// <summary>
        /// 変数を削除します。
        /// </summary>
        /// <param name="vars"></param>
        public void RemoveVariables(VariableModel[] vars)
        {
            // Each variable is a separate manager request, removed from the list only when its own
            // callback runs.
            foreach (VariableModel variable in vars)
            {
                Remove(variable);
            }
        }

        /// <summary>
        /// 変数を再読込します。
        /// </summary>
        public void ReloadVariables()
        {
            // Reload is disabled until ReloadCompleted fires; the panel re-enables it after its
            // blink animation.
            CanExecuteReload = false;
            EnvironmentManager.Instance.ReloadVariables(() => ReloadCompleted(this, EventArgs.Empty));
        }

        /// <summary>
        /// コントロール更新のため変数を再取得します。
        /// </summary>
        public void Refresh()
        {
            LoadVariables();
        }

        public void NotifyAddCommandExecuted()
        {
            // The events start with empty handlers, so raising them without subscribers does not
            // throw.
            AddCommandExecuted(this, EventArgs.Empty);
        }

        public void NotifyEditCommandExecuted()
        {
            EditCommandExecuted(this, EventArgs.Empty);
        }

        public void NotifyDeleteCommandExecuted()
        {
            DeleteCommandExecuted(this, EventArgs.Empty);
        }

        public event EventHandler AddCommandExecuted = (s, e) => { };
        public event EventHandler EditCommandExecuted = (s, e) => { };
        public event EventHandler DeleteCommandExecuted = (s, e) => { };
        public event EventHandler ReloadCompleted = (s, e) => { };

        private void Remove(VariableModel variable)
        {
            // The callback removes the model from Variables and removes from VariableNames the
            // name it receives.
            EnvironmentManager.Instance.RemoveVariable(variable.Name,
                name =>
                {
                    variables.Remove(variable);
                    VariableNames.Remove(name);
                });
        }

        private void LoadVariables()
        {
            // The list is cleared at once, so the grid shows nothing until the callback delivers
            // the sorted variables.
            variables.Clear();

            EnvironmentManager.Instance.GetVariables(envValiables =>
            {
                // Array.Sort uses the variables' own comparison, which fixes the ascending order
                // that AddVariable and the update callback keep by replacing models in place.
                Array.Sort(envValiables);
                List<string> nameList = new List<string>();
                foreach (var envVariable in envValiables)
                {
                    variables.Add(CreateModel(envVariable));
                    nameList.Add(envVariable.Name);
                }
                // Replaces the shared name list, so duplicate checks always reflect the most
                // recent load.
                VariableNames.Initialize(nameList.ToArray());
            });
        }

        private VariableModel CreateModel(EnvironmentVariable env)
        {
            // Every model in Variables is built here, in non-adding mode, with the update handler
            // attached after construction. Because of that order, the constructor's Value
            // assignment raises ValueChanged with no handler and sends no update.
            VariableModel model = new VariableModel(env);
            model.ValueChanged += OnVariableModelValueChanged;
            return model;
        }

        private void OnVariableModelValueChanged(object sender, ValueChangedEventArgs<string> e)
        {
            VariableModel variable = (VariableModel)sender;
            // Each real Value change sends an update; the callback puts a fresh model from the
            // result at the same index.
            EnvironmentManager.Instance.UpdateVariable(variable.Name, e.NewValue,
                env =>
                {
                    // 更新された変数はソート順が変化するので無理やり並び替え
                    var index = variables.IndexOf(variable);
                    variables.RemoveAt(index);
                    variables.Insert(index, CreateModel(env));
                });
        }
    }

    /// <summary>
    /// Represents one grid row in one of two modes. The parameterless constructor builds the
    /// add-row placeholder (adding mode); the other wraps an existing variable.
    /// </summary>
    public class VariableModel : INotifyPropertyChanged
    {
        private readonly bool isAddingMode;
        private string name;
        private string variableValue;

        public VariableModel()
        {
            this.IsAddingCancelled = false;
            this.isAddingMode = true;
        }

        /// <param name="variable"></param>
        public VariableModel(EnvironmentVariable variable)
        {
            // Setting Name here still rejects a null or empty name, but the duplicate check is
            // skipped because the model is not in adding mode.
            this.isAddingMode = false;
            this.Name = variable.Name;
            this.Value = variable.Value;
        }

        public void Reset()
        {
            // Reset applies only to the add-row placeholder.
            if (!isAddingMode)
            {
                throw new InvalidOperationException("Reset() is only supported in adding mode.");
            }

            if (this.IsAddingCancelled)
            {
                // Clearing Name to null passes only because IsAddingCancelled is still true here;
                // clearing the flag first would make the setter throw the name-required error.
                this.Name = null;
                this.Value = null;
                this.IsAddingCancelled = false;
            }
        }

        public bool IsAddingCancelled { get; set; }

        public string ImageUri
        {
            get
            {
                // Existing variables get the variable icon, and the add row gets the add icon.
                if (!isAddingMode)
                {
                    return "/WebStudio.Studio;component/Images/ControlPanel/Environment/Variable_small.png";
                }
                else
                {
                    return "/WebStudio.Studio;component/Images/ControlPanel/Environment/Add_small.png";
                }
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // 追加ボタンのダミー行による名前変更を防止
                if (!this.IsAddingCancelled)
                {
                    // A null or empty name is rejected, and in adding mode so is any name already
                    // in VariableNames; e.g. adding FOO when FOO is loaded throws the
                    // duplicate-name error.
                    if (string.IsNullOrEmpty(value))
                    {
                        throw new ValidationException(EnvironmentStrings.NameRequiredErrorMessage);
                    }

                    if (isAddingMode && VariableNames.Contains(value))
                    {
                        throw new ValidationException(EnvironmentStrings.DuplicateNameErrorMessage);
                    }
                }

                this.name = value;
                NotifyPropertyChanged("Name");
            }
        }

        public string Value
        {
            get
            {
                return this.variableValue;
            }
            set
            {
                // PropertyChanged fires on every set, but ValueChanged only when the string
                // content differs, so setting the same value sends no update.
                string oldValue = this.variableValue;
                this.variableValue = value;
                NotifyPropertyChanged("Value");
                if (oldValue != this.variableValue)
                {
                    NotifyValueChanged(oldValue, this.variableValue);
                }
            }
        }

        /// <summary>
        /// プロパティの変更を通知するイベントです。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (s, e) => { };

        /// <summary>
        /// Valueプロパティの変更を通知するイベントです。
        /// </summary>
        public event ValueChangedEventHandler<string> ValueChanged = (s, e) => { };

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void NotifyValueChanged(string oldValue, string newValue)
        {
            ValueChanged(this, new ValueChangedEventArgs<string>(oldValue, newValue));
        }
    }

    /// <summary>
    /// 変数名の重複防止用クラスです。
    /// </summary>
    public class VariableNames
    {
        /// <summary>
        /// One list shared by all models; Initialize replaces it rather than merging.
        /// </summary>
        private static VariableNames instance;

        private readonly List<string> nameList;

        private VariableNames(string[] names)
        {
            nameList = new List<string>(names);
        }

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        /// <param name="names"></param>
        public static void Initialize(string[] names)
        {
            instance = new VariableNames(names);
        }

        /// <summary>
        /// 指定した変数名が指定した配列に含まれているかどうかを返します。
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool Contains(string name)
        {
            // Contains reports a clear error before the first load; Add and Remove have no such
            // check.
            if (instance == null)
            {
                throw new InvalidOperationException("Initialize must be called first.");
            }

            // Uses List<string>.Contains, so matching is exact and case-sensitive.
            return instance.nameList.Contains(name);
        }

        /// <summary>
        /// 変数名の配列に追加します。
        /// </summary>
        /// <param name="name"></param>
        public static void Add(string name)
        {
            instance.nameList.Add(name);
        }

        /// <summary>
        /// 変数名の配列から削除します。
        /// </summary>
        /// <param name="name"></param>
        public static void Remove(string name)
        {
            // Removes only the first matching entry.
            instance.nameList.Remove(name);
        }
    }
}
