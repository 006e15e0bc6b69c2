/*
 * Edits the repository database test-connect settings, a retry count and an interval. The
 * constructor gets the database service, makes a TestConnectConfig, hooks validation results to
 * CanApply, and asks the service for the stored values, which the callback writes into the config.
 * Update sends the edited values back and raises UpdateCompleted when the service answers.
 * TestConnectConfig checks each value against its data-annotation rules on assignment and reports
 * changes to bindings.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.RepositoryDB;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
  public class TestConnectConfigViewModel : StudioBaseViewModel
  {
    public event EventHandler UpdateCompleted = (sender, e) => { };
    
    public TestConnectConfigViewModel(StudioContext context) : base(context)
    {
      databaseService = context.GetService<IDatabaseService>();
      config = new TestConnectConfig();
      validationService = new ValidationService();
      // This is hooked before the stored values are requested, so CanApply follows every
      // validation run from the first one.
      validationService.ValidationExecuted += OnValidationExecuted;
      // The callback writes count before interval, and each assignment passes through the
      // property's validation and change notification.
      databaseService.GetTestConnectConfig((count, interval) =>
        {
          config.Count = count;
          config.Interval = interval;
        });
    }

    public TestConnectConfig Config
    {
      get { return config; }
    }

    public ValidationService ValidationService
    {
      get { return validationService; }
    }

    public bool CanEdit
    {
      // Only a root login user may edit, and the value is read from the context on each get rather
      // than cached.
      get { return Studio.StudioContext.LoginUser.IsRoot; }
    }

    public bool CanApply
    {
      get { return canApply; }
      set
      {
        canApply = value;
        NotifyPropertyChanged("CanApply");
      }
    }

    public void Update()
    {
      // Apply is turned off while the update is in flight. It is turned back on only when the next
      // validation run finds no errors.
      CanApply = false;
      // The current config values are read when Update is called. Edits made after this call are
      // not part of this request.
      databaseService.UpdateTestConnectConfig(config.Count, config.Interval, () => { UpdateCompleted(this, EventArgs.Empty); });
    }

    private void OnValidationExecuted(object sender, EventArgs e)
    {
      CanApply = !validationService.HasErrors;
    }
    
    private readonly IDatabaseService databaseService;
    private readonly TestConnectConfig config;
    private readonly ValidationService validationService;
    private bool canApply;
  }

  public class TestConnectConfig : INotifyPropertyChanged
  {
    [Required(ErrorMessageResourceType = typeof(RepositoryDBStrings), ErrorMessageResourceName = "RetryIntervalRequiredErrorMessage")]
    [Range(0, long.MaxValue, ErrorMessageResourceType = typeof(RepositoryDBStrings), ErrorMessageResourceName = "NotLongErrorMessage")]
    public long Interval
    {
      get { return interval; }
      set
      {
        // The value is checked before it is stored. With Range(0, long.MaxValue), an interval of 0
        // passes and -5 fails.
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
    /// An empty handler is always attached, so raising the event never needs a null check.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
    
    private void NotifyPropertyChanged(string propertyName)
    {
      PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    private int count;
    private long interval;
  }
}
