/*
 * Edits the FTP server's general settings and saves them through IFTPServerService, with
 * ApplyCommand as the save action. LoadConfig fetches the stored configuration, and Refresh copies
 * it into the properties while keeping it as the baseline that HasChanges compares against. Range
 * checks in the setters throw ValidationException before the field is assigned. The passive port
 * from/to ordering is a cross-field check kept in passivePortErrorMessage and reported through
 * INotifyDataErrorInfo. ApplyCommand allows saving only for a root login user, with every field
 * valid and something changed, and listeners re-query it when Validate or Refresh calls
 * NotifyCanExecuteChanged. After a save, the saved model becomes the new baseline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.WebStudio.Models.FTPServer;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.FTPServer;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.FTPServer
{
    public class GeneralConfigViewModel : StudioBaseViewModel, INotifyDataErrorInfo
    {
        #region Constructors

        /// <summary>
        /// The ValidationService created here is exposed through ValidationService, and the
        /// Is*Valid properties read per-property errors from it.
        /// </summary>
        public GeneralConfigViewModel(StudioContext studioContext)
            : base(studioContext)
        {
            this.ftpServerService = studioContext.GetService<IFTPServerService>();
            this.applyCommand = new ApplyCommand(this);
            this.validationService = new ValidationService();
        }

        #endregion

        #region INotifyDataErrorInfo

        /// <summary>
        /// Ignores propertyName: while a passive port ordering error exists, the same message is
        /// returned for every property. Because this is an iterator, HasErrors is checked only when
        /// the result is enumerated.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (HasErrors)
            {
                yield return this.passivePortErrorMessage;
            }
        }

        #endregion

        #region Properties

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = (sender, e) => { };
        public event EventHandler ChangeSaved = (sender, e) => { };

        public ValidationService ValidationService
        {
            get { return this.validationService; }
        }

        /// <summary>
        /// Reflects only the passive port ordering check; out-of-range values are rejected by
        /// exceptions in the setters and do not show here.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                return this.passivePortErrorMessage != null;
            }
        }

        /// <summary>
        /// True from construction until the end of the first Refresh, and again during each
        /// Refresh. While it is true, the passive port setters skip their checks as values are
        /// loaded one by one.
        /// </summary>
        public bool IsInitializing
        {
            get { return this.isInitializing; }
            set { this.isInitializing = value; }
        }

        public bool IsStartOptionEnabled
        {
            get { return isStartOptionEnabled; }
            set
            {
                this.isStartOptionEnabled = value;
                NotifyPropertyChanged("IsStartOptionEnabled");
            }
        }

        /// <summary>
        /// Accepts 1 to 65535 inclusive; any other value throws before portNo is assigned.
        /// </summary>
        public int PortNo
        {
            get { return portNo; }
            set
            {
                ValidatePortValue(value);
                this.portNo = value;
                NotifyPropertyChanged("PortNo");
            }
        }

        public int IdleTimeout
        {
            get { return idleTimeout; }
            set
            {
                // ValidateIntValue rejects only negative numbers, so 0 is accepted.
                ValidateIntValue(value);
                this.idleTimeout = value;
                NotifyPropertyChanged("IdleTimeout");
            }
        }

        public int ActiveModeLocalPortNo
        {
            get { return activeModeLocalPortNo; }
            set
            {
                ValidatePortValue(value);
                this.activeModeLocalPortNo = value;
                NotifyPropertyChanged("ActiveModeLocalPortNo");
            }
        }

        /// <summary>
        /// Raises change notification for IsPassiveModePortAutoAssigned, the bool view of this
        /// option, not for this property's own name.
        /// </summary>
        public PassivePortOption PassivePortOption
        {
            get { return this.passivePortOption; }
            set
            {
                this.passivePortOption = value;
                NotifyPropertyChanged("IsPassiveModePortAutoAssigned");
            }
        }

        public bool IsPassiveModePortAutoAssigned
        {
            get { return this.PassivePortOption == PassivePortOption.Auto; }
            set { this.PassivePortOption = value ? PassivePortOption.Auto : PassivePortOption.Manual; }
        }

        /// <summary>
        /// Outside loading and in Manual mode, the new value is checked as a port and against the
        /// current upper bound. For example, From 6000 with To 5000 sets the ordering error, and
        /// From 5000 with To 6000 clears it.
        /// </summary>
        public int PassiveModeLocalPortFromNo
        {
            get { return passiveModeLocalPortFromNo; }
            set
            {
                if (!IsInitializing && !IsPassiveModePortAutoAssigned)
                {
                    ValidatePortValue(value);
                    ValidatePassivePortValue(value, PassiveModeLocalPortToNo);
                }

                this.passiveModeLocalPortFromNo = value;
                NotifyPropertyChanged("PassiveModeLocalPortFromNo");
            }
        }

        /// <summary>
        /// Mirrors the from setter by passing the stored lower bound with the new upper value, so
        /// editing either end re-evaluates the same ordering error.
        /// </summary>
        public int PassiveModeLocalPortToNo
        {
            get { return passiveModeLocalPortToNo; }
            set
            {
                if (!IsInitializing && !this.IsPassiveModePortAutoAssigned)
                {
                    ValidatePortValue(value);
                    ValidatePassivePortValue(PassiveModeLocalPortFromNo, value);
                }

                this.passiveModeLocalPortToNo = value;
                NotifyPropertyChanged("PassiveModeLocalPortToNo");
            }
        }

        public int MaxLogins
        {
            get { return maxLogins; }
            set
            {
                ValidateIntValue(value);
                this.maxLogins = value;
                NotifyPropertyChanged("MaxLogins");
            }
        }

        public bool IsAnonymousLoginEnabled
        {
            get { return isAnonymousLoginEnabled; }
            set
            {
                this.isAnonymousLoginEnabled = value;
                NotifyPropertyChanged("IsAnonymousLoginEnabled");
            }
        }

        /// <summary>
        /// The range check applies only while anonymous login is enabled, so a disabled section can
        /// hold any value.
        /// </summary>
        public int MaxAnonymousLogins
        {
            get { return maxAnonymousLogins; }
            set
            {
                if (this.isAnonymousLoginEnabled)
                {
                    ValidateIntValue(value);
                }

                this.maxAnonymousLogins = value;
                NotifyPropertyChanged("MaxAnonymousLogins");
            }
        }

        public ICommand ApplyCommand
        {
            get { return this.applyCommand; }
        }

        /// <summary>
        /// These read per-property errors from ValidationService; a property counts as valid when
        /// it has none.
        /// </summary>
        public bool IsPortValid
        {
            get { return validationService.GetErrors("PortNo").Count == 0; }
        }

        public bool IsIdleTimeoutValid
        {
            get { return validationService.GetErrors("IdleTimeout").Count == 0; }
        }

        public bool IsActivePortValid
        {
            get { return validationService.GetErrors("ActiveModeLocalPortNo").Count == 0; }
        }

        /// <summary>
        /// In Auto mode the range is not used, so it always counts as valid. Otherwise the ordering
        /// error makes both ends invalid as well.
        /// </summary>
        public bool IsPassivePortFromValid
        {
            get
            {
                if (IsPassiveModePortAutoAssigned)
                {
                    return true;
                }

                return !this.HasErrors && validationService.GetErrors("PassiveModeLocalPortFromNo").Count == 0;
            }
        }

        public bool IsPassivePortToValid
        {
            get
            {
                if (IsPassiveModePortAutoAssigned)
                {
                    return true;
                }

                return !this.HasErrors && validationService.GetErrors("PassiveModeLocalPortToNo").Count == 0;
            }
        }

        public bool IsMaxLoninsValid
        {
            get { return validationService.GetErrors("MaxLogins").Count == 0; }
        }

        /// <summary>
        /// A disabled anonymous login never blocks Apply, whatever the count holds.
        /// </summary>
        public bool IsMaxAnonymousLoginsValid
        {
            get
            {
                if (!IsAnonymousLoginEnabled)
                {
                    return true;
                }

                return validationService.GetErrors("MaxAnonymousLogins").Count == 0;
            }
        }

        public bool IsLoginUserRoot
        {
            get { return Studio.StudioContext.LoginUser.IsRoot; }
        }

        /// <summary>
        /// Returns false until a configuration has been loaded. Fields hidden by the current
        /// options are not compared: the passive range only in Manual mode, and the anonymous count
        /// only when anonymous login is enabled. So changing From while Auto is selected counts as
        /// no change.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                if (orginalConfigModel == null)
                {
                    return false;
                }

                if (IsStartOptionEnabled != orginalConfigModel.IsStartOptionEnabled)
                {
                    return true;
                }

                if (PortNo != orginalConfigModel.PortNo)
                {
                    return true;
                }

                if (IdleTimeout != orginalConfigModel.IdleTimeout)
                {
                    return true;
                }

                if (ActiveModeLocalPortNo != orginalConfigModel.ActiveModeLocalPortNo)
                {
                    return true;
                }

                if (PassivePortOption != orginalConfigModel.PassivePortOption)
                {
                    return true;
                }

                if (PassivePortOption == PassivePortOption.Manual)
                {
                    if (PassiveModeLocalPortFromNo != orginalConfigModel.PassiveModeLocalPortFromNo || 
                        PassiveModeLocalPortToNo != orginalConfigModel.PassiveModeLocalPortToNo)
                    {
                        return true;
                    }
                }

                if (MaxLogins != orginalConfigModel.MaxLogins)
                {
                    return true;
                }

                if (IsAnonymousLoginEnabled != orginalConfigModel.IsAnonymousLoginEnabled)
                {
                    return true;
                }

                if (IsAnonymousLoginEnabled && 
                    MaxAnonymousLogins != orginalConfigModel.MaxAnonymousLogins)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The service callback passes the loaded model to Refresh, which makes it the baseline for
        /// HasChanges.
        /// </summary>
        public void LoadConfig()
        {
            this.ftpServerService.LoadConfig(configModel => Refresh(configModel));
        }

        /// <summary>
        /// Runs the ValidationService checks, then lets ApplyCommand re-query CanExecute.
        /// </summary>
        public void Validate()
        {
            this.validationService.Validate();
            NotifyCanExecuteChanged();
        }

        public void NotifyCanExecuteChanged()
        {
            this.applyCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Fields not in use are copied from the baseline so they are stored unchanged: the passive
        /// range in Auto mode, and the anonymous count when anonymous login is disabled. Through
        /// ApplyCommand this runs only after a load, because HasChanges is false while
        /// orginalConfigModel, which this method reads, is null.
        /// </summary>
        public void ApplyChanges()
        {
            var newConfig = new FTPConfigModel
            {
                IsStartOptionEnabled = IsStartOptionEnabled,
                PortNo = PortNo,
                IdleTimeout = IdleTimeout,
                ActiveModeLocalPortNo = ActiveModeLocalPortNo,
                PassivePortOption = PassivePortOption,
                MaxLogins = MaxLogins,
                IsAnonymousLoginEnabled = IsAnonymousLoginEnabled
            };

            switch (PassivePortOption)
            {
                case PassivePortOption.Manual:
                    newConfig.PassiveModeLocalPortFromNo = PassiveModeLocalPortFromNo;
                    newConfig.PassiveModeLocalPortToNo = PassiveModeLocalPortToNo;
                    break;

                case PassivePortOption.Auto:
                    newConfig.PassiveModeLocalPortFromNo = orginalConfigModel.PassiveModeLocalPortFromNo;
                    newConfig.PassiveModeLocalPortToNo = orginalConfigModel.PassiveModeLocalPortToNo;
                    break;
            }

            newConfig.MaxAnonymousLogins = IsAnonymousLoginEnabled ? MaxAnonymousLogins : orginalConfigModel.MaxAnonymousLogins;

            // On success the submitted model becomes the new baseline, so HasChanges turns false
            // before ChangeSaved is raised.
            ftpServerService.SaveConfig(newConfig, responser =>
            {
                Refresh(newConfig);
                this.ChangeSaved(this, EventArgs.Empty);
            });
        }

        private void ValidateIntValue(int value)
        {
            ValidateIntValueInBounds(value, 0, int.MaxValue);
        }

        private void ValidatePortValue(int value)
        {
            ValidateIntValueInBounds(value, 1, 65535);
        }

        /// <summary>
        /// Sets or clears the shared ordering error. The two ends may be equal, so a one-port range
        /// such as 5000 to 5000 is allowed.
        /// </summary>
        private void ValidatePassivePortValue(int passivePortFrom, int passivePortTo)
        {
            if (passivePortFrom > passivePortTo)
            {
                this.passivePortErrorMessage =
                    string.Format(FTPServerStrings.InvalidPassivePortErrorMessage, passivePortFrom, passivePortTo);
            }
            else
            {
                this.passivePortErrorMessage = null;
            }

            NotifyPassivePortErrorChanged();
        }

        /// <summary>
        /// The event always names PassiveModeLocalPortToNo, even when the from value changed;
        /// GetErrors returns the same message for any name.
        /// </summary>
        private void NotifyPassivePortErrorChanged()
        {
            ErrorsChanged(this, new DataErrorsChangedEventArgs("PassiveModeLocalPortToNo"));
        }

        #endregion
        
        #region Internal methods

        /// <summary>
        /// Both bounds are inclusive. The message comes from one resource string formatted with the
        /// two bounds, and it is used for ports and plain counts alike.
        /// </summary>
        private void ValidateIntValueInBounds(int value, int minValue, int maxValue)
        {
            if (value < minValue || value > maxValue)
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException(
                    string.Format(FTPServerStrings.PassivePortNotIntErrorMessage, minValue, maxValue));
            }
        }

        /// <summary>
        /// The baseline is stored first so HasChanges compares against the loaded model as the
        /// properties change. IsAnonymousLoginEnabled is set before MaxAnonymousLogins, so whether
        /// the count is range-checked follows the loaded flag.
        /// </summary>
        private void Refresh(FTPConfigModel configModel)
        {
            this.orginalConfigModel = configModel;
            this.IsInitializing = true;

            IsStartOptionEnabled = configModel.IsStartOptionEnabled;
            PortNo = configModel.PortNo;
            IdleTimeout = configModel.IdleTimeout;
            ActiveModeLocalPortNo = configModel.ActiveModeLocalPortNo;
            PassivePortOption = configModel.PassivePortOption;
            PassiveModeLocalPortFromNo = configModel.PassiveModeLocalPortFromNo;
            PassiveModeLocalPortToNo = configModel.PassiveModeLocalPortToNo;
            MaxLogins = configModel.MaxLogins;
            IsAnonymousLoginEnabled = configModel.IsAnonymousLoginEnabled;
            MaxAnonymousLogins = configModel.MaxAnonymousLogins;

            this.IsInitializing = false;

            // Lets ApplyCommand re-query; after a load or save it is disabled because every field
            // matches the baseline and HasChanges is false.
            NotifyCanExecuteChanged();
        }

        #endregion

        #region Data

        private readonly IFTPServerService ftpServerService;
        private readonly ApplyCommand applyCommand;
        private readonly ValidationService validationService;
        private FTPConfigModel orginalConfigModel;

        private bool isInitializing = true;
        private bool isStartOptionEnabled;
        private int portNo;
        private int idleTimeout;
        private int activeModeLocalPortNo;
        private PassivePortOption passivePortOption;
        private int passiveModeLocalPortFromNo;
        private int passiveModeLocalPortToNo;
        private int maxLogins;
        private bool isAnonymousLoginEnabled;
        private int maxAnonymousLogins;
        private string passivePortErrorMessage;

        #endregion
    }

    /// <summary>
    /// The save command for GeneralConfigViewModel holds no state of its own and asks the view
    /// model for every decision.
    /// </summary>
    public class ApplyCommand : ICommand
    {
        #region Constructors
        
        public ApplyCommand(GeneralConfigViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        #endregion

        #region Properties

        public event EventHandler CanExecuteChanged = (sender, e) => { };

        #endregion

        #region Methods

        /// <summary>
        /// All checks must pass: a root login, each field's validity and at least one change.
        /// Listeners re-read the result only when NotifyCanExecuteChanged raises CanExecuteChanged.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return
                this.viewModel.IsLoginUserRoot &&
                this.viewModel.IsPortValid &&
                this.viewModel.IsActivePortValid &&
                this.viewModel.IsPassivePortFromValid &&
                this.viewModel.IsPassivePortToValid &&
                this.viewModel.IsIdleTimeoutValid &&
                this.viewModel.IsMaxLoninsValid &&
                this.viewModel.IsMaxAnonymousLoginsValid &&
                this.viewModel.HasChanges;
        }

        /// <summary>
        /// The parameter is ignored.
        /// </summary>
        public void Execute(object parameter)
        {
            viewModel.ApplyChanges();
        }

        public void NotifyCanExecuteChanged()
        {
            this.CanExecuteChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Data

        private readonly GeneralConfigViewModel viewModel;

        #endregion
    }
}
