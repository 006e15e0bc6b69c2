/*
 * Holds the state of one text editor over a FileModel: its content, charset, editor type,
 * read-only flag and header title. It raises PropertyChanged, TypeChanged and CharsetChanged when
 * these change. Init, Reload and SaveAs set the charset and path first, then Open or Save pass
 * them to the file-system service, whose callbacks fill or re-initialize the content. Every
 * content change and every type change recomputes the header, so an edit mark follows the file
 * name while it is modified. Read-only is derived from the type and the reading flag together.
 */
using System;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Services;
using static Sollador.DataSpider.WebStudio.Views.Studio;
using Sollador.DataSpider.WebStudio.Resources.Explorer.Editor;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.Explorer.Editor
{
    public class TextEditorModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Appended to the file name in the header while the content state is Modified, so a file
        /// named a.txt shows "a.txt * ".
        /// </summary>
        private const string EditMark = " * ";
        private readonly IFileSystemService fileSystemService;
        private readonly ICharsetInfoService charsetInfoService;
        private readonly FileModel fileModel;
        private TextEditorType type;
        private string header;
        private bool isReading;
        private bool isReadOnly;
        private string charset;

        /// <summary>
        /// These start with empty delegates, so raising them needs no null check when nobody
        /// subscribes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        public event ValueChangedEventHandler<TextEditorType> TypeChanged = delegate { };
        public event ValueChangedEventHandler<string> CharsetChanged = delegate { };

        public TextEditorModel()
        {
            fileSystemService = StudioContext.GetService<IFileSystemService>();
            charsetInfoService = StudioContext.GetService<ICharsetInfoService>();
            fileModel = new FileModel();
            // Keeps the header in step with content changes, such as the move from Initialized to
            // Modified.
            fileModel.ContentChanged += (s, e) => { SetHeader(); };
        }

        public FileModel File
        {
            get { return fileModel; }
        }

        public TextEditorType Type
        {
            get
            {
                return type;
            }
            set
            {
                // Setting the same type does nothing and raises no event.
                if (type != value)
                {
                    var old = type;
                    type = value;
                    // Read-only and header are updated before TypeChanged fires, so its handlers
                    // see the new derived state.
                    SetIsReadOnly();
                    SetHeader();
                    TypeChanged(this, new ValueChangedEventArgs<TextEditorType>(old, type));
                }
            }
        }

        public string Header
        {
            get
            {
                return header;
            }
            set
            {
                header = value;
                NotifyPropertyChanged("Header");
            }
        }

        public bool IsReading
        {
            get
            {
                return isReading;
            }
            set
            {
                // This setter raises no notification of its own; listeners see the change through
                // IsReadOnly, which SetIsReadOnly recomputes.
                isReading = value;
                SetIsReadOnly();
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
            set
            {
                isReadOnly = value;
                NotifyPropertyChanged("IsReadOnly");
            }
        }

        public string Charset
        {
            get
            {
                return charset;
            }
            set
            {
                // Equal values are ignored, so neither event fires for an unchanged charset.
                if (charset != value)
                {
                    var old = charset;
                    charset = value;
                    NotifyPropertyChanged("Charset");
                    CharsetChanged(this, new ValueChangedEventArgs<string>(old, charset));
                }
            }
        }

        public string[] CharsetNames
        {
            get { return charsetInfoService.CharsetNames; }
        }

        public void Init(string path, string charset)
        {
            // A null or empty charset falls back to the service default. The path is set before
            // Open because Open downloads from File.Path.
            Charset = String.IsNullOrEmpty(charset) ? charsetInfoService.DefaultCharsetName : charset;
            File.Path = path;
            Open();
        }

        public void Reload()
        {
            // With no actual file there is nothing to download, so the current content is kept.
            if (File.HasActualFile)
            {
                Open();
            }
        }

        public void Reload(string charset)
        {
            // The charset changes even when there is no file, so a later Save uses it.
            Charset = charset;
            if (File.HasActualFile)
            {
                Open();
            }
        }

        public void Save()
        {
            // The content is captured before the upload so that the callback can compare it with
            // the content at completion.
            var content = File.Content;
            fileSystemService.UploadText(File.Path, Charset, content, () =>
            {
                // The content is re-initialized only if nothing was edited during the upload;
                // otherwise the newer edits stay as they are.
                if (File.Content == content)
                {
                    File.InitContent(content);
                }
            });
        }

        public void SaveAs(string path, string charset)
        {
            // Path and charset come first because Save uploads to File.Path using Charset.
            File.Path = path;
            Charset = charset;
            Save();
        }

        private void Open()
        {
            if (File.HasActualFile)
            {
                // The editor turns read-only and its content is emptied before the downloaded text
                // arrives.
                IsReading = true;
                File.EmptyContent();

                fileSystemService.DownloadText(File.Path, Charset, text =>
                {
                    File.InitContent(text);
                    if (String.IsNullOrEmpty(text))
                    {
                        IsReading = false;
                    }
                });
            }
            else
            {
                File.InitContent(String.Empty);
            }
        }

        private void SetIsReadOnly()
        {
            // For example, XmlSchemaPreviewer is always read-only, while Default is read-only only
            // during a read.
            IsReadOnly = type != TextEditorType.Default || isReading;
        }

        private void SetHeader()
        {
            // The previewer shows a fixed title whatever the file.
            if (Type == TextEditorType.XmlSchemaPreviewer)
            {
                Header = TextEditorStrings.XmlSchemaPreviewerTitle;
            }
            else
            {
                // States other than Initialized and Modified leave the header unchanged.
                switch (File.State)
                {
                    case ContentState.Initialized:
                        Header = File.Name;
                        break;
                    case ContentState.Modified:
                        Header = File.Name + EditMark;
                        break;
                }
            }
        }

        private void NotifyPropertyChanged(String propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
