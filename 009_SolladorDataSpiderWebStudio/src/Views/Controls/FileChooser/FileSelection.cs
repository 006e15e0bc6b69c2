/*
 * Holds the selected file and the name text shown for it. Name can also be set on its own, so it
 * may differ from File; Approve uses Name.
 */
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Views.Controls.Files;

namespace Sollador.DataSpider.WebStudio.Views.Controls.FileChooser
{
  public class FileSelection : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged = delegate { };
    private string name = string.Empty;
    private FileListItem file;

    public void SetFile(FileListItem file)
    {
      this.file = file;
      // Goes through the Name setter so listeners see the change.
      Name = file.Name;
    }

    public string Name
    {
      get { return name; }
      set
      {
        name = value;
        PropertyChanged(this, new PropertyChangedEventArgs("Name"));
      }
    }

    public FileListItem File
    {
      get { return file; }
    }
  }
}
