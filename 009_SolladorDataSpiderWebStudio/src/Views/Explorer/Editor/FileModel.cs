/*
 * Tracks one editor file's path, its loaded text and its edited text, and works out from them
 * whether the content is unchanged or modified. Setting Content compares the new text against the
 * text given to InitContent. Every State assignment raises ContentChanged, while Path and Content
 * raise PropertyChanged.
 */
using System;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.FileSystem;

namespace Sollador.DataSpider.WebStudio.Views.Explorer.Editor
{
    public class FileModel : INotifyPropertyChanged
    {
        private ContentState contentState;
        private string path;
        private string initialContent;
        private string currentContent;

        /// <summary>
        /// Both events start with an empty handler, so raising them with no subscribers needs no
        /// null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        public event EventHandler ContentChanged = delegate { };

        public void InitContent(string content)
        {
            // initialContent is stored before Content is assigned so the setter's comparison sees
            // them equal; InitContent("a") ends Initialized and raises ContentChanged twice.
            this.initialContent = content;
            Content = content;
            State = ContentState.Initialized;
        }

        public void EmptyContent()
        {
            // Goes around the Content setter, so the text becomes null without any change to State
            // and without ContentChanged.
            SetContent(null);           
        }
        
        public bool HasActualFile
        {
            get { return !string.IsNullOrEmpty(path); }
        }

        public string Name
        {
            get
            {
                return HasActualFile
                           ? new FilePath(path).Name
                           : Resources.Explorer.Editor.TextEditorStrings.UntitledName;
            }
        }

        public ContentState State
        {
            get { return contentState; }
            private set
            {
                contentState = value;
                NotifyContentChanged();
            }
        }
        
        public string Path
        {
            get { return path; }
            set
            {
                path = value;
                NotifyPropertyChanged("Path");
            }
        }

        public string Content
        {
            get { return currentContent; }
            set
            {
                SetContent(value);
                // Example: after InitContent("a"), setting "ab" gives Modified and setting "a"
                // again gives Initialized.
                State = initialContent == currentContent ? ContentState.Initialized : ContentState.Modified;
            }
        }

        private void SetContent(string value)
        {
            currentContent = value;
            NotifyPropertyChanged("Content");
        }
        
        private void NotifyContentChanged()
        {
            ContentChanged(this, EventArgs.Empty);
        }
        
        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
