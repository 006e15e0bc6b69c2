/*
 * Lets the user view and change the server's log archive and deletion settings. DSLogConfigModel
 * holds two retention periods and two enable flags. Each change to one of these raises
 * PropertyChanged and then ValueChanged, which first rebuilds the description texts.
 * DSLogConfigViewModel fetches the current DSLogConfig through a LoggingManager callback, copies
 * it into the model and keeps it as the baseline for HasChanges. ApplyCommand is enabled only when
 * both periods pass ValidationService and something differs from the baseline. Executing it sends
 * a new config, and the save callback makes that config the new baseline and raises ChangeSaved.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Input;
using Sollador.DataSpider.WebStudio.Models.Logging;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using static Sollador.DataSpider.WebStudio.Views.Studio;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer {
	public class DSLogConfigModel : INotifyPropertyChanged {
		private int logRetentionPeriod;
		private bool isLogDeleteEnabled;
		private bool canEditLogRetentionPeriod;
		private int archiveRetentionPeriod;
		private bool isLogArchiveEnabled;
		private bool canEditArchiveRetentionPeriod;
		private string logRetentionDescription;
		private string archiveRetentionDescription;

		public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
		public event EventHandler ValueChanged = (sender, e) => { };

		public int LogRetentionPeriod {
			get { return logRetentionPeriod; }
			set {
				ValidatePeriod("LogRetentionPeriod", value);
				logRetentionPeriod = value;
				NotifyPropertyChanged("LogRetentionPeriod");
				NotifyValueChanged();
			}
		}
		public bool IsLogArchiveEnabled {
			get { return isLogArchiveEnabled; }
			set {
				this.isLogArchiveEnabled = value;
				NotifyPropertyChanged("IsLogArchiveEnabled");
				NotifyValueChanged();
				// The edit flag is set after ValueChanged has fired, so handlers of that event
				// still see the previous flag. Editing is allowed only for a root login while
				// archiving is on.
				this.CanEditLogRetentionPeriod = DSLogConfigViewModel.IsLoginUserRoot && this.isLogArchiveEnabled;
			}
		}
		public bool CanEditLogRetentionPeriod {
			get { return canEditLogRetentionPeriod; }
			set { canEditLogRetentionPeriod = value; NotifyPropertyChanged("CanEditLogRetentionPeriod"); }
		}
		public string LogRetentionDescription {
			get { return logRetentionDescription; }
			set { this.logRetentionDescription = value; NotifyPropertyChanged("LogRetentionDescription"); }
		}

		public int ArchiveRetentionPeriod {
			get { return archiveRetentionPeriod; }
			set {
				ValidatePeriod("ArchiveRetentionPeriod", value);
				archiveRetentionPeriod = value;
				NotifyPropertyChanged("ArchiveRetentionPeriod");
				NotifyValueChanged();
			}
		}
		public bool IsLogDeleteEnabled {
			get { return isLogDeleteEnabled; }
			set {
				this.isLogDeleteEnabled = value;
				NotifyPropertyChanged("IsLogDeleteEnabled");
				NotifyValueChanged();
				// Same pattern as the archive flag: the archive period can be edited only by a
				// root login while deletion is on.
				CanEditArchiveRetentionPeriod = DSLogConfigViewModel.IsLoginUserRoot && this.isLogDeleteEnabled;
			}
		}
		public bool CanEditArchiveRetentionPeriod {
			get { return canEditArchiveRetentionPeriod; }
			set { this.canEditArchiveRetentionPeriod = value; NotifyPropertyChanged("CanEditArchiveRetentionPeriod"); }
		}
		public string ArchiveRetentionDescription {
			get { return archiveRetentionDescription; }
			set { archiveRetentionDescription = value; NotifyPropertyChanged("ArchiveRetentionDescription"); }
		}

		private void ValidatePeriod(string propertyName, int value) {
			if (value < 0) {
				// Zero is accepted and any negative value is rejected. The setter throws before
				// assigning, so the field keeps its old value. The message is formatted with
				// int.MaxValue as its upper bound.
				throw new ValidationException(string.Format(DSServerStrings.InvalidPeriodErrorMessage, int.MaxValue));
			}
		}

		private void NotifyPropertyChanged(string propertyName) {
			this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		private void NotifyValueChanged() {
			// Descriptions are rebuilt before listeners run, so ValueChanged handlers read text
			// that matches the current values.
			SetDescriptions();
			this.ValueChanged(this, EventArgs.Empty);
		}

		private void SetDescriptions() {
			// For example, with archiving on and a period of 7, the 7 is formatted into the
			// archive-and-compress text. With archiving off, a fixed no-compress text is used and
			// the period is ignored.
			LogRetentionDescription = isLogArchiveEnabled 
				? string.Format(DSServerStrings.DSLogDescriptionArchiveAndCompress, this.logRetentionPeriod)
				: DSServerStrings.DSLogDescriptionNoCompress;
			// Deletion decides whether any period is shown. The archive flag then picks between
			// compress-and-delete and archive-and-delete, both formatted with
			// archiveRetentionPeriod.
			if (isLogDeleteEnabled) {
				ArchiveRetentionDescription = isLogArchiveEnabled
					? string.Format(DSServerStrings.DSLogDescriptionCompressAndDelete, archiveRetentionPeriod)
					: string.Format(DSServerStrings.DSLogDescriptionArchiveAndDelete, archiveRetentionPeriod);
			} else {
				ArchiveRetentionDescription = DSServerStrings.DSLogDescriptionNoDelete;
			}
		}
	}

	public class DSLogConfigViewModel {
		public event EventHandler ChangeSaved = (sender, e) => { };

		private readonly DSLogConfigModel model;
		private readonly ApplyCommand applyCommand;
		private readonly ValidationService validationService;
		private DSLogConfig config;
		
		/// <summary>
		/// Init's callback writes into the model, so the model and command must exist before it
		/// runs.
		/// </summary>
		public DSLogConfigViewModel() {
			model = new DSLogConfigModel();
			applyCommand = new ApplyCommand(this);
			validationService = new ValidationService();
			Init();
		}

		public static bool IsLoginUserRoot {
			get { return StudioContext.LoginUser.IsRoot; }
		}

		public DSLogConfigModel Model {
			get { return this.model; }
		}

		public ICommand ApplyCommand {
			get { return this.applyCommand; }
		}

		public ValidationService ValidationService {
			get { return this.validationService; }
		}

		public bool IsLogRetentionPeriodValid {
			get {
				// The log period only counts as invalid while archiving is on (the flag that lets it
				// be edited); the archive check below depends on deletion instead.
				if (!model.IsLogArchiveEnabled) {
					return true;
				}
				// The key names the bound property path, so it has to match the binding used by
				// the view.
				return validationService.GetErrors("Model.LogRetentionPeriod").Count == 0;
			}
		}

		public bool IsArchiveRetentionPeriodValid {
			get {
				// This check counts only while deletion is on, which is the same flag that makes
				// this period editable.
				if (!model.IsLogDeleteEnabled) {
					return true;
				}
				return validationService.GetErrors("Model.ArchiveRetentionPeriod").Count == 0;
			}
		}

		public bool HasChanges {
			get {
				// Until the first config arrives, config is null and HasChanges is false, which
				// keeps Apply disabled.
				return config != null && (
					config.ArchiveRetentionPeriod != model.ArchiveRetentionPeriod ||
					config.IsLogArchiveEnabled != model.IsLogArchiveEnabled ||
					config.LogRetentionPeriod != model.LogRetentionPeriod ||
					config.IsLogDeleteEnabled != model.IsLogDeleteEnabled);
			}
		}

		public void NotifyApplyCanExecuteChanged() {
			this.applyCommand.NotifyCanExecuteChanged();
		}

		public void ApplyChanges() {
			var newConfig = new DSLogConfig {
				ArchiveRetentionPeriod = model.ArchiveRetentionPeriod,
				IsLogArchiveEnabled = model.IsLogArchiveEnabled,
				LogRetentionPeriod = model.LogRetentionPeriod,
				IsLogDeleteEnabled = model.IsLogDeleteEnabled,
			};
			// The model's values are snapshotted now. Only when the update callback runs does
			// newConfig become the baseline, after which HasChanges is false until the next edit.
			LoggingManager.Instance.UpdateDSLogConfig(newConfig,
				() => {
					Refresh(newConfig);
					this.ChangeSaved(this, EventArgs.Empty);
				});
		}

		private void Init() {
			LoggingManager.Instance.GetDSLogConfig(
				(DSLogConfig config) => {
					Refresh(config);
				});
		}

		private void Refresh(DSLogConfig config) {
			// The baseline is stored before the model setters run, so change notifications raised
			// while copying compare the model against the new config.
			this.config = config;
			model.LogRetentionPeriod = config.LogRetentionPeriod;
			model.IsLogDeleteEnabled = config.IsLogDeleteEnabled;
			model.ArchiveRetentionPeriod = config.ArchiveRetentionPeriod;
			model.IsLogArchiveEnabled = config.IsLogArchiveEnabled;
			// The handler is attached here, after the first load's values have been copied, so
			// that later edits re-query whether Apply can run.
			model.ValueChanged += (o, e) => NotifyApplyCanExecuteChanged();
		}
    }

	public class ApplyCommand : ICommand {
		public event EventHandler CanExecuteChanged = (sender, e) => { };

		private readonly DSLogConfigViewModel viewModel;

		public ApplyCommand(DSLogConfigViewModel viewModel) {
			this.viewModel = viewModel;
		}

		public bool CanExecute(object parameter) {
			// All three conditions must hold. A period that cannot currently be edited counts as
			// valid regardless of its errors.
			return viewModel.IsArchiveRetentionPeriodValid && viewModel.IsLogRetentionPeriodValid && viewModel.HasChanges;
		}

		public void Execute(object parameter) {
			viewModel.ApplyChanges();
		}

		public void NotifyCanExecuteChanged() {
			// Raising this makes WPF call CanExecute again and refresh the enabled state of the
			// bound button.
			this.CanExecuteChanged(this, EventArgs.Empty);
		}
	}
}
