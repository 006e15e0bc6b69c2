/*
 * Holds two view-model types for the repository database tool: ReconnectConfig, a bindable pair of
 * retry count and interval values that are checked on every assignment, and
 * RepositoryDBMainViewModel, which builds one AvailabilityPanelViewModel from the shared studio
 * context and exposes it for binding.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.RepositoryDB;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
  public class ReconnectConfig : INotifyPropertyChanged
  {
    /// <summary>
    /// Range starts at 0, so a negative interval such as -1 fails validation with the NotLong
    /// message, while zero is accepted.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(RepositoryDBStrings), ErrorMessageResourceName = "RetryIntervalRequiredErrorMessage")]
    [Range(0, long.MaxValue, ErrorMessageResourceType = typeof(RepositoryDBStrings), ErrorMessageResourceName = "NotLongErrorMessage")]
    public long Interval
    {
      get { return interval; }
      set
      {
        // Validation runs before the field is written, so if ValidateProperty rejects a value by
        // throwing, the old interval stays and no change notification is raised.
        ValidationUtil.ValidateProperty(this, value, "Interval");
        interval = value;
        NotifyPropertyChanged("Interval");
      }
    }

    [Required(ErrorMessageResourceType = typeof(RepositoryDBStrings), ErrorMessageResourceName = "RetryCountRequiredErrorMessage")]
    [Range(0, int.MaxValue, ErrorMessageResourceType = typeof(RepositoryDBStrings), ErrorMessageResourceName = "NotIntErrorMessage")]
    public int Count
    {
      get { return count; }
      set
      {
        ValidationUtil.ValidateProperty(this, value, "Count");
        count = value;
        NotifyPropertyChanged("Count");
      }
    }

    /// <summary>
    /// The empty default handler lets NotifyPropertyChanged raise the event with no null check,
    /// even when nothing is subscribed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
    
    private void  NotifyPropertyChanged(string propertyName)
    {
      PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
    
    private int count;
    private long interval;
  }

  public class RepositoryDBMainViewModel : StudioBaseViewModel
  {
    public RepositoryDBMainViewModel(StudioContext studioContext) : base(studioContext)
    {
      // The child view model gets the same studio context, so both read the same services.
      availabilityPanelViewModel = new AvailabilityPanelViewModel(studioContext);
    }

    public AvailabilityPanelViewModel AvailabilityPanelViewModel
    {
      get { return availabilityPanelViewModel; }
    }

    private readonly AvailabilityPanelViewModel availabilityPanelViewModel;
  }
}
