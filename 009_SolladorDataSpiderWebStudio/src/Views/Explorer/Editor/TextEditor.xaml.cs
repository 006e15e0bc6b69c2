/*
 * Hosts a text editor window whose DataContext is a TextEditorModel. It turns the commands built
 * by Commands into File, Edit and View menu items and routes them back to the model or to the
 * owning TextEditorManager. Typing copies TextArea's text into model.File.Content, which drives
 * the modified state, and window state changes go to the manager for minimize, restore and hide.
 * Hiding a modified file is held back by a save confirmation until the user answers, and Type
 * switches between an editable layout and read-only previewer layouts.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Resources.Explorer.Editor;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.FileChooser;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Infragistics.Controls.Interactions;
using Infragistics.Controls.Menus;
using WindowState = Infragistics.Controls.Interactions.WindowState;

namespace Sollador.DataSpider.WebStudio.Views.Explorer.Editor
{
    public partial class TextEditor : ITextEditor
    {
        private readonly TextEditorManager textEditorManager;
        private readonly TextEditorModel model;
        private readonly Commands commands;
        private bool allowDispose;
        /// <summary>
        /// Shared by all editors; a new Image wrapping it is made each time a charset item is
        /// checked.
        /// </summary>
        private static readonly ImageSource checkIcon = new BitmapImage(new Uri("/WebStudio.Studio;component/Images/Check_small.png", UriKind.RelativeOrAbsolute));

        public TextEditor(TextEditorManager textEditorManager, string path, string charset)
            : base()
        {
            InitializeComponent();
            
            // When FilePath.IsText rejects the path, the caller's charset is replaced by the fixed
            // name "Windows-31J".
            charset = FilePath.IsText(path) ? charset : "Windows-31J";
            this.textEditorManager = textEditorManager;
            this.model = new TextEditorModel();
            // Handlers are attached and the menu built before model.Init. Any type or charset
            // change raised while loading therefore reaches OnTypeChanged and OnCharsetChanged,
            // and the View menu items already exist for OnCharsetChanged to mark.
            model.TypeChanged += OnTypeChanged;
            model.CharsetChanged += OnCharsetChanged;
            commands = new Commands(this);
            CreateMenu();
            this.DataContext = model;
            model.Init(path, charset);
        }

        public TextEditor(TextEditorManager textEditorManager, string content)
            : base()
        {
            InitializeComponent();
            this.textEditorManager = textEditorManager;
            this.model = new TextEditorModel();
            model.TypeChanged += OnTypeChanged;
            model.CharsetChanged += OnCharsetChanged;
            commands = new Commands(this);
            CreateMenu();
            this.DataContext = model;
            // No path is set here, so HasActualFile is false and the first save goes through the
            // Save As dialog.
            model.File.InitContent(content);
        }

        public TextEditorType Type
        {
            get { return model.Type; }
            set { model.Type = value; }
        }

        public string[] CharsetNames
        {
            get { return model.CharsetNames; }
        }

        public void OpenNew()
        {
            // Asks the manager for another editor with null path and charset; ShowEditor passes
            // these on to the file system lookup and the new TextEditor.
            textEditorManager.ShowEditor(null, null);
        }

        public void Open()
        {
            // select file
            var fileChooserDialog = new FileChooserDialog();
            // The chosen file opens in another editor through the manager and this editor is left
            // as it is; a result other than OK does nothing.
            fileChooserDialog.Closed += (o, e) =>
            {
                if (e.Result == FileChooserDialogResult.OK)
                {
                    textEditorManager.ShowEditor(e.Path, e.Charset);
                }
            };
            fileChooserDialog.ShowOpenDialog();
        }

        public void Save()
        {
            DoSave(null);
        }
        
        public void SaveAs()
        {
            DoSaveAs(null);
        }

        public void Reload()
        {
            model.Reload();
        }
        
        public void CloseEditor()
        {
            Close();
        }

        public void SelectAll()
        {
            // The focus call is queued on the dispatcher and runs after the current handler, while
            // the selection is applied at once.
            Dispatcher.BeginInvoke(() => { TextArea.Focus(); });
            TextArea.SelectAll();
        }

        public void ChangeCharset(string charset)
        {
            model.Reload(charset);
        }
        
        private void DoSave(Action callback)
        {
            // A file without a path falls back to Save As, which is given the callback so it runs
            // only after the chosen path is saved.
            if (model.File.HasActualFile)
            {
                model.Save();
                if (callback != null) callback();
            }
            else
            {
                DoSaveAs(callback);
            }
        }
        
        private void DoSaveAs(Action callback)
        {
            // The dialog starts in the current file's parent folder with the current charset. The
            // callback runs only on OK, so cancelling leaves the editor open even during the close
            // flow.
            var fileChooserDialog = new FileChooserDialog(new FilePath(model.File.Path).ParentAbsolutePath, model.Charset);
            fileChooserDialog.Closed += (o, e) =>
            {
                if (e.Result == FileChooserDialogResult.OK)
                {
                    model.SaveAs(e.Path, e.Charset);
                    if (callback != null) callback();
                }
            };
            fileChooserDialog.ShowSaveDialog();
        }
        
        private void ShowSaveConfDialog()
        {
            var confirmDialog = new ConfirmDialog(
                TextEditorStrings.SaveConfDialogTitle, null,
                string.Format(TextEditorStrings.SaveConfDialogMessage, model.File.Name),
                ConfirmDialogType.YesNoCancel
                );
            confirmDialog.Closed += OnSaveConfDialogClosed;
            confirmDialog.Show(textEditorManager.EditorContainer);
        }
        
        /// <summary>
        /// Yes and No set allowDispose so the repeated Close is not stopped again by the modified
        /// check; Cancel clears it so the next close asks again, and cancels a logout in progress.
        /// </summary>
        private void OnSaveConfDialogClosed(object sender, ConfirmDialogResult e)
        {
            switch (e.Option)
            {
                case ConfirmDialogOption.Yes:
                    Action callback = null;
                    // The callback goes to DoSave, so allowDispose is set and Close repeated only
                    // once saving has gone through.
                    callback += () => { allowDispose = true; Close(); };
                    DoSave(callback);
                    break;
                case ConfirmDialogOption.No:
                    allowDispose = true;
                    Close();
                    break;
                case ConfirmDialogOption.Cancel:
                    allowDispose = false;
                    Studio.Instance.OnRequestCancelLogout(this, EventArgs.Empty);
                    break;
            }
        }

        private void OnTypeChanged(object sender, ValueChangedEventArgs<TextEditorType> e)
        {
            var newValue = e.NewValue;
            switch (newValue)
            {
                case TextEditorType.Default:
                        this.TextArea.Style = null;
                        this.MenuBar.Visibility = Visibility.Visible;
                        this.MinimizeButtonVisibility = Visibility.Visible;
                        this.PreviewerCharsetArea.Visibility = Visibility.Collapsed;  
                    break;
                case TextEditorType.TextPreviewer:
                        // Both previewer types use the read-only style from the application
                        // resources and hide the menu bar and minimize button; only TextPreviewer
                        // shows its own charset selector.
                        this.TextArea.Style = (Style)ApplicationContext.Application.Resources["ReadOnlyTextBoxStyle"];
                        this.MenuBar.Visibility = Visibility.Collapsed;
                        this.MinimizeButtonVisibility = Visibility.Collapsed;
                        this.PreviewerCharsetArea.Visibility = Visibility.Visible;
                    break;
                case TextEditorType.XmlSchemaPreviewer:
                        this.TextArea.Style = (Style)ApplicationContext.Application.Resources["ReadOnlyTextBoxStyle"];
                        this.MenuBar.Visibility = Visibility.Collapsed;
                        this.MinimizeButtonVisibility = Visibility.Collapsed;
                        this.PreviewerCharsetArea.Visibility = Visibility.Collapsed;
                    break;
                default:
                    // A TextEditorType value not handled above is rejected with its value in the
                    // message.
                    throw new ArgumentException(string.Format("Unknown TextEditorType: {0}", newValue));
            }
        }

        private void OnCharsetChanged(object sender, ValueChangedEventArgs<string> e)
        {
            var newValue = e.NewValue;
            // The cast relies on every View menu item being a CommandMenuItem, which CreateMenu
            // keeps by adding only those. The item whose header text equals the new charset gets
            // the check icon, and all others lose theirs.
            foreach (CommandMenuItem item in ViewMenu.Items)
            {
                item.Icon = item.Header.ToString() == newValue
                                ? new Image()
                                      {
                                          Source = checkIcon
                                      }
                                : null;
            }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // While the model reports IsReading for a file with a path, the first text change is
            // taken as the loaded text. It clears the flag and is not copied into Content, so
            // loading does not mark the file modified.
            if (model.File.HasActualFile && model.IsReading)
            {
                model.IsReading = false;
                return;
            }
            // Every other change goes through the Content setter, which compares with the initial
            // text to set Initialized or Modified.
            model.File.Content = TextArea.Text;
        }


        private void OnWindowStateChanging(object sender, WindowStateChangingEventArgs e)
        {
            // Previewers skip all of this, so the manager never moves or removes them here;
            // changes away from Hidden are ignored too.
            if (this.Type != TextEditorType.Default) return;
            if (e.CurrentWindowState == WindowState.Hidden) return;
            switch (e.NewWindowState)
            {
                case WindowState.Maximized:
                    break;
                case WindowState.Normal:
                    textEditorManager.Normal(this);
                    break;
                case WindowState.Minimized:
                    textEditorManager.Minimize(this);
                    break;
                case WindowState.Hidden:
                    // While the file is Modified, the hide is cancelled and the confirmation
                    // shown. allowDispose, set by the confirmation's Yes or No, lets the repeated
                    // close through to the manager.
                    if (model.File.State == ContentState.Modified && !allowDispose)
                    {
                        e.Cancel = true;
                        ShowSaveConfDialog();
                    }
                    else
                    {
                    textEditorManager.Hide(this);
                    }
                    break;
            }
        }

        private void OnPreviewerCharsetComboDropDownClosed(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            // Uses the combo's displayed text as the charset name and reloads the file with it.
            this.ChangeCharset(this.PreviewerCharsetCombo.Text);
        }

        private void CreateMenu()
        {
            // Items are added in a fixed order, with separators before Reload and Close. The View
            // menu gets one item per charset command, which OnCharsetChanged later walks.
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.New]));
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Open]));
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Save]));
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.SaveAs]));
            FileMenu.Items.Add(new XamMenuSeparator());
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Reload]));
            FileMenu.Items.Add(new XamMenuSeparator());
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Close]));
            
            EditMenu.Items.Add(new CommandMenuItem(commands[CommandKey.SelectAll]));

            foreach (var menu in commands.CharsetChangeCommands)
            {
                ViewMenu.Items.Add(new CommandMenuItem(menu));
            }
        }
    }
}
