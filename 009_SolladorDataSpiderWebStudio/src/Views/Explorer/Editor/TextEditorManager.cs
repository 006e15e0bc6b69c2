/*
 * Opens, places, minimizes, restores and removes TextEditor windows inside two panels:
 * editorContainer for open windows and minimizePanel for minimized ones. ShowEditor looks the path
 * up through the file system service. In its callback it either offers a download for a large file
 * or creates an editor at a random position. Minimize saves the editor's position and size before
 * moving it to minimizePanel, and Normal restores them and moves it back, so the two calls must
 * alternate for each editor.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Models.Util;
using Sollador.DataSpider.WebStudio.Resources.Explorer.Editor;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Util;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Views.Explorer.Editor
{
    public class TextEditorManager
    {
        private readonly IFileSystemService fileSystemService;
        private readonly Panel editorContainer;
        private readonly Panel minimizePanel;
        private readonly System.Random random;
        /// <summary>
        /// Holds an editor's saved geometry only while it is minimized; Normal removes the entry
        /// again.
        /// </summary>
        private readonly Dictionary<TextEditor, WindowInfo> windowInfos = new Dictionary<TextEditor, WindowInfo>();

        public TextEditorManager(Panel editorContainer, Panel minimizePanel)
        {
            fileSystemService = Studio.StudioContext.GetService<IFileSystemService>();
            this.editorContainer = editorContainer;
            this.minimizePanel = minimizePanel;
            // Seeded from the millisecond part of the current time, a value from 0 to 999.
            this.random = new System.Random(System.DateTime.Now.Millisecond);
        }

        public Panel EditorContainer
        {
            get { return editorContainer; }
        }

        public void ShowEditor(string path, string charset)
        {
            fileSystemService.GetEntry(path, entry =>
            {
                // An entry whose Size is above 512000 is not opened: a download confirmation is
                // shown and no editor is created. A null Size fails the comparison and opens
                // normally.
                if (entry.EntryInfo.Size > 512000 && entry.EntryInfo.Size != null)
                {
                    ShowOversizedFileDownloadDialog(entry.EntryInfo.Path, entry.EntryInfo.Size.Value);
                    return;
                }
                var editor = new TextEditor(this, path, charset) { Type = TextEditorType.Default };
                editor.StartupPosition = StartupPosition.Manual;
                // random.Next excludes its upper bound, so for a container 800 high and 1200 wide,
                // Top falls in 160 to 199 and Left in 300 to 399.
                editor.Top = random.Next((int)editorContainer.ActualHeight / 5, (int)editorContainer.ActualHeight / 4);
                editor.Left = random.Next((int)editorContainer.ActualWidth / 4, (int)editorContainer.ActualWidth / 3);

                editorContainer.Children.Add(editor);
                editor.BringToFront();
                Grid.SetColumn(editor, 0);
                // Spanning int.MaxValue columns lets the editor cover every column of a Grid
                // container.
                Grid.SetColumnSpan(editor, int.MaxValue);
            });
        }

        public void Hide(TextEditor editor)
        {
            // Removes the editor from whichever panel holds it, so hiding works for both open and
            // minimized editors.
            if (editorContainer.Children.Contains(editor))
            {
                editorContainer.Children.Remove(editor);
            }
            if (minimizePanel.Children.Contains(editor))
            {
                minimizePanel.Children.Remove(editor);
            }
        }

        public void Minimize(TextEditor editor)
        {
            SaveWindowInfo(editor);
            editorContainer.Children.Remove(editor);
            minimizePanel.Children.Add(editor);
        }

        public void Normal(TextEditor editor)
        {
            RestoreWindowInfo(editor);
            minimizePanel.Children.Remove(editor);
            editorContainer.Children.Add(editor);
        }

        private void SaveWindowInfo(TextEditor editor)
        {
            var info = new WindowInfo();
            info.Top = editor.Top;
            info.Left = editor.Left;
            info.Width = editor.Width;
            info.Height = editor.Height; 
            // Add throws if the editor already has saved geometry, so an editor cannot be
            // minimized twice without a Normal in between.
            windowInfos.Add(editor, info);
        }

        private void RestoreWindowInfo(TextEditor editor)
        {
            // Throws if no geometry was saved, so Normal needs an earlier Minimize for this
            // editor.
            var info = windowInfos[editor];
            editor.Top = info.Top;
            editor.Left = info.Left;
            editor.Width = info.Width;
            editor.Height = info.Height;
            windowInfos.Remove(editor);
        }

        private void ShowOversizedFileDownloadDialog(string path, long size)
        {
            var summary = string.Format(TextEditorStrings.OversizedFileDownloadConfSummary, size);
            var confirmDialog = new ConfirmDialog(TextEditorStrings.OversizedFileDownloadConfTitle, summary,
                                                  TextEditorStrings.OversizedFileDownloadConfMessage);
            // The path is carried on the dialog's Tag so the Closed handler can read it back from
            // the sender.
            confirmDialog.Tag = path;
            confirmDialog.Closed += OnOversizedFileDownloadDialogClosed;
            confirmDialog.Show(editorContainer);
        }

        private void OnOversizedFileDownloadDialogClosed(object sender, ConfirmDialogResult e)
        {
            if (e.Option == ConfirmDialogOption.Yes)
            {
                // Only Yes starts the download; any other option just closes the dialog.
                var path = (string)((ConfirmDialog)sender).Tag;
                DownloadUtil.Download(fileSystemService, path, null, new Filter[1]);
            }
        }

        private struct WindowInfo
        {
            public double Top { get; set; }
            public double Left { get; set; }
            public double Width { get; set; }
            public double Height { get; set; }
        }
    }
}
