/*
 * Owns the observable collection of file rows. Search returns the first row whose Path matches
 * exactly, or null if none does. Names builds a fresh array in collection order on each call,
 * keeping any duplicates.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Files
{
  public class FileListViewModel
  {
    private readonly ObservableCollection<FileListItem> files;

    public FileListViewModel()
    {
      this.files = new ObservableCollection<FileListItem>();
    }

    public ObservableCollection<FileListItem> Files
    {
      get
      {
        return files;
      }
    }

    public FileListItem Search(string path)
    {
      foreach (FileListItem item in this.Files)
      {
        if (item.Path == path)
        {
          return item;
        }
      }
      return null;
    }

    public string[] Names
    {
      get
      {
        List<string> names = new List<string>();
        foreach (FileListItem item in Files)
        {
          names.Add(item.Name);
        }
        return names.ToArray();
      }
    }
  }
}
