/*
 * Dialog for entering an OAuth 2.0 authorization code. Every edit of the text box is passed to the
 * view model. Complete hands the code over through viewModel.Complete before closing, while Cancel
 * closes without calling it.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.OAuth2
{
	public partial class AuthzCodeEditor : Infragistics.Controls.Interactions.XamDialogWindow
	{
		public AuthzCodeEditor()
		{
			InitializeComponent();
		}

		private void OnCompleteButtonClick(object sender, RoutedEventArgs e)
		{
			AuthzCodeEditorViewModel viewModel = (AuthzCodeEditorViewModel)DataContext;
			viewModel.Complete();

			Close();
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void OnAuthzCodeChanged(object sender, TextChangedEventArgs e)
		{
			AuthzCodeEditorViewModel viewModel = (AuthzCodeEditorViewModel)DataContext;
			string authzCode = ((TextBox)sender).Text;

			viewModel.UpdateAuthzCode(authzCode);

			// Finishing becomes possible as soon as any non-empty code has been typed.
			if( authzCode != null && authzCode.Length > 0 )
			{
				viewModel.CanFinish = true;
			}
		}
	}
}
