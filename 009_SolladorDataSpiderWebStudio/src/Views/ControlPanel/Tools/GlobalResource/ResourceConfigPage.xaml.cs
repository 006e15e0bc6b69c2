/*
 * Wizard page that edits a global resource's configuration through ResourceConfigViewModel and
 * saves it when Finish is clicked. The view model is initialized when the page opens. Each
 * GroupUpdated event walks the tabs, puts a SecurityConfigForm into the Security tab once, and
 * enables every tab only when the configuration is editable. On Finish, if PrepareToSave reports a
 * rename, the finish is cancelled and a warning dialog is shown, and confirming it saves and calls
 * Finish. A save runs the model save, then the security form update, and then raises
 * SaveCompleted.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.GlobalResource;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalResource;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
	public partial class ResourceConfigPage : WizardDialogPage
	{
		private readonly ResourceConfigViewModel model;
		/// <summary>
		/// This form is only created in OnGroupUpdated, and the save callback calls it, so a
		/// Security tab must have been set up before saving.
		/// </summary>
		private SecurityConfigForm securityConfigForm;

		/// <summary>
		/// The empty delegate lets the event be raised without a null check.
		/// </summary>
		public event EventHandler SaveCompleted = delegate {};

		public ResourceConfigPage(StudioContext context, ConfigMode mode, GlobalResourceInfo info, ButtonModel buttonModel)
		{
			InitializeComponent();

			model = new ResourceConfigViewModel(context, mode, info, buttonModel);
			model.GroupUpdated += OnGroupUpdated;

			Opened += OnOpened;
			FinishClicked += OnFinished;
			DataContext = model;
		}

		public override void InitButtons()
		{
			model.InitButtonsState();
		}

		private void OnGroupUpdated(object sender, EventArgs e)
		{
			foreach (TabItem tabItem in ConfigTabControl.Items)
			{
				PropertyConfigForm configForm = (PropertyConfigForm)tabItem.Content;
				// The Security tab is found by its header text. The Content check keeps an
				// existing form, so the form is built once, with the name and type the config had
				// at that moment.
				if (tabItem.Header.ToString() == GlobalResourceStrings.Security && !(configForm.Content is SecurityConfigForm))
				{
					securityConfigForm = new SecurityConfigForm(model.Config.Name, model.Config.Type);
                    configForm.Content = securityConfigForm;
				}

                // This runs for every tab, so each group update reapplies editability to all of
                // them.
                configForm.IsEnabled = model.IsConfigEditable;
			}
		}

		private void OnOpened(object sender, EventArgs e)
		{
			model.Init();
		}

		private void OnFinished(object sender, CancelEventArgs e)
		{
            ResourceUpdateArgs args = model.PrepareToSave();
            if (args.IsRenameRequesting)
            {
                // Cancelling keeps the wizard open while the user answers the warning; nothing is
                // saved yet.
                e.Cancel = true;

                ShowRenameWarningDialog(args);
                return;
            }

            Save(args);
		}

		private void ShowRenameWarningDialog(ResourceUpdateArgs args)
		{
			WarningDialog dialog = new WarningDialog(GlobalResourceStrings.RenameWarningDialogHeader, GlobalResourceStrings.RenameWarningDialogSummary, GlobalResourceStrings.RenameWarningDialogMessage);
			dialog.Closed += OnWarningDialogClosed;
			// The Tag carries the prepared args to the close handler so they need not be prepared
			// again.
			dialog.Tag = args;
			dialog.Show(GetGlobalResourceLayoutRoot(Studio.Instance));
		}

		private void OnWarningDialogClosed(object sender, WarningDialogClosedEventArgs e)
		{
			// Any result other than OK leaves the page open and unsaved.
			if (e.Result != WarningDialogResult.OK)
			{
				return;
			}

			WarningDialog dialog = (WarningDialog)sender;
			ResourceUpdateArgs args = (ResourceUpdateArgs)dialog.Tag;

			Save(args);

			// Finish is called here because the first finish attempt was cancelled at the rename
			// check.
			Finish();
		}

		private void Save(ResourceUpdateArgs args)
		{
			// Each step starts inside the previous step's callback: the model save, then the
			// security settings under the name and type from args.Config, then SaveCompleted.
			model.Save(args, delegate()
				                 {
									 securityConfigForm.Update(
										 args.Config.Name, args.Config.Type,
										 delegate()
										 {
											 SaveCompleted(this, EventArgs.Empty);
										 });
				                 });
		}

		private Panel GetGlobalResourceLayoutRoot(DependencyObject obj)
		{
			// Searches from Studio.Instance for the main panel so the warning appears over its
			// layout root; this assumes the panel is present.
			GlobalResourceMainPanel mainpanel = Framework.Util.ControlUtil.FindChild<GlobalResourceMainPanel>(obj);
			return mainpanel.LayoutRoot;
		}

		private void OnNameTextBoxTextChanged(object sender, TextChangedEventArgs e)
		{
			// Revalidates on every change to the name text.
			model.ValidationService.Validate();
		}

		private void OnExecutionTypeComboTextChanged(object sender, RoutedEventArgs e)
		{
			model.ValidationService.Validate();
		}
	}
}
