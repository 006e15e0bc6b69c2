using System.Linq;
using System.Windows;
using Infragistics.Controls.Interactions.Primitives;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views;
using Sollador.DataSpider.WebStudio.Views.ControlPanel;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;
namespace Sollador.DataSpider.WebStudio.Designer.Views.PropertyEditor
{
	/// <summary>
	/// Handler of ResourceComboBox
	/// </summary>
	public abstract class ResourceComboBoxHandlerBase : IResourceComboBoxHandler
	{
		#region Abstract members

		/// <summary>
		/// Tells it can accept current combobox.
		/// </summary>
		/// <param name="comboBox">Current combobox.</param>
		/// <returns>Whether it can accept current combobox.</returns>
		public abstract bool CanAccept(ResourceComboBox comboBox);

		/// <summary>
		/// Find ComponentPropertyConfigViewModel from comboBox.
		/// </summary>
		/// <param name="comboBox">Current combobox.</param>
		/// <returns>Reference ComponentPropertyConfigViewModel.</returns>
		protected abstract ComponentPropertyConfigViewModel FindViewModel(ResourceComboBox comboBox);

		#endregion Abstract members

		/// <summary>
		/// Shows whether the global resource panel is showing or not, when this flag is true, 
		/// it means the global resource panel is showing and the previous ComponentPropertyConfigDialog
		/// will open again by just setting this flag false.
		/// </summary>
		public bool IsGlobalResourceShowing
		{
			// Set to true only by OnGlobalResourceOpened; this class never resets it.
			get;
			set;
		}

		/// <summary>
		/// Adds a new global resource.
		/// </summary>
		/// <param name="comboBox">Current combobox.</param>
		public void AddResource(ResourceComboBox comboBox)
		{
			// Remembered so Update can refresh this dialog's constraints after the resource panel
			// closes; may be null.
			this.ViewModel = this.FindViewModel(comboBox);

			this.ShowResourceAddDialog();
		}

		/// <summary>
		/// Edits a global resource.
		/// </summary>
		/// <param name="comboBox">Current combobox.</param>
		public void EditResource(ResourceComboBox comboBox)
		{
			this.ViewModel = this.FindViewModel(comboBox);

			// The callback sets IsGlobalResourceShowing once the control panel has opened.
			Studio.Instance.OpenControlPanel(ToolKey.GlobalResource, this.OnGlobalResourceOpened);
		}

		/// <summary>
		/// Update to ViewModel.
		/// </summary>
		/// <param name="comboBox">Current combobox.</param>
		public virtual void Update(ResourceComboBox comboBox)
		{
			// Does nothing unless AddResource or EditResource ran first; clearing ViewModel makes
			// a second call a no-op.
			if (this.ViewModel != null)
			{
				this.ViewModel.UpdateConstraints();
				ViewModel = null;
			}
		}

		/// <summary>
		/// Gets and sets ViewModel.
		/// </summary>
		protected ComponentPropertyConfigViewModel ViewModel
		{
			get; private set;
		}

		private void ShowResourceAddDialog()
		{
			// The lookup is deferred through the dispatcher so it runs after the control panel has
			// been opened.
			Studio.Instance.OpenControlPanel(ToolKey.GlobalResource, () =>
			{
				(Deployment.Current).Dispatcher.BeginInvoke(() =>
				{
					var mainPanel = ControlUtil.FindChild<GlobalResourceMainPanel>(MainPanel.ApplicationPanel);
					// If the main panel is not in the visual tree yet, the whole open-and-look-up
					// is repeated, with no retry limit.
					if (mainPanel == null)
					{
						ShowResourceAddDialog();
						return;
					}

					// With no view model, the create dialog is opened with a null module name.
					string moduleName = null;
					if (this.ViewModel != null)
					{
						moduleName = this.ViewModel.ModuleName;
					}

					mainPanel.ShowCreateConfigDialog(moduleName);
					// The flag is set only after the create dialog has been shown.
					this.OnGlobalResourceOpened();
				});
			});
		}

		private void OnGlobalResourceOpened()
		{
			this.IsGlobalResourceShowing = true;
		}
	}

	/// <summary>
	/// Handler of ResourceComboBox that described in ComponentPropertyConfigDialog
	/// </summary>
	public class ComponentDialogResourceComboBoxHandler : ResourceComboBoxHandlerBase
	{
		/// <summary>
		/// Tells it in ComponentPropertyConfigDialog and determine it can accept current combobox.
		/// </summary>
		/// <param name="comboBox">Current combobox.</param>
		/// <returns>Whether it can accept current combobox.</returns>
		public override bool CanAccept(ResourceComboBox comboBox)
		{
			// Accepts only comboboxes inside a DialogRootPanel whose window is a
			// ComponentPropertyConfigDialog.
			return this.GetDialog(comboBox) != null;
		}

		/// <summary>
		/// Gets ComponentPropertyConfigViewModel.
		/// </summary>
		/// <param name="comboBox">Current combobox.</param>
		/// <returns>Reference ComponentPropertyConfigViewModel.</returns>
		protected override ComponentPropertyConfigViewModel FindViewModel(ResourceComboBox comboBox)
		{
			ComponentPropertyConfigDialog dialog = GetDialog(comboBox);
			if (dialog != null)
			{
				// The cast throws InvalidCastException if the dialog's DataContext is not a
				// ComponentPropertyConfigViewModel.
				return (ComponentPropertyConfigViewModel)dialog.DataContext;
			}

			return null;
		}

		private ComponentPropertyConfigDialog GetDialog(ResourceComboBox comboBox)
		{
			// Walks up the visual tree from the combobox to the nearest DialogRootPanel.
			var parent = ControlUtil.FindParent<DialogRootPanel>(comboBox);
			if (parent != null && parent.DialogWindow is ComponentPropertyConfigDialog)
			{
				return (ComponentPropertyConfigDialog)parent.DialogWindow;
			}

			return null;
		}
	}
}
