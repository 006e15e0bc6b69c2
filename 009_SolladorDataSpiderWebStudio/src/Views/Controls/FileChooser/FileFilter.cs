/*
 * Decides which file entries a chooser lists, by default through a case-insensitive match of the
 * text after the last dot against a set of extensions. Accept is a replaceable predicate, and the
 * shared AcceptAllFilter swaps it for AcceptAll.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Resources.Controls;

namespace Sollador.DataSpider.WebStudio.Views.Controls.FileChooser
{
  public class FileFilter
  {
    private readonly string[] extensions;
    private readonly string description;

    public FileFilter(string[] extensions, string description)
    {
      this.extensions = extensions;
      this.description = description;
      Accept = AcceptByFileExtensions;
    }

    public Predicate<Entry> Accept { get; set;}

    public string[] FileExtensions
    {
      get { return extensions; }
    }

    public string Description
    {
      get { return description; }
    }

    public static FileFilter AcceptAllFilter
    {
      get { return acceptAllFilter; }
    }

    public bool AcceptByFileExtensions(Entry entry)
    {
      // A null or empty extension list accepts every entry.
      if (FileExtensions == null || FileExtensions.Length == 0) return true;
      var name = entry.Name;
      // Only the part after the last dot counts: report.tar.GZ yields GZ, which matches gz; a name
      // without a dot is rejected.
      var index = name.LastIndexOf(".");
      if (index != -1)
      {
        var extension = name.Substring(index + 1);
        foreach (var ex in FileExtensions)
        {
          if (extension.ToLower() == ex.ToLower()) return true;
        }
      }
      return false;
    }

    public static bool AcceptAll(Entry entry)
    {
      return true;
    }

    private static readonly FileFilter acceptAllFilter = new FileFilter(
      null, ControlsStrings.AcceptAllLabel){Accept = AcceptAll};
  }
}
