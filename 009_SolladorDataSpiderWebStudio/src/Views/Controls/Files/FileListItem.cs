/*
 * Represents one file-system entry as a list row that can be renamed and selected. The base class
 * guards Name: empty or unchanged values are ignored. Otherwise the new name may be checked by the
 * file-name validator and against sibling names supplied by the subclass, throwing
 * ValidationException before any state changes; only then do Renamed and PropertyChanged fire, in
 * that order. FileListItem wraps an Entry and its owning FileListViewModel, reads its display
 * values from the entry, and answers the duplication check from the view model's Names.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.WebStudio.Models;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Files
{
  public abstract class FileListItemBase : IFileListItem, INotifyPropertyChanged
  {
    private string name;

    /// <summary>
    /// Both events start with an empty delegate, so raising them needs no null check even with no
    /// subscribers.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged = delegate { };
    public event ValueChangedEventHandler<string> Renamed = delegate { };

    public abstract DateTime? Modified { get; }
    public abstract string SystemDescription { get; }

    /// <summary>
    /// Consulted only while validation is enabled; returning true makes the Name setter throw and
    /// keeps the old name.
    /// </summary>
    protected abstract bool ContainsDuplication(string name);

    public string Name
    {
      get
      {
        return name;
      }
      set
      {
        // A null or empty value is dropped silently instead of rejected, and repeating the current
        // name raises no events.
        if (string.IsNullOrEmpty(value) || Name == value) return;

        // Validation runs before assignment, so a thrown ValidationException leaves the name
        // unchanged and raises no events.
        if (AllowValidation) CheckFileName(value);

        string oldValue = name;
        name = value;
        NotifyRenamed(oldValue, value);
        NotifyPropertyChanged("Name");
      }
    }

    private void CheckFileName(string name)
    {
      ValidationResult result = FileNameValidator.ValidateFileName(name);
      if (result != ValidationResult.Success) throw new ValidationException(result.ErrorMessage);
      if (ContainsDuplication(name)) throw new ValidationException(ControlsStrings.DuplicateNameErrorMessage);
    }

    protected virtual void NotifyRenamed(string oldName, string newName)
    {
      Renamed(this, new ValueChangedEventArgs<string>(oldName, newName));
    }

    protected virtual void NotifyPropertyChanged(string propertyName)
    {
      PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    protected bool AllowValidation { get; set; } = true;
  }

  public class FileListItem : FileListItemBase, IEntry
  {
    private readonly FileListViewModel model;
    private readonly Entry entry;
    private bool selected;

    public event ValueChangedEventHandler<bool> IsSelectedChanged = delegate { };

    /// <summary>
    /// Leaves model and entry unset; the entry-backed members and the duplication check rely on the
    /// other constructor.
    /// </summary>
    public FileListItem()
    {
    }

    public FileListItem(FileListViewModel model, Entry entry)
    {
      // Disable validation if Name is set in constructor.
      AllowValidation = false;

      this.model = model;
      this.entry = entry;
      // Goes through the Name setter, so Renamed fires with a null old name; an empty entry name
      // leaves Name null.
      this.Name = entry.Name;

      // From here on, renames of root directories and drives skip both the format check and the
      // duplicate check.
      AllowValidation = !(EntryUtil.IsRootDirectory(entry) || EntryUtil.IsDrive(entry));
    }

    public bool IsSelected
    {
      get
      {
        return selected;
      }

      set
      {
        // Same guard as Name: no events when the selection state does not actually change.
        if (value == selected) return;

        bool oldValue = selected;
        selected = value;

        NotifyIsSelectedChanged(oldValue, value);
        NotifyPropertyChanged("IsSelected");
      }
    }

    public override DateTime? Modified
    {
      get
      {
        // A stored time of 0 means no modification time and maps to null instead of a converted
        // DateTime.
        long time = this.entry.EntryInfo.Modified;
        return time != 0 ? (DateTime?)DateTimeUtil.FromJavaTime(time) : null;
      }
    }

    public string ImageUri
    {
      get
      {
        return this.entry.ImageUri;
      }
    }

    public string Path
    {
      get
      {
        return this.entry.EntryInfo.Path;
      }
    }

    public string Lock
    {
      get
      {
        return entry.EntryInfo.Lock;
      }
    }

    public long? Size
    {
      get
      {
        return entry.EntryInfo.Size;
      }
    }

    public string Type
    {
      get
      {
        return entry.EntryInfo.Type;
      }
    }

    public string Mode
    {
      get
      {
        return FilePermission.ToString(entry.EntryInfo.Mode);
      }
    }

    public bool IsDirectory
    {
      get
      {
        // Directory status comes from the entry's runtime type, not from EntryInfo.Type.
        return entry is Directory;
      }
    }

    public override string SystemDescription
    {
      get
      {
        return "DSFile";
      }
    }

    /// <summary>
    /// Compares with ordinal, case-sensitive ==. The item's own current name is also in the list,
    /// but the setter has already returned on an unchanged name. Example: siblings "a" and "b",
    /// renaming "a" to "b" returns true.
    /// </summary>
    protected override bool ContainsDuplication(string name)
    {
      foreach (string entryName in this.model.Names)
      {
        if (entryName == name) return true;
      }
      return false;
    }

    private void NotifyIsSelectedChanged(bool oldValue, bool newValue)
    {
      IsSelectedChanged(this, new ValueChangedEventArgs<bool>(oldValue, newValue));
    }
  }
}
