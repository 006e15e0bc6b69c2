/*
 * Hosts a sequence of wizard pages in a dialog window, showing one page at a time in
 * WizardDialogPageArea and driving Back, Next, Finish and Cancel. Append and Insert register pages
 * and also subscribe the dialog to each page's ButtonEventFired, so a page can push its button
 * state into ButtonModel. Each button click goes first to the current page, and the dialog's
 * default navigation runs only if the page does not handle it. Closing and Closed are raised when
 * the window becomes hidden, and they carry the recorded result and the current page.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Wizard {
    public partial class WizardDialog : XamDialogWindow {

        #region WizardPageList
        private readonly PageList pageList;
        #endregion

        #region EventDeclarations
        /// <summary>
        /// Both events start with an empty delegate, so the Invoke calls below need no null check.
        /// </summary>
        public event EventHandler<WizardDialogEventArgs> Closing = delegate {};
        public event EventHandler<WizardDialogEventArgs> Closed = delegate {};
        #endregion

        #region TempResult
        /// <summary>
        /// Finish or Cancel sets this just before Close; when the window is hidden any other way,
        /// it keeps its last value, which is Cancel at first.
        /// </summary>
        private WizardDialogResult result = WizardDialogResult.Cancel;
        #endregion

        #region Constructor
        public WizardDialog() : this("") {
        }

        public WizardDialog(string header) {
            InitializeComponent();
            Header = header;
            pageList = new PageList();
            // The window, the banner and the button panel each get their own model, and the
            // WizardViewModel, BannerModel and ButtonModel properties cast these data contexts
            // back, so a DataContext of another type makes those casts throw.
            DataContext = new WizardViewModel();
            BannerPanel.DataContext = new BannerModel();
            ButtonPanel.DataContext = new ButtonModel();
        }
        #endregion
        #region WizardViewModel

        public WizardViewModel WizardViewModel {
            get { return (WizardViewModel) DataContext; }
        }

        public BannerModel BannerModel {
            get { return (BannerModel) BannerPanel.DataContext; }
        }

        public ButtonModel ButtonModel {
            get { return (ButtonModel) ButtonPanel.DataContext; }
        }

        #endregion

        #region CurrentPage Property

        public WizardDialogPage CurrentPage {
            get { return pageList.Current; }
        }

        #endregion

        #region HasPage Property

        public bool HasPreviousPage {
            get { return pageList.HasPrevious; }
        }

        public bool HasNextPage {
            get { return pageList.HasNext; }
        }
        #endregion

        #region WizardPageList Operation Methods

        #region Show
        public void Show(Panel owner) {
            Show(owner, StartupPosition.Center);
        }
        public void Show(Panel owner, StartupPosition position) {
            // Moves the page cursor from -1 to the first page, so pages must be appended before
            // Show; on an empty list the lookup of index 0 throws. Focus then goes to the first
            // focusable child of that page.
            ChangePage(pageList.Next);
            DialogUtil.ShowModalDialog(owner, this, DialogType.Standard, position, (d) => {
                return ControlUtil.GetFirstFocusableChild(CurrentPage);
            });
        }
        #endregion

        #region Append
        public void Append(WizardDialogPage page) {
            page.ButtonEventFired += OnButtonEventFired;
            pageList.Append(page);
        }
        #endregion

        #region GetPageAt
        public WizardDialogPage GetPageAt(int index) {
            return pageList.GetPageAt(index); 
        }
        #endregion

        #region RemoveAt
        public WizardDialogPage RemoveAt(int index) {
            WizardDialogPage page = pageList.GetPageAt(index);
            // Unhooking before removal stops a removed page from still driving this dialog's
            // buttons.
            page.ButtonEventFired -= OnButtonEventFired;
            pageList.Remove(page);
            return page;
        }
        #endregion

        #region RemoveAll
        public void RemoveAll() {
            // Removing from the last index down keeps the lower indices valid; with three pages it
            // removes index 2, then 1, then 0.
            for (int i = pageList.Count - 1; i >= 0 ; i--) {
                RemoveAt(i);
            }
        }
        #endregion

        #region Insert
        public void Insert(int index, WizardDialogPage page) {
            page.ButtonEventFired += OnButtonEventFired;
            pageList.Insert(index, page);
        }
        #endregion

        #endregion

        #region WizardCommandCall Methods
        public void Back() {
            if (pageList.HasPrevious) {
                ChangePage(pageList.Previous);
            }
        }

        public void Next() {
            if (pageList.HasNext) {
                ChangePage(pageList.Next);
            }
        }

        public void Finish() {
            result = WizardDialogResult.Finish;
            Close();
        }

        public void Cancel() {
            result = WizardDialogResult.Cancel;
            Close();
        }
        #endregion

        #region Event Handler

        //Button Visibility Control
        private void OnButtonEventFired(object sender, EventArgs e) {
            WizardDialogPage page = (WizardDialogPage) sender;
            ButtonModel.IsBackEnabled = page.IsBackEnabled;
            ButtonModel.IsNextEnabled = page.IsNextEnabled;
            ButtonModel.IsFinishEnabled = page.IsFinishEnabled;
            ButtonModel.IsCancelEnabled = page.IsCancelEnabled;
            ButtonModel.BackButtonVisibility = page.BackButtonVisibility;
            ButtonModel.NextButtonVisibility = page.NextButtonVisibility;
        }

        //Button Event
        private void OnBackButtonClick(object sender, System.Windows.RoutedEventArgs e) {
            // The current page sees the click first, and a return of true means it handled the
            // click, so the default Back step is skipped. The other button handlers follow the
            // same rule.
            bool handled = pageList.Current.NotifyBackClicked(this);
            if (!handled) {
                Back();
            }
        }

        private void OnNextButtonClick(object sender, System.Windows.RoutedEventArgs e) {
            bool handled = pageList.Current.NotifyNextClicked(this);
            if (!handled) {
                Next();
            }
        }

        private void OnFinishButtonClick(object sender, System.Windows.RoutedEventArgs e) {
            bool handled = pageList.Current.NotifyFinishClicked(this);
            if (!handled) {
                Finish();
            }
        }

        private void OnCancelButtonClick(object sender, System.Windows.RoutedEventArgs e) {
            bool handled = pageList.Current.NotifyCancelClicked(this);
            if (!handled) {
                Cancel();
            }
        }

        private void OnWindowStateChanging(object sender, WindowStateChangingEventArgs e) {
            // Closing is raised only when the window is becoming Hidden, after the current page
            // has been told that the wizard is closing.
            if (e.NewWindowState == WindowState.Hidden) {
                pageList.Current.NotifyWizardClosing(this);
                Closing.Invoke(this, new WizardDialogEventArgs(result, pageList.Current));
            }
        }

        private void OnWindowStateChanged(object sender, WindowStateChangedEventArgs e) {
            if (e.NewWindowState == WindowState.Hidden) {
                Closed.Invoke(this, new WizardDialogEventArgs(result, pageList.Current));
            }
        }
        #endregion

        #region PageSelector

        private void ChangePage(WizardDialogPage newPage) {
            if (WizardDialogPageArea.Children.Count > 0) {
                // The page area holds the shown page as its single child. The old page gets
                // NotifyClosing before it is removed and NotifyClosed after.
                WizardDialogPage currentPage = (WizardDialogPage) WizardDialogPageArea.Children[0];
                currentPage.NotifyClosing(this);
                WizardDialogPageArea.Children.Clear();
                currentPage.NotifyClosed(this);
            }
            BannerModel.Title = newPage.BannerTitle;
            BannerModel.Description = newPage.BannerDescription;
            BannerModel.ImageUri = newPage.BannerImageUri;
            // Only Back and Next are reset here, from the cursor position; Finish and Cancel are
            // left as they were.
            ButtonModel.IsBackEnabled = HasPreviousPage;
            ButtonModel.IsNextEnabled = HasNextPage;
            WizardDialogPageArea.Children.Add(newPage);
            newPage.InitButtons();
            newPage.NotifyOpened(this);
            newPage.FocusFirstChild();
        }
        #endregion

    }

    #region Event Arguments
    /// <summary>
    /// Carries the dialog result and the page that was current when Closing or Closed was raised.
    /// </summary>
    public class WizardDialogEventArgs : EventArgs {
        private readonly WizardDialogResult result;
        private readonly WizardDialogPage page;

        public WizardDialogEventArgs(WizardDialogResult result, WizardDialogPage page) {
            this.result = result;
            this.page = page;
        }

        public WizardDialogResult Result {
            get { return result; }
        }

        public WizardDialogPage Page {
            get { return page; }
        }
    }
    #endregion
}
