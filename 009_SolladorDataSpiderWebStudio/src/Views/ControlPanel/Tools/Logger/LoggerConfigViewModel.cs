/*
 * Backs the logger configuration page in two modes: create mode, when no LoggerModel is given, and
 * edit mode. A null loggerModel is the only test for create mode. The constructor wires a
 * LoggerPropertyConfigurator and a ValidationService, and every event either raises recomputes the
 * Finish button. A constraint reset also adds one property group to Groups for each new key.
 * SaveLogger packs the name, type and properties into a Logger and hands it to LoggingManager,
 * which raises LoggerSaved through its callback.
 */
using System;
using System.Collections.ObjectModel;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Logging;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Logger
{
	/// <summary>
	/// ロガーの編集画面用の ViewModel クラス
	/// </summary>
	public class LoggerConfigViewModel
	{
		private readonly StudioContext context;

		private readonly LoggerModel loggerModel;

		private readonly ButtonModel buttonModel;

		private readonly LoggerName loggerName;

		private readonly LoggerPropertyConfigurator configurator;

		private readonly ValidationService validationService;

		private readonly ObservableCollection<ConfigElementGroup> groups = new ObservableCollection<ConfigElementGroup>();


		/// <summary>
		/// ロガー作成・編集後のイベント
		/// </summary>
		public event EventHandler LoggerSaved = delegate{};


		/// <summary>
		/// 作成モードでのコンストラクタ
		/// </summary>
		public LoggerConfigViewModel (StudioContext context, ButtonModel buttonModel, string[] loggerNames)
			: this(context, null, buttonModel, loggerNames)
		{
		}

		/// <summary>
		/// 編集モードでのコンストラクタ
		/// </summary>
		public LoggerConfigViewModel (StudioContext context, LoggerModel loggerModel, ButtonModel buttonModel, string[] loggerNames)
		{
			Assert.NotNull(context, "StudioContext");
			this.context = context;
			this.loggerModel = loggerModel;
			this.buttonModel = buttonModel;
			// loggerModel must already be assigned here, because IsCreateMode and IsEditable both
			// read it.
			loggerName = new LoggerName(loggerNames, IsCreateMode, IsEditable);
			configurator = IsCreateMode ? new LoggerPropertyConfigurator(context, IsEditable) : new LoggerPropertyConfigurator(context, IsEditable, loggerModel.Properties);
			validationService = new ValidationService();
			if (!IsCreateMode)
			{
				// Type forwards to the configurator, so this line must come after the configurator
				// is created.
				Type = loggerModel.Type;
			}

			configurator.ConstraintsReset += OnConstraintsReset;
			configurator.ConstraintsUpdated += OnConstraintsUpdated;
			validationService.ValidationExecuted += OnValidationExecuted;
		}

		/// <summary>
		/// ボタンモデルを設定する
		/// </summary>
		public void SetButtonState ()
		{
			// Back is offered only in create mode, where the type selection page comes before this
			// one. Next stays off because this is the last page.
			buttonModel.IsBackEnabled = IsCreateMode;
			buttonModel.IsNextEnabled = false;
			buttonModel.IsFinishEnabled = IsEditable;
			buttonModel.IsCancelEnabled = true;
		}

		/// <summary>
		/// ロガーの情報の初期化
		/// </summary>
		public void Initialize()
		{
			// In create mode the name is seeded from the chosen type's BaseName, so Type must
			// already be set. In edit mode the existing name is kept.
			Name.Setup(IsCreateMode ? Type.BaseName : loggerModel.Name);
			configurator.CreateConstraintsAsync(null);
		}

		/// <summary>
		/// ロガーを保存する
		/// </summary>
		public void SaveLogger ()
		{
			Models.Logging.Logger logger = new Models.Logging.Logger
				                {
					                Name = loggerName.Name,
					                Type = Type,
					                Properties = configurator.GetProperties()
				                };
			// Edit mode passes the old name to UpdateLogger, so the stored logger is still found
			// when the name has changed. LoggerSaved is raised from LoggingManager's callback, not
			// here.
			if (IsCreateMode)
			{
				AddLogger(logger);
			}
			else
			{
				UpdateLogger(logger);
			}
		}

		/// <summary>
		/// ロガー名が変更されているか
		/// </summary>
		public bool HasNameChanged
		{
			get { return loggerName.Name != loggerModel.Name; }
		}

		/// <summary>
		/// ロガー作成モードかどうか
		/// </summary>
		public bool IsCreateMode
		{
			get { return loggerModel == null; }
		}

		public ValidationService ValidationService
		{
			get { return validationService; }
		}

		public LoggerName Name
		{
			get { return loggerName; }
		}

		public ObservableCollection<ConfigElementGroup> Groups
		{
			get { return groups; }
		}

		public LoggerType Type
		{
			get { return configurator.Type; }
			set { configurator.Type = value; }
		}

		private bool IsEditable
		{
			get
			{
				// A new logger is always editable. An existing one defers to
				// LoggerModel.IsEditable, which allows root or the owner.
				if (IsCreateMode)
				{
					return true;
				}
				return loggerModel.IsEditable;
			}
		}

		private void AddLogger (Models.Logging.Logger logger)
		{
			LoggingManager.Instance.AddLogger(logger, () => LoggerSaved(this, EventArgs.Empty));
		}

		private void UpdateLogger (Models.Logging.Logger logger)
		{
			LoggingManager.Instance.UpdateLogger(loggerModel.Name, logger, () => LoggerSaved(this, EventArgs.Empty));
		}

		private void OnConstraintsReset (object sender, ConstraintResetEventArgs e)
		{
			ToggleIsFinishEnabled();
			// Only keys without a group are added, so repeated resets leave existing groups in
			// place and never create duplicates.
			foreach (string key in configurator.GetGroupKeys())
			{
				ConfigElementGroup group = GetGroup(key);

				if (group == null)
				{
					groups.Add(new ConfiguratorConfigElementGroup(key, configurator.GetLabel(key), configurator));
				}
			}
		}

		private void OnConstraintsUpdated (object sender, ConstraintUpdatedEventArgs e)
		{
			ToggleIsFinishEnabled();
		}

		private void OnValidationExecuted (object sender, EventArgs e)
		{
			ToggleIsFinishEnabled();
		}

		private void ToggleIsFinishEnabled ()
		{
			// Finish stays enabled only while the logger may be edited and neither the name
			// validation nor the properties have errors.
			buttonModel.IsFinishEnabled = IsEditable && !validationService.HasErrors && !configurator.HasErrors;
		}

		/// <summary>
		/// Searches the groups one by one by key and returns null when none matches.
		/// </summary>
		private ConfigElementGroup GetGroup (string key)
		{
			foreach (ConfigElementGroup group in groups)
			{
				if (group.Key == key)
				{
					return group;
				}
			}

			return null;
		}
	}
}
