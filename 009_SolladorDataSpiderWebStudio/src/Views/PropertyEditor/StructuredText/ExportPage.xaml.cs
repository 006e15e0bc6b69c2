/*
 * Code-behind for an export page whose DataContext is an ExportViewModel. Validation runs when the
 * page loads and again on every change to the path text. Browse opens a file chooser in the folder
 * of an absolute path and writes the chosen path back on OK. Preview opens the current path in a
 * modal text previewer with the default charset. Finishing hands off to the view model.
 */
using System.IO;
using System.Windows;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.FileChooser;
using Sollador.DataSpider.WebStudio.Views.Explorer.Editor;
using System;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
	public partial class ExportPage
	{
		public ExportPage()
		{
			InitializeComponent();
			Loaded += (s, e) => ViewModel.ValidationService.Validate();
		}

		/// <summary>
		/// The cast is done on every access, so the DataContext must be an ExportViewModel before
		/// any handler runs.
		/// </summary>
		private ExportViewModel ViewModel
		{
			get { return (ExportViewModel)DataContext; }
		}

		private void OnPathChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			ViewModel.ValidationService.Validate();
		}

		private void OnBrowseButtonClick(object sender, RoutedEventArgs e)
		{
			string initialDir = ViewModel.Path;
			// An absolute path is replaced by its parent path through FilePath; any other value is
			// passed to the chooser unchanged.
			initialDir = FilePath.IsAbsolute(initialDir) ? new FilePath(initialDir).ParentAbsolutePath : initialDir;
			var chooser = new FileChooserDialog(initialDir, FileSystemType.DataSpider);
			// The handler is subscribed before the dialog is shown, so the close is always
			// handled.
			chooser.Closed += OnChooserClosed;
			chooser.ShowOpenDialog();
        }

		private void OnChooserClosed(object sender, FileChooserDialogClosedEventArgs e)
		{
			// A result other than OK leaves the path unchanged.
			if (e.Result == FileChooserDialogResult.OK)
			{
				ViewModel.Path = e.Path;
			}
		}

		private void OnPreviewButtonClick(object sender, RoutedEventArgs e)
		{
			// The charset service is fetched from the studio context on each click.
			var charsetInfo = Studio.StudioContext.GetService<ICharsetInfoService>();
			var preview = new TextEditor(null, ViewModel.Path, charsetInfo.DefaultCharsetName)
			{
				Type = TextEditorType.TextPreviewer
			};
			Controls.DialogUtil.ShowModalDialog(Studio.MainContentPanel, preview);
        }

		private void OnFinishClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The event arguments are not read; all finishing work is done by the view model.
			ViewModel.Finish();
		}
	}
}
