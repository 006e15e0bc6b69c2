/*
 * Lets the user pick a schema source on a wizard page: a component, an XML file or a DTD file.
 * Each time a radio button is checked, only the controls of the checked source are enabled and
 * shown in black, and the others are grayed out. A browse click opens a file chooser that starts
 * near the path already typed and shows only the matching file type. When that dialog closes with
 * OK, the chosen path is written back into the matching text box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Views.Controls.FileChooser;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using System.Windows.Media;
using Sollador.DataSpider.WebStudio.Models.FileSystem;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema {

	/// <summary>
	/// 매퍼 창에서 스키마를 로드하기 위한 방식을 선택하는 페이지를 나타냅니다.
	/// </summary>
	public partial class LoadSchemaOptionPage : WizardDialogPage {

		private static readonly Brush EnabledBrush = new SolidColorBrush(Colors.Black);
		private static readonly Brush DisabledBrush = new SolidColorBrush(Colors.Gray);

		private static readonly FileFilter XmlFileFilter = new FileFilter(new[] { "xml" }, MapperStrings.LoadSchemaOptionXmlFile);
		private static readonly FileFilter DtdFileFilter = new FileFilter(new[] { "dtd" }, MapperStrings.LoadSchemaOptionDtdFile);

		public event Action Applied = () => { };

		public LoadSchemaOptionPage() {
			this.InitializeComponent();
		}

		private void OnChooseFileClick(object sender, RoutedEventArgs e) {

			// The button is identified by its Name, so any button other than the XML one opens the
			// DTD chooser.
			if (FromXmlFileButton.Name.Equals(((Button) sender).Name)) {

				this.OpenFileChooser(true);

			} else {

				this.OpenFileChooser(false);
			}
		}

		private void OpenFileChooser(bool openXmlFileChooser) {

			var path = (openXmlFileChooser ? FromXmlFileTextBox.Text : FromDtdFileTextBox.Text).Trim();
			
			// An absolute path such as /a/b.xml starts the chooser in /a. Relative or empty text
			// is passed through unchanged.
			path = FilePath.IsAbsolute(path) ? new FilePath(path).ParentAbsolutePath : path;
			
			var fileChooserDialog = new FileChooserDialog(path, FileSystemType.DataSpider);
			fileChooserDialog.AddFilter(openXmlFileChooser ? XmlFileFilter : DtdFileFilter);

			// The handler is attached before the dialog is shown. Any result other than OK leaves
			// the text box unchanged.
			fileChooserDialog.Closed += (s, e) => {

				if (e.Result != FileChooserDialogResult.OK) {
					return;
				}

				if (openXmlFileChooser) {

					FromXmlFileTextBox.Text = e.Path;

				} else {
					
					FromDtdFileTextBox.Text = e.Path;
				}
			};

			fileChooserDialog.ShowOpenDialog();
		}

		/// <summary>
		/// All three groups are recomputed from the current check states, whichever radio button
		/// raised the event.
		/// </summary>
		private void OnRadioButtonChecked(object sender, RoutedEventArgs e) {

			if (FromComponenRadioButton.IsChecked.Value) {

				FromComponenLabel.Foreground = EnabledBrush;
				FromComponenComboBox.IsEnabled = true;

			} else {

				FromComponenLabel.Foreground = DisabledBrush;
				FromComponenComboBox.IsEnabled = false;
			}

			if (FromXmlFileRadioButton.IsChecked.Value) {

				FromXmlFileLabel.Foreground = EnabledBrush;
				FromXmlFileTextBox.IsEnabled = true;
				FromXmlFileButton.IsEnabled = true;

			} else {

				FromXmlFileLabel.Foreground = DisabledBrush;
				FromXmlFileTextBox.IsEnabled = false;
				FromXmlFileButton.IsEnabled = false;
			}

			if (FromDtdFileRadioButton.IsChecked.Value) {

				FromDtdFileLabel.Foreground = EnabledBrush;
				FromDtdFileTextBox.IsEnabled = true;
				FromDtdFileButton.IsEnabled = true;

			} else {

				FromDtdFileLabel.Foreground = DisabledBrush;
				FromDtdFileTextBox.IsEnabled = false;
				FromDtdFileButton.IsEnabled = false;
			}
		}
	}

}
