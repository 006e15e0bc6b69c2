/*
 * Event data for a file-chooser approval, carrying the chosen path together with the character set
 * name selected when the event was raised.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views.Controls.FileChooser
{
  public class ApproveEventArgs : EventArgs
  {
    private readonly string path;
    private readonly string charset;
    public ApproveEventArgs(string path, string charset)
    {
      this.path = path;
      this.charset = charset;
    }

    public string Path
    {
      get { return path; }
    }

    public string Charset
    {
      get { return charset; }
    }

  }
}
