/*
 * Loads a text preview of one file system entry for data binding. Init creates the file system
 * operator for a type and fills the charset names and default charset. Open looks the entry up
 * and, for a small text file, downloads its text in the selected charset into Content. Open uses
 * the operator made by Init, so Init must run first. Changing SelectedCharsetName reloads the
 * stored path, and each Content change raises both PropertyChanged and ContentChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Services;
using static Sollador.DataSpider.WebStudio.Views.Studio;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Previewer
{
    public class PreviewerViewModel : INotifyPropertyChanged
    {
        private readonly IFileSystemService fileSystemService;

        private IFileSystemOperator fsOperator;
        private string[] charsetNames;
        private string selectedCharsetName;

        private string content;
        private string path;

        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        public event EventHandler ContentChanged = (sender, e) => { };

        public PreviewerViewModel()
        {
            fileSystemService = StudioContext.GetService<IFileSystemService>();
        }

        public void Init(FileSystemType type)
        {
            fsOperator = FileSystemOperatorFactory.Create(fileSystemService, type);

            var charsetInfoService = StudioContext.GetService<ICharsetInfoService>();
            CharsetNames = charsetInfoService.CharsetNames;
            // Setting the charset here also calls Open with whatever path is stored at that
            // moment.
            SelectedCharsetName = charsetInfoService.DefaultCharsetName;
        }

        public void Open(string path)
        {
            this.path = path;
            // Both the lookup and the download report back through callbacks, so Content is set
            // when they call back, not before Open returns.
            fsOperator.GetEntry(path, entry =>
            {
                if (CanAccept(entry))
                {
                    fsOperator.DownloadText(path, SelectedCharsetName, text => Content = text);   
                }
                else
                {
                    // A null Content marks that nothing could be previewed.
                    Content = null;
                }
            });
        }

        private static bool CanAccept(Entry entry)
        {
            if (entry is File)
            {
                var size = entry.EntryInfo.Size;
                // Sizes above 512000 and entries with no size are refused; a size of exactly
                // 512000 still passes on to the text check.
                if (size.GetValueOrDefault() > 512000L  || !size.HasValue)
                {
                    return false;
                }
                return EntryUtil.IsText(entry);
            }
            // Anything that is not a File, such as a folder, is never previewed.
            return false;
        }

        public string[] CharsetNames
        {
            get { return charsetNames; }
            set
            {
                charsetNames = value;
                NotifyPropertyChanged("CharsetNames");
            }
        }

        public string SelectedCharsetName
        {
            get { return selectedCharsetName; }
            set
            {
                selectedCharsetName = value;
                NotifyPropertyChanged("SelectedCharsetName");
                // Reloads the stored path so the preview is decoded again with the new charset.
                Open(path);
            }
        }

        public string Content
        {
            get { return content; }
            set
            {
                content = value;
                NotifyPropertyChanged("Content");
                NotifyContentChanged();
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void NotifyContentChanged()
        {
            ContentChanged(this, EventArgs.Empty);
        }
    }
}
