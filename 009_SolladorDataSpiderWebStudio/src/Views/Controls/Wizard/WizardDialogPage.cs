/*
 * Base class for pages hosted in a WizardDialog. A page exposes its banner text as dependency
 * properties, keeps button enabled and visibility flags, and offers internal Notify methods that
 * raise its events. Navigation and locking are handed to the enclosing dialog, found by walking up
 * the Parent chain. Button property setters raise ButtonEventFired so listeners can refresh the
 * buttons. Cancelable click events let any handler stop a step.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Services;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Wizard
{
    public class WizardDialogPage : UserControl
    {
        /// <summary>
        /// Each banner property defaults to an empty string.
        /// </summary>
        public static readonly DependencyProperty BannerTitleProperty =
            DependencyProperty.Register("BannerTitle", typeof(string), typeof(WizardDialogPage), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty BannerDescriptionProperty =
            DependencyProperty.Register("BannerDescription", typeof(string), typeof(WizardDialogPage), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty BannerImageUriProperty =
            DependencyProperty.Register("BannerImageUri", typeof(string), typeof(WizardDialogPage), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Every event starts with an empty handler, so raising it needs no null check; subscribers
        /// are added next to that handler.
        /// </summary>
        public event EventHandler ButtonEventFired = delegate { };
        public event EventHandler Opened = delegate { };
        public event EventHandler Closing = delegate { };
        public event EventHandler Closed = delegate { };
        public event EventHandler WizardClosing = delegate { };
        public event EventHandler<CancelEventArgs> BackClicked = delegate { };
        public event EventHandler<CancelEventArgs> NextClicked = delegate { };
        public event EventHandler<CancelEventArgs> FinishClicked = delegate { };
        public event EventHandler<CancelEventArgs> CancelClicked = delegate { };

        /// <summary>
        /// Pages override this to set their button state; the base version does nothing.
        /// </summary>
        public virtual void InitButtons() {
        }

        public string BannerTitle
        {
            get { return (string)GetValue(BannerTitleProperty); }
            set { SetValue(BannerTitleProperty, value); }
        }

        public string BannerDescription
        {
            get { return (string)GetValue(BannerDescriptionProperty); }
            set { SetValue(BannerDescriptionProperty, value); }
        }

        public string BannerImageUri
        {
            get { return (string)GetValue(BannerImageUriProperty); }
            set { SetValue(BannerImageUriProperty, value); }
        }

        /// <summary>
        /// Button flags start disabled, and both navigation buttons start visible.
        /// </summary>
        private bool isBackEnabled = false;
        private bool isNextEnabled = false;
        private bool isFinishEnabled = false;
        private bool isCancelEnabled = false;
        private Visibility backButtonVisibility = Visibility.Visible;
        private Visibility nextButtonVisibility = Visibility.Visible;

        /// <summary>
        /// Each setter raises ButtonEventFired on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool IsBackEnabled
        {
            get { return isBackEnabled; }
            set { isBackEnabled = value; NotifyButtonEventFired(); }
        }

        public bool IsNextEnabled
        {
            get { return isNextEnabled; }
            set { isNextEnabled = value; NotifyButtonEventFired(); }
        }

        public bool IsFinishEnabled
        {
            get { return isFinishEnabled; }
            set { isFinishEnabled = value; NotifyButtonEventFired(); }
        }

        public bool IsCancelEnabled
        {
            get { return isCancelEnabled; }
            set { isCancelEnabled = value; NotifyButtonEventFired(); }
        }

        public Visibility BackButtonVisibility
        {
            get { return backButtonVisibility; }
            set { backButtonVisibility = value; NotifyButtonEventFired(); }
        }

        public Visibility NextButtonVisibility
        {
            get { return nextButtonVisibility; }
            set { nextButtonVisibility = value; NotifyButtonEventFired(); }
        }

        /// <summary>
        /// Reads and writes the lock on the enclosing wizard's view model. When no wizard is found,
        /// reading gives false and writing does nothing.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                var wizard = this.GetWizard(this);
                return (wizard == null) ? false : wizard.WizardViewModel.IsLocked;
            }
            set
            {
                var wizard = this.GetWizard(this);

                if (wizard != null) {
                    wizard.WizardViewModel.IsLocked = value;
                }
            }
        }

        public WizardDialog WizardDialog
        {
            get { return this.GetWizard(this); }
        }

        /// <summary>
        /// Back, Next, Finish and Cancel each forward to the wizard returned by GetWizard.
        /// </summary>
        public void Back() {
            this.GetWizard(this).Back();
        }

        public void Next() {
            this.GetWizard(this).Next();
        }

        public void Finish() {
            this.GetWizard(this).Finish();
        }

        public void Cancel() {
            this.GetWizard(this).Cancel();
        }

        /// <summary>
        /// Queues the search for the first focusable child on the dispatcher, then queues the Focus
        /// call separately. Both run after work already pending on the UI thread.
        /// </summary>
        internal void FocusFirstChild() {
            this.Dispatcher.BeginInvoke(() =>
            {
                Control firstControl = this.GetFirstFocusableChild();
                if (firstControl != null) this.Dispatcher.BeginInvoke(() => firstControl.Focus());
            });
        }

        /// <summary>
        /// These raise their events with the caller's sender, not this page.
        /// </summary>
        internal void NotifyOpened(object sender) {
            this.Opened(sender, EventArgs.Empty);
        }

        internal void NotifyClosing(object sender) {
            this.Closing(sender, EventArgs.Empty);
        }

        internal void NotifyClosed(object sender) {
            this.Closed(sender, EventArgs.Empty);
        }

        internal void NotifyWizardClosing(object sender) {
            this.WizardClosing(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Each returns true when a handler cancelled the click.
        /// </summary>
        internal bool NotifyBackClicked(object sender) {
            return NotifyCancelableEvent(sender, this.BackClicked);
        }

        internal bool NotifyNextClicked(object sender) {
            return NotifyCancelableEvent(sender, this.NextClicked);
        }

        internal bool NotifyFinishClicked(object sender) {
            return NotifyCancelableEvent(sender, this.FinishClicked);
        }

        internal bool NotifyCancelClicked(object sender) {
            return NotifyCancelableEvent(sender, this.CancelClicked);
        }

        /// <summary>
        /// All handlers share one CancelEventArgs and run in subscription order; the first handler
        /// that sets Cancel stops the rest. Example: with handlers A, B and C where B sets Cancel,
        /// C never runs and the result is true.
        /// </summary>
        private bool NotifyCancelableEvent(object sender, EventHandler<CancelEventArgs> handler) {
            bool cancelled = false;

            if (handler != null) {
                var e = new CancelEventArgs(cancelled);
                foreach (Delegate del in handler.GetInvocationList()) {
                    EventHandler<CancelEventArgs> method = (EventHandler<CancelEventArgs>)del;
                    method(sender, e);

                    if (e.Cancel) {
                        cancelled = true;
                        break;
                    }
                }
            }

            return cancelled;
        }

        /// <summary>
        /// The sender is always this page.
        /// </summary>
        private void NotifyButtonEventFired() {
            this.ButtonEventFired(this, EventArgs.Empty);
        }

        /// <summary>
        /// Climbs Parent links until a WizardDialog is found. If the chain ends without one, it
        /// falls back to searching MainPanel.ApplicationPanel for any WizardDialog.
        /// </summary>
        private WizardDialog GetWizard(FrameworkElement element) {
            if (element == null) {
                return MainPanel.ApplicationPanel.FindChild<WizardDialog>();
            }

            var parent = (FrameworkElement)element.Parent;

            if (parent is WizardDialog) {
                return (WizardDialog)parent;
            } else {
                return this.GetWizard(parent);
            }
        }
    }
}
