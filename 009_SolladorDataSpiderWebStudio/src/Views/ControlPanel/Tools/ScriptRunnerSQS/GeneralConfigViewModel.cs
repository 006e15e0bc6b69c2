/*
 * Backs the SQS script runner general settings, which are an enable flag, AWS access and secret
 * keys, region, and polling queue name. The constructor runs Initialize as a continuation: it
 * first loads the region list, then loads the saved config into the properties through Refresh,
 * and only then clears IsInitializing. Until that flag is cleared, setters skip validation, so the
 * blank starting values raise no errors. configModel keeps the last loaded or saved config, and
 * HasChanges compares the properties against it. ApplyChanges and TestConnect both build a fresh
 * model from the current property values and send it to the script runner service. Most setters
 * also re-notify the Apply command and CanExecuteTestConnect, so the buttons follow each edit.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.ScriptRunnerSQS;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.ScriptRunnerSQS;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Util;
using System.Windows.Input;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.ScriptRunnerSQS
{
  public class GeneralConfigViewModel : StudioBaseViewModel
  {
    public event EventHandler UpdateCompleted = (sender, e) => { };
    public event EventHandler<TestConnectCompletedEventArgs> TestConnectCompleted = (sender, e) => { };

    public GeneralConfigViewModel(StudioContext studioContext) : base(studioContext)
    {
      scriptRunnerSQSService = studioContext.GetService<IScriptRunnerSQSService>();
      applyCommand = new ApplyCommand(this);
      validationService = new ValidationService();
      Continuation.Invoke(Initialize);
    }

    public ValidationService ValidationService
    {
      get { return validationService; }
    }

    public ICommand ApplyCommand
    {
      get { return applyCommand; }
    }

    public bool IsLoginUserRoot
    {
      get { return Studio.StudioContext.LoginUser.IsRoot; }
    }

    public bool IsEnabled
    {
      get { return isEnabled; }
      set
      {
        isEnabled = value;
        NotifyPropertyChanged("IsEnabled");
        // Changing IsEnabled changes both CanEditConfig and the validation rule in the text
        // setters, so both dependent notifications are raised here.
        NotifyCanEditConfigChanged();
        NotifyCanExecuteChanged();
      }
    }

    [Required(ErrorMessageResourceType = typeof(ScriptRunnerSQSStrings), ErrorMessageResourceName = "AwsAccessKeyValidatorMessage")]
    public string AwsAccessKey
    {
      get { return awsAccessKey; }
      set
      {
        // Checks run only after loading has finished and while the runner is enabled. A disabled
        // config may therefore hold an empty key without error.
        if (!IsInitializing && IsEnabled)
        {
          ValidationUtil.ValidateProperty(this, value, "AwsAccessKey");
        }
        awsAccessKey = value;
        NotifyPropertyChanged("AwsAccessKey");
        NotifyCanExecuteChanged();
      }
    }

    [Required(ErrorMessageResourceType = typeof(ScriptRunnerSQSStrings), ErrorMessageResourceName = "AwsSecretKeyValidatorMessage")]
    public string AwsSecretKey
    {
      get { return awsSecretKey; }
      set
      {
        if (!IsInitializing && IsEnabled)
        {
          ValidationUtil.ValidateProperty(this, value, "AwsSecretKey");
        }
        awsSecretKey = value;
        NotifyPropertyChanged("AwsSecretKey");
        NotifyCanExecuteChanged();
      }
    }

    public AwsRegion AwsRegion
    {
      get { return awsRegion; }
      set
      {
        awsRegion = value;
        NotifyPropertyChanged("AwsRegion");
        NotifyCanExecuteChanged();
      }
    }

    [Required(ErrorMessageResourceType = typeof(ScriptRunnerSQSStrings), ErrorMessageResourceName = "PollingQueueNameValidatorMessage")]
    public string PollingQueueName
    {
      get { return pollingQueueName; }
      set
      {
        if (!IsInitializing && IsEnabled)
        {
          ValidationUtil.ValidateProperty(this, value, "PollingQueueName");
        }
        pollingQueueName = value;
        NotifyPropertyChanged("PollingQueueName");
        NotifyCanExecuteChanged();
      }
    }

    public System.Collections.Generic.IEnumerable<AwsRegion> AwsRegions
    {
      get { return awsRegionList; }
    }

    public bool HasChanges
    {
      get
      {
        // With no loaded config there is nothing to compare against, so this reports no changes.
        if (configModel == null)
        {
          return false;
        }
        if (IsEnabled != configModel.IsEnabled)
        {
          return true;
        }
        if (AwsAccessKey != configModel.AwsAccessKey)
        {
          return true;
        }
        if (AwsSecretKey != configModel.AwsSecretKey)
        {
          return true;
        }
        // A null region is not counted as a change. For example, if the region is null and every
        // other field matches, the result is false.
        if (AwsRegion != null && AwsRegion.Code != configModel.AwsRegionCode)
        {
          return true;
        }
        if (PollingQueueName != configModel.PollingQueueName)
        {
          return true;
        }
        return false;
      }
    }

    public bool IsValid
    {
      get
      {
        // This reads errors already recorded by the validation service, so it is current only
        // after a setter check or a Validate call has run.
        return validationService.GetErrors("AwsAccessKey").Count == 0 && validationService.GetErrors("AwsSecretKey").Count == 0 && validationService.GetErrors("PollingQueueName").Count == 0;
      }
    }

    public bool CanEditConfig
    {
      get { return IsLoginUserRoot && IsEnabled; }
    }

    public bool CanExecuteTestConnect
    {
      // Test Connect needs a root user, an enabled runner, and no recorded errors on the three
      // required text fields.
      get { return CanEditConfig && IsValid; }
    }

    public bool IsInitializing
    {
      get { return isInitializing; }
      set { isInitializing = value; }
    }

    private System.Collections.IEnumerator Initialize(Continuation continuation)
    {
      scriptRunnerSQSService.GetAwsRegions(awsRegions =>
      {
        foreach (AwsRegion region in awsRegions)
        {
          awsRegionList.Add(region);
        }
        // DoNext is called only after every region has been added, so the config step below always
        // finds the list filled.
        continuation.DoNext();
      });
      yield return 0;
      scriptRunnerSQSService.LoadConfig(configModel =>
                                        {
                                          Refresh(configModel);
                                          // The flag is cleared after Refresh, so the setters
                                          // called by that first Refresh skip validation.
                                          isInitializing = false;
                                          continuation.DoNext();
                                        });
      yield return 0;
    }

    public void ApplyChanges()
    {
      ScriptRunnerSQSConfigModel newConfigModel = createConfigModel();
      scriptRunnerSQSService.UpdateConfig(newConfigModel, response =>
                                                          {
                                                            // Refreshing with the model just sent makes it the
                                                            // new baseline, so HasChanges turns false once the
                                                            // save is confirmed.
                                                            Refresh(newConfigModel);
                                                            UpdateCompleted(this, EventArgs.Empty);
                                                          });
    }

    public void Validate()
    {
      validationService.Validate();
      // Validation must run before notifying, because CanExecuteTestConnect and the Apply command
      // read the errors it records.
      NotifyCanExecuteChanged();
    }

    public void NotifyCanExecuteChanged()
    {
      applyCommand.NotifyCanExecuteChanged();
      NotifyPropertyChanged("CanExecuteTestConnect");
    }

    public void NotifyCanEditConfigChanged()
    {
      NotifyPropertyChanged("CanEditConfig");
    }

    public void TestConnect()
    {
      scriptRunnerSQSService.TestConnect(createConfigModel(), result =>
        TestConnectCompleted(this, new TestConnectCompletedEventArgs(result)));
    }

    private ScriptRunnerSQSConfigModel createConfigModel()
    {
      return new ScriptRunnerSQSConfigModel()
             {
               IsEnabled = IsEnabled,
               AwsAccessKey = AwsAccessKey,
               AwsSecretKey = AwsSecretKey,
               AwsRegionCode = AwsRegion.Code,
               PollingQueueName = PollingQueueName
             };
    }

    private void Refresh(ScriptRunnerSQSConfigModel configModel)
    {
      this.configModel = configModel;
      // IsEnabled is assigned before the text fields, because their setters check it to decide
      // whether to validate.
      IsEnabled = configModel.IsEnabled;
      AwsAccessKey = configModel.AwsAccessKey;
      AwsSecretKey = configModel.AwsSecretKey;
      // A saved region code with no match in the list, such as a code the service no longer
      // returns, falls back to the first listed region. That fallback needs at least one region in
      // the list.
      AwsRegion = ArrayUtil.Find(awsRegionList, region => region.Code == configModel.AwsRegionCode);
      if (AwsRegion == null)
      {
        AwsRegion = awsRegionList[0];
      }
      PollingQueueName = configModel.PollingQueueName;
    }

    private readonly IScriptRunnerSQSService scriptRunnerSQSService;
    private readonly ApplyCommand applyCommand;
    private readonly ObservableCollection<AwsRegion> awsRegionList = new ObservableCollection<AwsRegion>();
    private readonly ValidationService validationService;
    private ScriptRunnerSQSConfigModel configModel;
    private bool isEnabled;
    /// <summary>
    /// This starts true, so assignments made before Initialize finishes skip validation.
    /// </summary>
    private bool isInitializing = true;
    private string awsAccessKey;
    private string awsSecretKey;
    private AwsRegion awsRegion;
    private string pollingQueueName;
  }
}
