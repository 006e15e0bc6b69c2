/*
 * Code-behind for a modal dialog that edits a CalendarConfigViewModel, covering both single
 * holidays picked on a calendar control and a list of periodic holiday patterns. Show stores the
 * owner panel, and every child dialog (pattern editor, reset and delete confirmations) is opened
 * on it, so Show must run before those buttons are used. OK only asks the view model to save; the
 * dialog closes when SaveCompleted fires. The Closed event carries OK or Cancel and is raised when
 * the window state becomes Hidden.
 */
using System;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Calendar;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Calendar;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Util;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar
{
    /// <summary>
    ///  달력설정 다이얼로그를 표시한다. 
    /// </summary>
    public partial class CalendarConfigDialog : XamDialogWindow
    {
        #region Fields
		#region Private
		/// <summary>
		/// Starts as an empty delegate so the Hidden-state handler can raise it even when nobody
		/// has subscribed through Closed.
		/// </summary>
		private EventHandler<CalendarConfigDialogClosedEventArgs> closed = delegate {}; 
        private readonly MouseClickManager mouseClickManager;
        /// <summary>
        /// Defaults to Cancel and is set to OK only in OnSaveCompleted, so any close that does not
        /// follow a completed save reports Cancel.
        /// </summary>
        private CalendarConfigDialogResult result = CalendarConfigDialogResult.Cancel;
        /// <summary>
        /// Null until Show is called; it then hosts every child dialog this window opens.
        /// </summary>
        private System.Windows.Controls.Panel owner;
		#endregion // Private
		#endregion // Fields

        #region Properties
		#region Public
        
		/// <summary>
		/// The explicit accessors forward to the private closed field, which OnWindowStateChanged
		/// invokes.
		/// </summary>
		public event EventHandler<CalendarConfigDialogClosedEventArgs> Closed
		{
			add { closed += value; }
			remove { closed -= value; }
		}

        /// <summary>
        /// ViewModel을 가져온다.
        /// </summary>
        public CalendarConfigViewModel ViewModel
        {
            get { return this.CastDataContext<CalendarConfigViewModel>(); }
        }
		#endregion
        #endregion // Properties

        #region Constructors
		#region Public
        /// <summary>
		/// CalendarConfigDialog클래스의 새 인스턴스를 초기화한다.
		/// </summary>
        /// <param name="viewModel">달력설정 뷰모델</param>
		public CalendarConfigDialog(CalendarConfigViewModel viewModel)
		{
            InitializeComponent();

            // Hooked up before DataContext is set; this handler is what turns a successful save
            // into an OK close.
            viewModel.SaveCompleted += this.OnSaveCompleted;

            // The manager receives the periodic holiday list's mouse down and up events from the
            // two item handlers at the end of the class. It then raises DoubleClick, which opens
            // the pattern editor for the selected item.
            this.mouseClickManager = new MouseClickManager(this, 500);
            this.mouseClickManager.DoubleClick += OnDoubleClick;

            this.DataContext = viewModel;
		}

        #endregion // Public
        #endregion // Constructors

		#region Methods
		#region Public

        /// <summary>
        /// 지정된 부모 창에 대화 창을 표시한다.
        /// </summary>
        /// <param name="owner">대화 창을 소유할 UI 요소</param>
        public void Show(System.Windows.Controls.Panel owner)
        {
            this.owner = owner;
            DialogUtil.ShowModalDialog(owner, this);
        }
		#endregion // Public

		#region Private

        /// <summary>
        /// Shared by the edit button and by a double-click, and does nothing when no periodic
        /// holiday is selected. The editor receives the selected item and the calendar's current
        /// pattern names. An OK result replaces the old item with the new one in the view model.
        /// </summary>
        private void ShowEditHolidayPatternDialog()
        {
            PeriodicHoliday selected = (PeriodicHoliday)this.PeriodicHolidayList.SelectedItem;
            if (selected != null)
            {
                HolidayPatternConfigDialog dialog = new HolidayPatternConfigDialog(selected, this.ViewModel.Calendar.PeriodicHolidayNames);
                dialog.Closed += OnEditPeriodicHolidayDialogClosed;
                dialog.Show(this.owner);
            }
        }

        /// <summary>
        /// The result is set before Close so that the Closed event, raised when the window becomes
        /// Hidden, reports OK.
        /// </summary>
        private void OnSaveCompleted(object sender, EventArgs e)
        {
            this.result = CalendarConfigDialogResult.OK;
            this.Close();
        }

        #region Event Handlers

        private void OnDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.ShowEditHolidayPatternDialog();
        }

        private void OnResetButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            ConfirmDialog dialog = new ConfirmDialog(CalendarStrings.ResetHolidays, CalendarStrings.ResetHolidaysConfirmMessage);
            dialog.Closed += OnResetConfDialogClosed;
            dialog.Show(this.owner);
        }

        /// <summary>
        /// Holidays are reset only on an explicit Yes; any other option leaves them unchanged.
        /// </summary>
        private void OnResetConfDialogClosed(object sender, ConfirmDialogResult e)
        {
            if (e.Option == ConfirmDialogOption.Yes)
            {
                this.ViewModel.ResetHolidays();
            }
        }

        private void OnAddPeriodicHolidayButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Unlike the edit path, no existing holiday is passed, and on OK only NewHoliday is
            // added.
            HolidayPatternConfigDialog dialog = new HolidayPatternConfigDialog(this.ViewModel.Calendar.PeriodicHolidayNames);
            dialog.Closed += OnAddPeriodicHolidayDialogClosed;
            dialog.Show(this.owner);
        }

        private void OnAddPeriodicHolidayDialogClosed(object sender, HolidayPatternConfigDialogClosedEventArgs e)
        {
            if (e.Result == HolidayPatternConfigDialogResult.OK)
            {
                this.ViewModel.AddPeriodicHoliday(e.NewHoliday);
            }
        }

        private void OnEditPeriodicHolidayButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ShowEditHolidayPatternDialog();
        }

        private void OnEditPeriodicHolidayDialogClosed(object sender, HolidayPatternConfigDialogClosedEventArgs e)
        {
            if (e.Result == HolidayPatternConfigDialogResult.OK)
            {
                this.ViewModel.ReplacePeriodicHoliday(e.OldHoliday, e.NewHoliday);
            }
        }

        private void OnDeletePeriodicHolidayButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            PeriodicHoliday selected = (PeriodicHoliday)this.PeriodicHolidayList.SelectedItem;
            if (selected != null)
            {
                ConfirmDialog dialog = new ConfirmDialog(CalendarStrings.DeleteHoliday,
                    string.Format(CalendarStrings.DeleteConfirmMessage, selected.Name));
                dialog.Closed += OnDeletePeriodicHolidayConfDialogClosed;
                dialog.Show(this.owner);
            }
        }

        /// <summary>
        /// The selection is read again when the confirmation closes rather than captured when it
        /// opened. The item removed is whatever is selected at that moment, and nothing is removed
        /// if the selection has been cleared.
        /// </summary>
        private void OnDeletePeriodicHolidayConfDialogClosed(object sender, ConfirmDialogResult e)
        {
            if (e.Option == ConfirmDialogOption.Yes)
            {
                PeriodicHoliday selected = (PeriodicHoliday)this.PeriodicHolidayList.SelectedItem;
                if (selected != null)
                {
                    this.ViewModel.RemovePeriodicHoliday(selected);
                }
            }
        }

        /// <summary>
        /// Every text change in the name box reruns validation through the view model's
        /// ValidationService.
        /// </summary>
        private void OnNameTextBoxTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            this.ViewModel.ValidationService.Validate();
        }

        /// <summary>
        /// Closed fires on the change to Hidden, whichever button or call closed the window.
        /// </summary>
        private void OnWindowStateChanged(object sender, WindowStateChangedEventArgs e)
        {
            if (e.NewWindowState == WindowState.Hidden)
			{
				this.closed(this, new CalendarConfigDialogClosedEventArgs(result));
			}
        }

        /// <summary>
        /// Does not close the dialog directly; the window stays open until the view model raises
        /// SaveCompleted.
        /// </summary>
        private void OnOKButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ViewModel.Save();
        }

        private void OnCancelButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.result = CalendarConfigDialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Switches the calendar back to month view and moves its display to today's date.
        /// </summary>
        private void OnTodayPanelMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.HolidayCalendar.DisplayMode = System.Windows.Controls.CalendarMode.Month;
            this.HolidayCalendar.DisplayDate = DateTime.Today;
        }

        /// <summary>
        /// Passes the calendar's current multi-date selection to the model; the remove handler
        /// below uses the same selection.
        /// </summary>
        private void OnAddHolidaysButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ViewModel.Calendar.AddHolidays(this.HolidayCalendar.SelectedDates);
        }

        private void OnRemoveHolidaysButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ViewModel.Calendar.RemoveHolidays(this.HolidayCalendar.SelectedDates);
        }

        /// <summary>
        /// Both down and up are forwarded so the manager can pair them into clicks and detect
        /// double-clicks.
        /// </summary>
        private void OnPeriodicHolidayListItemMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.mouseClickManager.HandleMouseLeftButtonDown(sender, e);
        }

        private void OnPeriodicHolidayListItemMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.mouseClickManager.HandleMouseLeftButtonUp(sender, e);
        }
        #endregion // Event Handlers
		#endregion // Private
		#endregion // Methods
    }
}
