/*
 * Supplies binding data for the scripts of one service. ScriptInfoViewModel loads ScriptInfo
 * records through IServiceService when given a service name, wraps each in a ScriptViewModel and
 * tracks the selected one by index. The selection drives CompileErrorMessageOpacity, which shows
 * the message only for a script in Warning status. ScriptViewModel maps its status to an icon path
 * and raises PropertyChanged for its display fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Services.Property {
  public class ScriptInfoViewModel : StudioBaseViewModel {

    private ScriptViewModel[] scripts;
    private ScriptViewModel selected;

    /// <summary>
    /// Index value meaning no script is selected; setting Index to it clears Selected.
    /// </summary>
    public const int IndexScriptNotSelected = -1;

    private int index = IndexScriptNotSelected;

    public ScriptInfoViewModel(StudioContext context)
      : this(context, null) {
    }

    public ScriptInfoViewModel(StudioContext context, string serviceName)
      : base(context) {

      // Without a name nothing is requested and Scripts stays null until SetScripts is called;
      // with one, Scripts is filled when the callback runs.
      if (!string.IsNullOrEmpty(serviceName)) {
        context.GetService<IServiceService>().GetScriptInfos(serviceName, delegate(ScriptInfo[] infos) {
          SetScripts(infos);
        });
      }
    }

    /// <summary>
    /// Replaces the whole array and raises one notification; Index and Selected are not reset.
    /// </summary>
    public void SetScripts(IEnumerable<ScriptInfo> scriptList) {
      Scripts = scriptList.Select(scriptInfo => new ScriptViewModel(scriptInfo)).ToArray();
    }

    public ScriptViewModel[] Scripts {
      get {
        return (this.scripts);
      }
      set {
        this.scripts = value;
        NotifyPropertyChanged("Scripts");
      }
    }

    public int Index {
      get {
        return (this.index);
      }
      // Any value other than -1 indexes scripts directly, so it must lie within 0 to Length-1 of
      // the current array or an IndexOutOfRangeException is thrown; e.g. Index 2 needs at least
      // three scripts.
      set {
        this.index = value;
        NotifyPropertyChanged("Index");

        if (this.index == IndexScriptNotSelected) {
          this.Selected = null;
        }
        else {
          this.Selected = this.scripts[this.index];
        }
      }
    }

    public ScriptViewModel Selected {
      get {
        return (this.selected);
      }
      set {
        this.selected = value;
        NotifyPropertyChanged("Selected");
        // Opacity is derived from the selected script, so it is notified whenever the selection
        // changes.
        NotifyPropertyChanged("CompileErrorMessageOpacity");
      }
    }

    /// <summary>
    /// 1 only for a selected script in Warning status; 0 when nothing is selected or for any other
    /// status.
    /// </summary>
    public double CompileErrorMessageOpacity {
      get {
        if (this.selected==null) {
          return 0;
        }

        if (this.selected.Status == Status.Warning) {
          return 1;
        }
        return 0;
      }
    }

  }

  public class ScriptViewModel : INotifyPropertyChanged {

    /// <summary>
    /// The empty default handler lets NotifyPropertyChanged invoke the event without a null check.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged = delegate { };

    private Status status;
    private string imageUri;
    private string name;
    private string version;
    private DateTime? modified;

    public ScriptViewModel(ScriptInfo script) {
      Assert.NotNull(script, "ScriptInfo");
      // Setting Status first also sets ImageUri to the normal icon.
      Status = Status.Normal;
      Name = script.Name;
      Version = script.Version;
      // Converts the script's Java-style timestamp with DateTimeUtil.FromJavaTime.
      Modified = DateTimeUtil.FromJavaTime(script.Modified);
    }

    public Status Status {
      get {
        return status;
      }
      // No PropertyChanged is raised for Status itself; the change shows through the ImageUri
      // notification from OnStatusChanged.
      set {
        status = value;
        OnStatusChanged();
      }
    }

    public string ImageUri {
      get {
        return imageUri;
      }
      set {
        imageUri = value;
        NotifyPropertyChanged("ImageUri");
      }
    }

    public string Name {
      get {
        return name;
      }
      set {
        name = value;
        NotifyPropertyChanged("Name");
      }
    }

    public string Version {
      get {
        return version;
      }
      set {
        version = value;
        NotifyPropertyChanged("Version");
      }
    }

    public DateTime? Modified {
      get {
        return modified;
      }
      set {
        modified = value;
        NotifyPropertyChanged("Modified");
      }
    }

    /// <summary>
    /// Maps each of the five handled statuses to its small icon path; any other value throws
    /// ArgumentException after status has already been assigned.
    /// </summary>
    private void OnStatusChanged() {
      switch (status) {
        case Status.Normal:
          ImageUri = "/images/designer/Script_small.png";
          break;
        case Status.Added:
          ImageUri = "/images/designer/Script_added_small.png";
          break;
        case Status.Updated:
          ImageUri = "/images/designer/Script_updated_small.png";
          break;
        case Status.Deleted:
          ImageUri = "/images/designer/Script_deleted_small.png";
          break;
        case Status.Warning:
          ImageUri = "/images/designer/Script_warning_small.png";
          break;
        default:
          throw new ArgumentException(String.Format("Unknown Status: {0}", status));
      }
    }

    private void NotifyPropertyChanged(string propertyName) {
      PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
