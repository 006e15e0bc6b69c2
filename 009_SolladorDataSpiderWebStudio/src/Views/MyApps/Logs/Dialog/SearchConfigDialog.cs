/*
 * Backs a dialog that creates a new log search condition or edits an existing one, and reports the
 * outcome to whoever opened it. SearchConditionConfigDialog builds a
 * SearchConditionConfigViewModel from the optional condition and binds it to LayoutRoot.
 * ConditionInfo holds the editable state, section by section: name, time, result, users, service
 * and execution ID. Each section is filled either with defaults or from the existing condition's
 * parts, and dependent "enabled" flags are recomputed whenever a checkbox they depend on changes.
 * When OK is clicked the view model builds a SearchCondition. Once the window reaches the Hidden
 * state, the Closed event carries the result, that condition and the name the condition had before
 * editing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;

using Sollador.DataSpider.WebStudio.Models.ExecLog;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Logs.Dialog;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Util;

using Infragistics.Controls.Interactions;

using WindowState = Infragistics.Controls.Interactions.WindowState;
using ValidationResult = System.ComponentModel.DataAnnotations.ValidationResult;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Logs.Dialog {
    // you can choose whether to create a new condition or to edit an existing one
    public class ConditionInfo : INotifyPropertyChanged {
        /// <summary>
        /// Starts with an empty delegate so NotifyPropertyChanged can raise the event without a
        /// null check, even when nothing is subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Null means "new condition" mode. CheckName compares against this field's Name to allow
        /// an edited condition to keep its own name.
        /// </summary>
        readonly SearchCondition condition;
        readonly SearchConditionConfigViewModel viewModel;

        /// <summary>
        /// Set only through the Name setter, so every stored value has passed CheckName.
        /// </summary>
        string name;
        bool isNameValid;

        bool isTimeConditionChecked;
        bool isPeriodChecked;
        bool isPeriodEnabled;
        bool isDateTimeEnabled;

        int numberIndex;
        int unitIndex;

        DateTime fromDateTime;
        DateTime toDateTime;

        bool isResultConditionChecked;
        bool isSucceededChecked;
        bool isFailedChecked;
        bool isFailedEnabled;
        bool isExitStatusChecked;
        bool isExitStatusEnabled;
        string exitStatus;
        bool isRunningChecked;

        bool isUserConditionChecked;
        readonly ObservableCollection<ExecutionUser> userCollection = new ObservableCollection<ExecutionUser>();

        bool isServiceConditionChecked;
        string serviceName;
        string scriptName;

        bool isExecIDConditionChecked;
        string execID;

        public ConditionInfo(string name, string[] userNames, SearchConditionConfigViewModel viewModel) {
            this.condition = null;
            this.viewModel = viewModel;

            InitializeAsNewCondition(name, userNames);
        }

        public ConditionInfo(SearchCondition condition, string[] userNames, SearchConditionConfigViewModel viewModel) {
            this.condition = condition;
            this.viewModel = viewModel;

            InitializeAsExistingCondition(userNames);
        }

        #region general

        public string Name {
            get { return this.name; }
            set {
                // CheckName throws a ValidationException on a bad value, so the field is not
                // updated and no Name change is raised. IsNameValid has already been set to false
                // before the throw.
                CheckName(value);

                this.name = value;
                NotifyPropertyChanged("Name");
                IsNameValid = true;
            }
        }

        public bool IsNameValid {
            get { return this.isNameValid; }
            set {
                this.isNameValid = value;
                NotifyPropertyChanged("IsNameValid");
            }
        }

        #endregion general

        #region time

        public bool IsTimeConditionChecked {
            get { return this.isTimeConditionChecked; }
            set {
                this.isTimeConditionChecked = value;

                NotifyPropertyChanged("IsTimeConditionChecked");
                // A change to the section checkbox changes whether either time input is usable, so
                // both derived flags are recomputed.
                UpdateIsPeriodEnabled();
                UpdateIsDateTimeEnabled();
            }
        }

        public bool IsPeriodChecked {
            get { return this.isPeriodChecked; }
            set {
                this.isPeriodChecked = value;

                NotifyPropertyChanged("IsPeriodChecked");
                // IsDateTimeChecked has no setter and is computed from isPeriodChecked, so its
                // change must be announced here too.
                NotifyPropertyChanged("IsDateTimeChecked");
                UpdateIsPeriodEnabled();
                UpdateIsDateTimeEnabled();
            }
        }

        /// <summary>
        /// The period and date/time choices are mutually exclusive: if IsPeriodChecked is false,
        /// IsDateTimeChecked is true.
        /// </summary>
        public bool IsDateTimeChecked {
            get { return !this.isPeriodChecked; }
        }

        public bool IsPeriodEnabled {
            get { return isPeriodEnabled; }
            set {
                this.isPeriodEnabled = value;

                NotifyPropertyChanged("IsPeriodEnabled");
            }
        }

        public bool IsDateTimeEnabled {
            get { return this.isDateTimeEnabled; }
            set {
                this.isDateTimeEnabled = value;

                NotifyPropertyChanged("IsDateTimeEnabled");
            }
        }

        /// <summary>
        /// Restored from TimeCondition.Number with no conversion, and reset to 0 when no period is
        /// loaded.
        /// </summary>
        public int NumberIndex {
            get { return this.numberIndex; }
            set {
                this.numberIndex = value;
                NotifyPropertyChanged("NumberIndex");
            }
        }

        public int UnitIndex {
            get { return this.unitIndex; }
            set {
                this.unitIndex = value;
                NotifyPropertyChanged("UnitIndex");
            }
        }

        public DateTime FromDateTime {
            get { return this.fromDateTime; }
            set {
                this.fromDateTime = value;
                NotifyPropertyChanged("FromDateTime");
            }
        }

        public DateTime ToDateTime {
            get { return this.toDateTime; }
            set {
                this.toDateTime = value;
                NotifyPropertyChanged("ToDateTime");
            }
        }

        #endregion time

        #region result

        public bool IsResultConditionChecked {
            get { return this.isResultConditionChecked; }
            set {
                this.isResultConditionChecked = value;

                NotifyPropertyChanged("IsResultConditionChecked");
                // The Failed option and the exit status input depend on this section checkbox, so
                // their enabled states are recomputed.
                UpdateIsFailedEnabled();
                UpdateIsExitStatusEnabled();
            }
        }

        public bool IsSucceededChecked {
            get { return this.isSucceededChecked; }
            set {
                this.isSucceededChecked = value;
                NotifyPropertyChanged("IsSucceededChecked");
            }
        }

        public bool IsFailedChecked {
            get { return this.isFailedChecked; }
            set {
                this.isFailedChecked = value;

                NotifyPropertyChanged("IsFailedChecked");
                // Exit status filtering is nested under Failed, so unchecking Failed also disables
                // the exit status input.
                UpdateIsFailedEnabled();
                UpdateIsExitStatusEnabled();
            }
        }

        public bool IsFailedEnabled {
            get { return this.isFailedEnabled; }
            set {
                this.isFailedEnabled = value;

                NotifyPropertyChanged("IsFailedEnabled");
            }
        }

        public bool IsExitStatusChecked {
            get { return this.isExitStatusChecked; }
            set {
                this.isExitStatusChecked = value;

                NotifyPropertyChanged("IsExitStatusChecked");
                UpdateIsExitStatusEnabled();
            }
        }

        public bool IsExitStatusEnabled {
            get { return this.isExitStatusEnabled; }
            set {
                this.isExitStatusEnabled = value;

                NotifyPropertyChanged("IsExitStatusEnabled");
            }
        }

        public string ExitStatus {
            get { return this.exitStatus; }
            set {
                this.exitStatus = value;
                NotifyPropertyChanged("ExitStatus");
            }
        }

        public bool IsRunningChecked {
            get { return this.isRunningChecked; }
            set {
                this.isRunningChecked = value;
                NotifyPropertyChanged("IsRunningChecked");
            }
        }

        #endregion result

        #region user

        public bool IsUserConditionChecked {
            get { return this.isUserConditionChecked; }
            set {
                this.isUserConditionChecked = value;
                NotifyPropertyChanged("IsUserConditionChecked");
            }
        }

        /// <summary>
        /// Get-only; entries are appended during initialization and their IsChecked values change
        /// through ExecutionUser.
        /// </summary>
        public ObservableCollection<ExecutionUser> Users {
            get { return this.userCollection; }
        }

        /// <summary>
        /// One selectable user row. The name is fixed at construction and only the checked state
        /// can change.
        /// </summary>
        public class ExecutionUser : INotifyPropertyChanged {
            public event PropertyChangedEventHandler PropertyChanged = delegate { };

            readonly string name;
            bool isChecked;

            public ExecutionUser(string name) {
                this.name = name;
            }

            public string Name {
                get { return this.name; }
            }

            public bool IsChecked {
                get { return this.isChecked; }
                set {
                    this.isChecked = value;
                    NotifyPropertyChanged("IsChecked");
                }
            }

            void NotifyPropertyChanged(string propertyName) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion user

        #region service

        public bool IsServiceConditionChecked {
            get { return this.isServiceConditionChecked; }
            set {
                this.isServiceConditionChecked = value;
                NotifyPropertyChanged("IsServiceConditionChecked");
            }
        }

        public string ServiceName {
            get { return this.serviceName; }
            set {
                this.serviceName = value;
                NotifyPropertyChanged("ServiceName");
            }
        }

        public string ScriptName {
            get { return this.scriptName; }
            set {
                this.scriptName = value;
                NotifyPropertyChanged("ScriptName");
            }
        }

        #endregion service

        #region execID

        public bool IsExecIDConditionChecked {
            get { return this.isExecIDConditionChecked; }
            set {
                this.isExecIDConditionChecked = value;
                NotifyPropertyChanged("IsExecIDConditionChecked");
            }
        }

        public string ExecID {
            get { return this.execID; }
            set {
                this.execID = value;
                NotifyPropertyChanged("ExecID");
            }
        }

        #endregion execID

        /// <summary>
        /// Example: time section checked and period chosen gives true; unchecking the time section
        /// gives false whatever the period choice is.
        /// </summary>
        void UpdateIsPeriodEnabled() {
            IsPeriodEnabled = IsTimeConditionChecked && IsPeriodChecked;
        }

        /// <summary>
        /// Enabled only when the time section is on and the date/time option (the opposite of
        /// period) is chosen.
        /// </summary>
        void UpdateIsDateTimeEnabled() {
            IsDateTimeEnabled = IsTimeConditionChecked && IsDateTimeChecked;
        }

        void UpdateIsFailedEnabled() {
            IsFailedEnabled = IsResultConditionChecked && IsFailedChecked;
        }

        /// <summary>
        /// All three checkboxes must be on. For instance, result on, Failed on and exit status off
        /// gives false.
        /// </summary>
        void UpdateIsExitStatusEnabled() {
            IsExitStatusEnabled = IsResultConditionChecked && IsFailedChecked && IsExitStatusChecked;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: empty name, then file-name rules from
        /// FileNameValidator, then duplicates. Each failure sets IsNameValid to false before
        /// throwing.
        /// </summary>
        void CheckName(string value) {
            if (string.IsNullOrEmpty(value)) {
                IsNameValid = false;
                throw new ValidationException(SearchConditionConfigStrings.NameRequiredErrorMessage);
            }

            ValidationResult result = FileNameValidator.ValidateFileName(value);
            if (result != ValidationResult.Success) {
                IsNameValid = false;
                throw new ValidationException(result.ErrorMessage);
            }

            // A new condition may not take any name viewModel.Contains reports. An edited one may
            // keep its current name unchanged, and only a different name is checked for
            // duplicates.
            if (condition == null) {
                // make a new
                if (viewModel.Contains(value)) {
                    IsNameValid = false;
                    throw new ValidationException(SearchConditionConfigStrings.DuplicateNameErrorMessage);
                }
            } else if (value != condition.Name) {
                // edit an existing one
                if (viewModel.Contains(value)) {
                    IsNameValid = false;
                    throw new ValidationException(SearchConditionConfigStrings.DuplicateNameErrorMessage);
                }
            }
        }

        // from this point, many 'if' and branches exist
        // to simplify the code path, the class is separated into the two methods

        void InitializeAsNewCondition(string name, string[] userNames) {
            // Goes through the Name setter and so through CheckName. An empty, invalid or
            // duplicate initial name makes the constructor throw.
            Name = name;
            IsNameValid = true;

            // Defaults: time section on with the period option, indices at 0, and a date range
            // from midnight today to now.
            IsTimeConditionChecked = true;
            IsPeriodChecked = true;
            NumberIndex = 0;
            UnitIndex = 0;
            FromDateTime = CreateDefaultFromDateTime();
            ToDateTime = DateTime.Now;
            // The setters above already call these, but calling them again after all values are
            // set leaves the enabled flags matching the final state.
            UpdateIsPeriodEnabled();
            UpdateIsDateTimeEnabled();


            // Result section off, with Succeeded, Failed and Running pre-checked and exit status
            // filtering off and empty.
            IsResultConditionChecked = false;
            IsSucceededChecked = true;
            IsFailedChecked = true;
            IsExitStatusChecked = false;
            ExitStatus = string.Empty;
            IsRunningChecked = true;
            UpdateIsFailedEnabled();
            UpdateIsExitStatusEnabled();


            // IsUserConditionChecked is set at InitializeUserConditionAsDefault
            InitializeUserConditionAsDefault(userNames);


            // IsServiceConditionChecked is set at InitializeServiceConditionAsDefault
            InitializeServiceConditionAsDefault();


            // IsExecIDConditionChecked is set at InitializeExecIDConditionAsDefault
            InitializeExecIDConditionAsDefault();
        }

        /// <summary>
        /// Each section is restored separately, and a null section on the stored condition means
        /// that filter was off. Called only from the constructor, since the user list is appended,
        /// not replaced.
        /// </summary>
        void InitializeAsExistingCondition(string[] userNames) {
            // Name passes CheckName, but because value equals condition.Name the duplicate check
            // is skipped.
            Name = condition.Name;
            IsNameValid = true;

            InitializeTimeCondition(condition.TimeCondition);
            InitializeResultCondition(condition.ResultCondition);
            InitializeUserCondition(condition.ExecutorCondition, userNames);
            InitializeServiceCondition(condition.ServiceNameCondition);
            InitializeExecIDCondition(condition.ExecIDCondition);
        }

        /// <summary>
        /// Whatever the case, the inputs of the option not in use are filled with defaults, so
        /// switching options in the dialog starts from usable values.
        /// </summary>
        void InitializeTimeCondition(TimeCondition timeCondition) {
            if (timeCondition == null) {
                // time condition is disabled
                IsTimeConditionChecked = false;
                IsPeriodChecked = true;
                NumberIndex = 0;
                UnitIndex = 0;
                FromDateTime = CreateDefaultFromDateTime();
                ToDateTime = DateTime.Now;
                UpdateIsPeriodEnabled();
                UpdateIsDateTimeEnabled();

                return;
            }

            IsTimeConditionChecked = true;

            // A Type matching neither case leaves IsPeriodChecked and the time fields at their
            // earlier values; only the enabled flags below are recomputed.
            switch (timeCondition.Type) {
                case TimeConditionType.Period:
                    IsPeriodChecked = true;
                    NumberIndex = timeCondition.Number;
                    // The enum value is stored as an int index, so enum order and list position
                    // line up one to one.
                    UnitIndex = (int)timeCondition.Unit;
                    FromDateTime = CreateDefaultFromDateTime();
                    ToDateTime = DateTime.Now;
                    break;
                case TimeConditionType.DateTime:
                    IsPeriodChecked = false;
                    NumberIndex = 0;
                    UnitIndex = 0;
                    FromDateTime = timeCondition.FromDateTime;
                    ToDateTime = timeCondition.ToDateTime;
                    break;
            }
            UpdateIsPeriodEnabled();
            UpdateIsDateTimeEnabled();
        }

        /// <summary>
        /// On a null condition only the section checkbox and ExitStatus are set. The Succeeded,
        /// Failed and Running flags stay at their field default of false.
        /// </summary>
        void InitializeResultCondition(ResultCondition resultCondition) {
            if (resultCondition == null) {
                IsResultConditionChecked = false;
                ExitStatus = string.Empty;
                UpdateIsFailedEnabled();
                UpdateIsExitStatusEnabled();

                return;
            }

            IsResultConditionChecked = true;

            // Only types listed in the condition get their flag set. Unlisted types keep the field
            // default false; for example Types = {Failed} checks only Failed.
            foreach (ResultType type in resultCondition.Types) {
                switch (type) {
                    case ResultType.Succeeded:
                        IsSucceededChecked = true;
                        break;
                    case ResultType.Failed:
                        IsFailedChecked = true;
                        break;
                    case ResultType.Running:
                        IsRunningChecked = true;
                        break;
                }
            }

            // ExitStatus is turned to text for the input. When it is null, IsExitStatusChecked and
            // ExitStatus are left untouched.
            if (resultCondition.ExitStatus != null) {
                IsExitStatusChecked = true;
                ExitStatus = resultCondition.ExitStatus.ToString();
            }
            // Recomputed after all flags are known, because the exit status rule depends on the
            // section, Failed and exit status checkboxes together.
            UpdateIsFailedEnabled();
            UpdateIsExitStatusEnabled();
        }

        void InitializeUserCondition(ExecutorCondition executorCondition, string[] userNames) {
            if (executorCondition == null) {
                InitializeUserConditionAsDefault(userNames);

                return;
            }

            IsUserConditionChecked = true;

            // One row is created per name in userNames, checked if the stored condition lists that
            // name. Names in the condition that are missing from userNames get no row.
            List<string> checkedUserNames = new List<string>(executorCondition.Users);
            foreach (string userName in userNames) {
                userCollection.Add(new ExecutionUser(userName) {
                    IsChecked = checkedUserNames.Contains(userName)
                });
            }
        }

        /// <summary>
        /// Restores the service and script names together; a null condition turns the section off
        /// with empty names.
        /// </summary>
        void InitializeServiceCondition(ServiceNameCondition serviceNameCondition) {
            if (serviceNameCondition == null) {
                InitializeServiceConditionAsDefault();

                return;
            }

            IsServiceConditionChecked = true;

            ServiceName = serviceNameCondition.ServiceName;
            ScriptName = serviceNameCondition.ScriptName;
        }

        /// <summary>
        /// A null condition turns the section off and clears the ID.
        /// </summary>
        void InitializeExecIDCondition(ExecIDCondition execIdCondition) {
            if (execIdCondition == null) {
                InitializeExecIDConditionAsDefault();

                return;
            }

            IsExecIDConditionChecked = true;
            ExecID = execIdCondition.ID;
        }

        /// <summary>
        /// Every known user appears, unchecked, with the section off. The user list is appended to,
        /// so each instance should call this at most once.
        /// </summary>
        void InitializeUserConditionAsDefault(string[] userNames) {
            IsUserConditionChecked = false;
            foreach (string userName in userNames) {
                userCollection.Add(new ExecutionUser(userName) {
                    IsChecked = false
                });
            }
        }

        void InitializeServiceConditionAsDefault() {
            IsServiceConditionChecked = false;
            ServiceName = string.Empty;
            ScriptName = string.Empty;
        }

        void InitializeExecIDConditionAsDefault() {
            IsExecIDConditionChecked = false;
            ExecID = string.Empty;
        }

        void NotifyPropertyChanged(string propertyName) {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Midnight at the start of today in local time. For example, any moment during a given day
        /// gives 00:00:00 of that same day, used as the default start of a date range.
        /// </summary>
        static DateTime CreateDefaultFromDateTime() {
            DateTime todayDateTime = DateTime.Today;
            return new DateTime(
                todayDateTime.Year,
                DateTime.Today.Month,
                DateTime.Today.Day,
                0, 0, 0,
                DateTimeKind.Local);
        }
    }

    // App will launch this dialog to get a new or edited search condition
    //
    // 1. If 'condition' is null, the dialog is titled for adding a condition.
    //    Then, this.Condition is a new condition.
    //
    // 2. If 'condition' is not null, the dialog is titled for editing a condition.
    //    Then, this.Condition is the edited condition.
    public partial class SearchConditionConfigDialog : XamDialogWindow {
        /// <summary>
        /// Raised from OnWindowStateChanged once the window is Hidden. The empty delegate lets it
        /// fire with no subscribers.
        /// </summary>
        public event EventHandler<SearchConditionConfigDialogClosedEventArgs> Closed = delegate { };

        readonly SearchConditionConfigViewModel viewModel;
        /// <summary>
        /// Null for a new condition. Kept apart from the view model so the name the condition had
        /// before editing still reaches the handler after a rename.
        /// </summary>
        readonly string initialName;

        /// <summary>
        /// Starts as Cancel, so a close that does not go through OK reports Cancel.
        /// </summary>
        SearchConditionConfigDialogResult result;
        /// <summary>
        /// Stays null unless OK was clicked.
        /// </summary>
        SearchCondition resultCondition;

        /// <summary>
        /// Indexes into LayoutRoot.RowDefinitions that OnLoaded resizes.
        /// </summary>
        const int RowUserCondition = 3;
        const int RowButtonPanel = 6;

        /// <summary>
        /// Add mode: no existing condition.
        /// </summary>
        public SearchConditionConfigDialog(string[] conditionNames)
            : this(null, conditionNames) {
        }

        /// <summary>
        /// conditionNames goes to the view model and is not used by the dialog itself.
        /// </summary>
        public SearchConditionConfigDialog(SearchCondition condition, string[] conditionNames) {
            this.result = SearchConditionConfigDialogResult.Cancel;
            // Must come before Header and LayoutRoot are used, since InitializeComponent sets up
            // the markup elements.
            InitializeComponent();

            this.Header = condition == null ?
                SearchConditionConfigStrings.AddConditionTitle :
                SearchConditionConfigStrings.EditConditionTitle;

            this.initialName = condition == null ? null : condition.Name;
            this.viewModel = new SearchConditionConfigViewModel(condition, conditionNames);
            LayoutRoot.DataContext = this.viewModel;
            // Subscribes after DataContext is set. OnInitialized then syncs the user panel's
            // enabled state with its checkbox.
            this.viewModel.Initialized += OnInitialized;
            Loaded += OnLoaded;
        }

        /// <summary>
        /// DialogUtil.ShowModalDialog shows the window modally over the given panel.
        /// </summary>
        public void Show(Panel owner) {
            DialogUtil.ShowModalDialog(owner, this);
        }

        void OnWindowStateChanging(object sender, WindowStateChangingEventArgs e) {
            if (e.NewWindowState == WindowState.Hidden) {
                Focus();
            }
        }

        /// <summary>
        /// Raises Closed exactly when the window becomes Hidden, using whatever the OK or Cancel
        /// handler stored before calling Close.
        /// </summary>
        void OnWindowStateChanged(object sender, WindowStateChangedEventArgs e) {
            if (e.NewWindowState == WindowState.Hidden) {
                Closed(this, new SearchConditionConfigDialogClosedEventArgs(this.result, this.resultCondition, this.initialName));
            }
        }

        /// <summary>
        /// For a login user who is not root, the user condition row sizes to its content and the
        /// button panel row takes the remaining space.
        /// </summary>
        void OnLoaded(object sender, RoutedEventArgs e) {
            if (viewModel.IsLoginUserRoot == false) {
                LayoutRoot.RowDefinitions[RowUserCondition].Height = GridLength.Auto;
                LayoutRoot.RowDefinitions[RowButtonPanel].Height = new GridLength(1.0,
                                                                            GridUnitType.Star);
            }
        }

        /// <summary>
        /// Validates on every keystroke so NameTextBox shows a CheckName error at once, not only on
        /// submit.
        /// </summary>
        void OnNameChanged(object sender, TextChangedEventArgs e) {
            ValidationUtil.Validate(NameTextBox);
        }

        /// <summary>
        /// The condition is built before Close so it is already stored when the Hidden state
        /// triggers Closed.
        /// </summary>
        void OnOKButtonClick(object sender, RoutedEventArgs e) {
            this.result = SearchConditionConfigDialogResult.OK;
            this.resultCondition = viewModel.CreateCondition();
            Close();
        }

        void OnCancelButtonClick(object sender, RoutedEventArgs e) {
            this.result = SearchConditionConfigDialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// The user panel's controls follow the checkbox on click, because SetEnabled is called
        /// directly and not through a binding.
        /// </summary>
        void OnUserConditionCheckBoxClick(object sender, RoutedEventArgs e) {
            SetEnabled(UserConditionPanel, UserConditionCheckBox.IsChecked.Value);
        }

        /// <summary>
        /// Applies the same rule once the view model has initialized, so a loaded condition with
        /// the user filter on starts with an enabled panel.
        /// </summary>
        void OnInitialized(object sender, EventArgs e) {
            SetEnabled(UserConditionPanel, UserConditionCheckBox.IsChecked.Value);
        }

        /// <summary>
        /// Walks the panel tree depth first. Controls get IsEnabled set and nested Panels are
        /// visited in turn; other elements are left alone. A Control's own content is not walked.
        /// </summary>
        static void SetEnabled(Panel panel, bool enabled) {
            foreach (UIElement element in panel.Children) {
                if (element is Control) {
                    ((Control)element).IsEnabled = enabled;
                }
                if (element is Panel) {
                    SetEnabled((Panel)element, enabled);
                }
            }
        }
    }

    /// <summary>
    /// Closed payload. Result says OK or Cancel, Condition is the built condition after OK, and
    /// InitialName is null for an add or the name before editing for an edit.
    /// </summary>
    public class SearchConditionConfigDialogClosedEventArgs : EventArgs {
        readonly SearchConditionConfigDialogResult result;
        readonly SearchCondition condition;
        readonly string initialName;

        public SearchConditionConfigDialogClosedEventArgs(SearchConditionConfigDialogResult result,
                                                          SearchCondition condition,
                                                          string initialName) {
            this.result = result;
            this.condition = condition;
            this.initialName = initialName;
        }

        public SearchConditionConfigDialogResult Result {
            get { return this.result; }
        }

        public SearchCondition Condition {
            get { return this.condition; }
        }

        public string InitialName {
            get { return this.initialName; }
        }
    }
}
