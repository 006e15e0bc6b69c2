/*
 * Side panel for a my-apps view that shows the selected item's name, description and modified
 * date, plus a list of task links. Initialize creates the nested view model as DataContext, and
 * ShowDetail later casts and reuses it, so Initialize must come first. With no selection the view
 * model shows the app name, a default description and the general tasks. With a selection it shows
 * the item's data and the selection tasks. The help path and the extra controls come in through
 * dependency properties, whose change callbacks swap the hosted children.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Sollador.DataSpider.WebStudio.Resources.MyApps;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Files;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.Explorer;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.MyApps
{
    public partial class TaskPanel : UserControl
    {
        // ヘルプファイルのパスのDP
        public static readonly DependencyProperty HelpPathProperty =
            DependencyProperty.Register(
                "HelpPath", typeof(String), typeof(TaskPanel),
                new PropertyMetadata(null));

        // 追加の説明表示コントロールのDP
        public static readonly DependencyProperty AdditionalDescriptionControlProperty =
            DependencyProperty.Register(
                "AdditionalDescriptionControl",
                typeof(UIElement),
                typeof(TaskPanel),
                new PropertyMetadata(
                    (d, e) => {
                        // Runs on every value change, including a change back to null.
                        TaskPanel sender = ((TaskPanel)d);
                        // Clearing first keeps at most one child, the latest value; setting null
                        // just leaves the area empty.
                        sender.AdditionalDescriptionArea.Children.Clear();
                        UIElement control = ((UIElement)e.NewValue);
                        if (control != null)
                            sender.AdditionalDescriptionArea.Children.Add(control);
                    }));

        // フッタ表示コントロールのDP
        public static readonly DependencyProperty FooterControlProperty =
            DependencyProperty.Register(
                "FooterControl",
                typeof(UIElement),
                typeof(TaskPanel),
                new PropertyMetadata(
                    (d, e) => {
                        TaskPanel sender = ((TaskPanel)d);
                        // Same pattern as the description area: the old footer is removed before
                        // any new one is added.
                        sender.FooterArea.Children.Clear();
                        UIElement control = ((UIElement)e.NewValue);
                        if (control != null)
                            sender.FooterArea.Children.Add(control);
                    }));

        public String HelpPath
        {
            // Null by default, which is what HelpUtil receives if no path was ever set.
            get { return (String)GetValue(HelpPathProperty); }
            set { SetValue(HelpPathProperty, value); }
        }

        public UIElement AdditionalDescriptionControl
        {
            get { return (UIElement)GetValue(AdditionalDescriptionControlProperty); }
            set { SetValue(AdditionalDescriptionControlProperty, value); }
        }

        public UIElement FooterControl
        {
            get { return (UIElement)GetValue(FooterControlProperty); }
            set { SetValue(FooterControlProperty, value); }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TaskPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="myAppName">マイアプリケーション名</param>
        /// <param name="commandDictionary">操作一覧</param>
        public void Initialize(String myAppName, ICommandDictionary commandDictionary)
        {
            // Each call builds a fresh view model, so any earlier selection is dropped and the
            // general tasks come back.
            TaskPanelModel viewModel = new TaskPanelModel(myAppName, commandDictionary);
            this.DataContext = viewModel;
        }

        /// <summary>
        /// 詳細表示を行う
        /// </summary>
        /// <param name="item">選択されたアイテム</param>
        public void ShowDetail(IFileListItem item)
        {
            // Relies on the view model set by Initialize; passing null returns the panel to its
            // general state.
            TaskPanelModel viewModel = ((TaskPanelModel)this.DataContext);
            viewModel.SetSelectedItem(item);
        }

        /// <summary>
        /// ヘルプ呼び出しボタンがクリックされた時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnHelpLinkButtonClick(object sender, RoutedEventArgs e)
        {
            HelpUtil.ShowHelp(HelpPath);
        }

        /// <summary>
        /// タスクボタンがクリックされた時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTaskLinkButtonClick(object sender, RoutedEventArgs e)
        {
            // Each link's DataContext is the ITask it was bound to from Tasks; Execute is always
            // called with a null parameter.
            HyperlinkButton button = ((HyperlinkButton)sender);
            ITask task = ((ITask)button.DataContext);
            task.Execute(null);
        }

        /// <summary>
        /// タスクパネルビューモデル
        /// </summary>
        public class TaskPanelModel : INotifyPropertyChanged
        {
            private readonly String myAppName;
            private readonly ICommandDictionary commandDictionary;
            /// <summary>
            /// Created once and cleared in place, so bindings keep seeing the same collection
            /// instance.
            /// </summary>
            private readonly System.Collections.ObjectModel.ObservableCollection<ITask> tasks = new System.Collections.ObjectModel.ObservableCollection<ITask>();

            private String fileName;
            private String description;
            private DateTime? modified;

            /// <summary>
            /// The empty default handler lets NotifyPropertyChanged raise the event without a null
            /// check.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="myAppName"></param>
            /// <param name="commandDictionary"></param>
            public TaskPanelModel(String myAppName, ICommandDictionary commandDictionary)
            {
                this.myAppName = myAppName;
                this.commandDictionary = commandDictionary;
                // Starting with null fills the name, description and general tasks before any item
                // is picked.
                this.SetSelectedItem(null);
            }

            /// <summary>
            /// 選択アイテムを設定する
            /// </summary>
            /// <param name="item">選択されたアイテム</param>
            public void SetSelectedItem(IFileListItem item)
            {
                // For example, picking a service sets FileName to the service name and Modified to
                // null, and swaps the list to the selection tasks.
                if (item != null)
                {
                    this.FileName = item.Name;
                    this.Description = item.SystemDescription;
                    this.Modified = item.Modified;
                    this.SetSelectionTasks();
                    return;
                }
                else
                {
                    // With no selection, the app name stands in the file name slot.
                    this.FileName = myAppName;
                    this.Description = MyAppsStrings.DefaultDescription;
                    this.Modified = null;
                    this.SetGeneralTasks();
                    return;
                }
            }

            /// <summary>
            /// タスクパネルの見出し
            /// </summary>
            public String TaskExpanderHeader
            {
                // Not notified, because myAppName is fixed at construction.
                get { return String.Format(MyAppsStrings.TaskLabel, myAppName); }
            }

            /// <summary>
            /// タスクのコレクション
            /// </summary>
            public System.Collections.ObjectModel.ObservableCollection<ITask> Tasks
            {
                get { return tasks; }
            }

            /// <summary>
            /// ファイル名
            /// </summary>
            public String FileName
            {
                get { return fileName; }
                // Raises a notification on every set, even when the value is unchanged.
                set
                {
                    fileName = value;
                    NotifyPropertyChanged("FileName");
                }
            }

            /// <summary>
            /// 説明文
            /// </summary>
            public String Description
            {
                get { return description; }
                set
                {
                    description = value;
                    NotifyPropertyChanged("Description");
                }
            }

            /// <summary>
            /// 更新日時
            /// </summary>
            public DateTime? Modified
            {
                get { return modified; }
                set
                {
                    modified = value;
                    NotifyPropertyChanged("Modified");
                }
            }

            /// <summary>
            ///ヘルプのボタンの見出し
            /// </summary>
            public String HelpLinkButtonContent
            {
                // Built from a resource format with myAppName filled in.
                get { return String.Format(MyAppsStrings.HelpButtonText, myAppName); }
            }

            /// <summary>
            /// 全般タスクのみをフィルターする
            /// </summary>
            private void SetGeneralTasks()
            {
                // The list is emptied first, so tasks never pile up across selections.
                this.tasks.Clear();
                // Tasks keep the dictionary's command order; only commands that implement
                // IGeneralTask are kept.
                foreach (MenuCommand command in this.commandDictionary.Commands)
                {
                    if (command is IGeneralTask)
                        this.tasks.Add(command as ITask);
                }
            }

            /// <summary>
            /// 選択タスクのみをフィルターする
            /// </summary>
            private void SetSelectionTasks()
            {
                // A command that implements both task interfaces appears in both the general and
                // the selection lists.
                this.tasks.Clear();
                foreach (MenuCommand command in this.commandDictionary.Commands)
                {
                    if (command is ISelectionTask)
                        this.tasks.Add(command as ITask);
                }
            }

            /// <summary>
            /// プロパティの変更を通知する
            /// </summary>
            /// <param name="propertyName"></param>
            private void NotifyPropertyChanged(String propertyName)
            {
                // The names passed in must match the property names exactly, or bound views will
                // not update.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
