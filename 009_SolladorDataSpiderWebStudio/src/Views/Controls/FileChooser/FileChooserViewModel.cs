/*
 * Drives a file open/save chooser over a file system reached through an operator that reports
 * results to callbacks. The public LoadFiles checks that the path exists, falls back to the
 * operator's default path if not, and passes the resulting entry to the private LoadFiles. That
 * overload records currentDir, updates the directory combo and refills the list with sorted,
 * filtered children. Approve and Open end in DoApprove, which raises ApproveCompleted, or
 * Overwriting in Save mode when the target is already listed. Mkdir and rename callbacks compare
 * their path with currentDir, so results for a directory the user has since left are dropped. Mode
 * should be set before use, because the header and button texts stay empty until then and
 * DoApprove switches on it.
 */
using System;
using System.ComponentModel;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Files;

namespace Sollador.DataSpider.WebStudio.Views.Controls.FileChooser
{
  public class FileChooserViewModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged = delegate { };
    public event FileCreatedEventHandler FileCreated = delegate { };
    public event EventHandler<ApproveEventArgs> ApproveCompleted = delegate { };
    public event EventHandler<ApproveEventArgs> Overwriting = delegate { };

    private readonly IFileSystemService fileSystemService;
    private readonly IFileSystemOperator fsOperator;
    private readonly FileListViewModel listModel;
    private readonly DirectoryComboBoxModel comboModel;
    private readonly FileSelection selection;
    private readonly FileFilterModel filterModel;
    private readonly ICharsetInfoService charsetInfoService;
    private FileChooserMode mode;
    private string headerString;
    private string approveString;
    private string selectedCharsetName;
    private FileListItem currentDir;

    public FileChooserViewModel(string path, string charset, FileSystemType type)
    {
      fileSystemService = Studio.StudioContext.GetService<IFileSystemService>();
      fsOperator = FileSystemOperatorFactory.Create(fileSystemService, type);
      listModel = new FileListViewModel();
      comboModel = new DirectoryComboBoxModel();
      selection = new FileSelection();
      filterModel = new FileFilterModel();
      HeaderString = string.Empty;
      ApproveString = string.Empty;
      charsetInfoService = Studio.StudioContext.GetService<ICharsetInfoService>();
      // A null or empty charset argument falls back to the service's default charset name.
      SelectedCharsetName = string.IsNullOrEmpty(charset) ? charsetInfoService.DefaultCharsetName : charset;
      // A null or empty path is replaced inside LoadFiles by the operator's default path.
      LoadFiles(path);
    }

    public FileListViewModel ListModel
    {
      get { return listModel; }
    }

    public DirectoryComboBoxModel ComboModel
    {
      get { return comboModel; }
    }

    public FileSelection Selected
    {
      get { return selection; }
    }

    public FileFilterModel FilterModel
    {
      get { return filterModel; }
    }

    /// <summary>
    /// Write-only: only Open and Save set texts, and any other value leaves the previous header and
    /// button texts in place.
    /// </summary>
    public FileChooserMode Mode
    {
      set
      {
        mode = value;
        switch (mode)
        {
          case FileChooserMode.Open:
            HeaderString = ControlsStrings.OpenDialogTitle;
            ApproveString = ControlsStrings.OpenButtonText;
            break;
          case FileChooserMode.Save:
            HeaderString = ControlsStrings.SaveDialogTitle;
            ApproveString = ControlsStrings.SaveButtonText;
            break;
        }
      }
    }

    public string HeaderString
    {
      get { return headerString; }
      set
      {
        headerString = value;
        NotifyPropertyChanged("HeaderString");
      }
    }

    public string ApproveString
    {
      get { return approveString; }
      set
      {
        approveString = value;
        NotifyPropertyChanged("ApproveString");
      }
    }

    public string[] CharsetNames
    {
      get { return charsetInfoService.CharsetNames; }
    }

    public string SelectedCharsetName
    {
      get { return selectedCharsetName; }
      set
      {
        selectedCharsetName = value;
        NotifyPropertyChanged("SelectedCharsetName");
      }
    }

    public void ChangeToParent()
    {
      // At the top of the tree ParentFilePath is null, so the call does nothing.
      var path = new FilePath(currentDir.Path);
      if (path.ParentFilePath != null)
      {
        LoadFiles(path.ParentFilePath.AbsolutePath);
      }
    }

    /// <summary>
    /// A directory is entered, while a file approves the path of the current selection
    /// (selection.File), not the argument's path.
    /// </summary>
    public void Open(FileListItem file)
    {
      if (file.IsDirectory)
      {
        LoadFiles(file);
      }
      else
      {
        DoApprove(selection.File.Path);
      }
    }

    public void Approve()
    {
      // Joins the current directory and the typed name with FilePath.Separator, e.g. directory
      // /data and name out.csv; if that path names a listed directory, the chooser enters it
      // instead of approving.
      var path = currentDir.Path + FilePath.Separator + selection.Name;
      var file = listModel.Search(path);
      if (file != null && file.IsDirectory)
      {
        Open(file);
      }
      else
      {
        DoApprove(path);
      }
    }

