/*
 * Modal dialog that creates or edits a periodic holiday through HolidayPatternConfigViewModel.
 * Every text or radio change re-runs validation. OK builds a new PeriodicHoliday from the view
 * model, Cancel leaves it null, and both close the window. The Closed event fires once the window
 * state becomes Hidden, carrying the result, the holiday being edited and the new one.
 */
#region Using Directives

using System;

using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls;

using Infragistics.Controls.Interactions;

#endregion

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar
{
    public partial class HolidayPatternConfigDialog : XamDialogWindow
    {

        #region Private Fields

        readonly HolidayPatternConfigViewModel viewModel;

        /// <summary>
        /// Starts as Cancel, so a window hidden without OK reports Cancel.
        /// </summary>
        HolidayPatternConfigDialogResult result = HolidayPatternConfigDialogResult.Cancel;

        Models.Calendar.PeriodicHoliday newHoliday;

        #endregion

        #region Events

        /// <summary>
        /// The empty default delegate lets Closed be raised without a null check when nobody has
        /// subscribed.
        /// </summary>
        public event EventHandler<HolidayPatternConfigDialogClosedEventArgs> Closed = delegate {};

        #endregion

        #region Ctor

        public HolidayPatternConfigDialog(string[] names)
            : this(null, names) {}

        /// <summary>
        /// A null periodicHoliday means a new pattern; the one-argument constructor takes that
        /// path.
        /// </summary>
        public HolidayPatternConfigDialog(Models.Calendar.PeriodicHoliday periodicHoliday, string[] names)
        {
            InitializeComponent();

            viewModel = new HolidayPatternConfigViewModel(periodicHoliday, names);
            DataContext = viewModel;

            Loaded += OnLoaded;
        }

        #endregion

        #region Public Methods

        public void Show(Panel owner)
        {
            DialogUtil.ShowModalDialog(owner, this);
        }

        #endregion

        #region Event Handling Methods

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Initialize is queued on the dispatcher and runs after the Loaded handler returns,
            // not inside it.
            Dispatcher.BeginInvoke(delegate
            {
                viewModel.Initialize();
            });
        }

        void OnTextBoxesTextChanged(object sender, TextChangedEventArgs e)
        {
            viewModel.Validate();
        }

        void OnIntervalRadiosClick(object sender, RoutedEventArgs e)
        {
            viewModel.Validate();
        }

        void OnPatternBaseRadiosClick(object sender, RoutedEventArgs e)
        {
            viewModel.Validate();
        }

        void OnEndConditionRadiosClick(object sender, RoutedEventArgs e)
        {
            viewModel.Validate();
        }

        void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            result = HolidayPatternConfigDialogResult.OK;
            newHoliday = viewModel.CreatePeriodicHoliday();
            Close();
        }

        void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            result = HolidayPatternConfigDialogResult.Cancel;
            newHoliday = null;
            Close();
        }

        void OnWindowStateChanged(object sender, WindowStateChangedEventArgs e)
        {
            if (e.NewWindowState == Infragistics.Controls.Interactions.WindowState.Hidden) {
                // OldHoliday comes from the view model's EditingHoliday. NewHoliday is null unless
                // OK was pressed.
                Closed(this, new HolidayPatternConfigDialogClosedEventArgs(result, viewModel.EditingHoliday, newHoliday));
            }
        }

        #endregion

    }
}
