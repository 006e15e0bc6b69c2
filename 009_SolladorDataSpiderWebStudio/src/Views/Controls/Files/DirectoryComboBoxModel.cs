/*
 * Supplies a directory combo box with the current path and the chain of its ancestor paths, top
 * level first. Each SetCurrentDirectory call rebuilds the chain.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.FileSystem;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Files
{
  public class DirectoryComboBoxModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged = delegate { };
    private string currentPath = "";
    private ObservableCollection<ComboItem> directories = new ObservableCollection<ComboItem>();

    public DirectoryComboBoxModel()
    {
    }

    public void SetCurrentDirectory(IEntry dir)
    {
      // Only directories are accepted; any other entry throws ArgumentException naming its path.
      if (!dir.IsDirectory)
      {
        throw new ArgumentException(String.Format("{0} is not a directory", dir.Path));
      }
      // CurrentPath is announced before the list is rebuilt, so listeners reacting to it still see
      // the old chain.
      CurrentPath = dir.Path;
      directories.Clear();
      // Walks upward until ParentFilePath is null, inserting each path at index 0. For a directory
      // two levels down, the list reads top, middle, then the directory itself.
      for(var path = new FilePath(dir.Path); path != null; path = path.ParentFilePath)
      {
        directories.Insert(0, new ComboItem(path.AbsolutePath));
      }
    }

    public string CurrentPath
    {
      get { return currentPath; }
      set
      {
        currentPath = value;
        NotifyPropertyChanged("CurrentPath");
      }
    }

    public ObservableCollection<ComboItem> Directories
    {
      get { return directories; }
    }

    public class ComboItem
    {
      private readonly string path;

      public ComboItem(string path)
      {
        this.path = path;
      }

      public string Path
      {
        get { return path; }
      }

      /// <summary>
      /// Static pack URI of the small directory icon shown beside each item.
      /// </summary>
      public static string ImageUri
      {
        get { return "/WebStudio.Studio;component/Images/Directory_small.png"; }
      }

      public override string ToString()
      {
        return Path;
      }
    }

    /// <summary>
    /// The default predicate accepts every item whatever is typed. Being virtual, subclasses can
    /// return a narrower one.
    /// </summary>
    public virtual AutoCompleteFilterPredicate<object> DirectoryComboFilter
    {
      get { return DefaultFilter; }
    }

    private static bool DefaultFilter(string text, object value)
    {
      return true;
    }

    private void NotifyPropertyChanged(string propertyName)
    {
      PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

  }
}