    public void Select(FileListItem file)
    {
      // Directories are never stored as the selection, so clicking one keeps the previously
      // selected file.
      if (!file.IsDirectory)
      {
        selection.SetFile(file);
      }
    }

    public void Refresh()
    {
      if (currentDir != null)
      {
        LoadFiles(currentDir.Path);
      }
    }

    public void Mkdir()
    {
      // The new directory name is chosen against the names currently listed, so a stale list could
      // yield a name already taken.
      var newPath = PathUtil.CreateNewDirectoryPath(listModel.Names, currentDir.Path);
      fsOperator.CreateDirectory(newPath, (currentPath, entry) =>
        {
          lock (this)
          {
            // The result is discarded if the user navigated elsewhere before the operator
            // answered.
            if (currentPath != currentDir.Path) return;
            listModel.Files.Add(CreateFileListItem(entry));
            NotifyFileCreated(entry);
          }
        });
    }

    public void LoadFiles(string path)
    {
      if (string.IsNullOrEmpty(path))
      {
        path = fsOperator.DefaultPath;
      }
      // path is a captured variable, so the reassignment inside the callback feeds the GetEntry
      // call below it.
      fsOperator.Exists(path, (pathString, exists) => {
        path = exists ? path : fsOperator.DefaultPath;
        fsOperator.GetEntry(path, dir => {
          // Clears here as well as in the private overload, so the old listing is gone as soon as
          // the target directory is resolved.
          listModel.Files.Clear();
          LoadFiles(new FileListItem(listModel, dir));
        });
      });
    }

    private void LoadFiles(FileListItem dir)
    {
      // currentDir and the combo change at once, before the child entries arrive.
      currentDir = dir;
      comboModel.SetCurrentDirectory(dir);
      fsOperator.GetChildEntries(dir.Path, (currentPath, entries) => {
        listModel.Files.Clear();
        // The operator's array is cloned so that sorting, which uses Entry's own ordering, does
        // not reorder the caller's data.
        var array = (Entry[]) entries.Clone();
        Array.Sort(array);
        foreach (var entry in array)
        {
          // The current- and parent-directory pseudo entries are never listed.
          if ((FilePath.CurrentSymbol == entry.Name || FilePath.ParentSymbol == entry.Name)) continue;
          // Directories always pass; only files are tested against the filter at
          // FilterModel.SelectedIndex.
          if (!(entry is Directory) && !FilterModel.GetFilterAt(FilterModel.SelectedIndex).Accept(entry)) continue;
          listModel.Files.Add(CreateFileListItem(entry));
        }
      });
    }

    /// <summary>
    /// Handles an item's Renamed event, whose old and new names are relative to currentDir. Once
    /// the operator confirms, the item is replaced at the same index by a fresh item for the
    /// returned entry, so list order is kept.
    /// </summary>
    private void OnFileRenamed(object sender, ValueChangedEventArgs<string> e)
    {
      var file = (FileListItem) sender;
      var oldpath = currentDir.Path + FilePath.Separator + e.OldValue;
      var newpath = currentDir.Path + FilePath.Separator + e.NewValue;
      fsOperator.Rename(oldpath, newpath, (currentPath, entry) => {
        lock (this)
        {
          if (currentPath != currentDir.Path) return;
          var index = listModel.Files.IndexOf(file);
          listModel.Files.RemoveAt(index);
          listModel.Files.Insert(index, CreateFileListItem(entry));
        }
      });
    }

    /// <summary>
    /// Every list item is created here, so each one gets the rename handler.
    /// </summary>
    private FileListItem CreateFileListItem(Entry entry)
    {
      var item = new FileListItem(listModel, entry);
      item.Renamed += OnFileRenamed;
      return item;
    }

    /// <summary>
    /// In Save mode an existing listed path raises Overwriting so the listener can confirm. Any
    /// mode other than Open and Save raises nothing.
    /// </summary>
    private void DoApprove(string path)
    {
      switch (mode)
      {
        case FileChooserMode.Open:
          NotifyApproveCompleted(path);
          break;
        case FileChooserMode.Save:
          if (listModel.Search(path) != null)
          {
            NotifyOverwriting(path);
          }
          else
          {
            NotifyApproveCompleted(path);
          }
          break;
      }
    }
    
    private void NotifyApproveCompleted(string path)
    {
      // The charset is read at approval time, so later changes to SelectedCharsetName do not
      // affect an event already raised.
      ApproveCompleted(this, new ApproveEventArgs(path, SelectedCharsetName));
    }

    private void NotifyOverwriting(string path)
    {
      Overwriting(this, new ApproveEventArgs(path, SelectedCharsetName));
    }

    private void NotifyFileCreated(Entry entry)
    {
      FileCreated(this, new FileCreatedEventArgs(entry));
    }

    private void NotifyPropertyChanged(string propertyName)
    {
      PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

  }
}
