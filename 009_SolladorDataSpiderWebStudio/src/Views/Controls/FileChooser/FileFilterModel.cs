/*
 * Holds the filter choices, always starting with the accept-all filter at index 0, plus the
 * selected index, which the chooser reads when listing files.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Sollador.DataSpider.WebStudio.Views.Controls.FileChooser
{
  public class FileFilterModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged = delegate { };
    private readonly ObservableCollection<FileFilter> filters;
    private int selectedIndex;

    public FileFilterModel()
    {
      filters = new ObservableCollection<FileFilter> {FileFilter.AcceptAllFilter};
    }

    public FileFilter GetFilterAt(int index)
    {
      return filters[index];
    }

    public void AddFilter(FileFilter filter)
    {
      filters.Add(filter);
      // Each added filter becomes the selection; after one AddFilter the count is 2 and
      // SelectedIndex is 1.
      SelectedIndex = filters.Count - 1;
    }

    public System.Collections.Generic.IEnumerable<FileFilter> Filters
    {
      get { return filters; }
    }

    public int SelectedIndex
    {
      get { return selectedIndex; }
      set
      {
        // The value is not checked against the count; GetFilterAt with an out-of-range index
        // throws.
        selectedIndex = value;
        PropertyChanged(this, new PropertyChangedEventArgs("SelectedIndex"));
      }
    }
  }
}
