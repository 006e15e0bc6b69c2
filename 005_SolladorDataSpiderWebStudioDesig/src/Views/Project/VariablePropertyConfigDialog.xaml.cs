/*
 * Code-behind for the variable property dialog: OK closes it and then raises Applied, while Cancel
 * only closes it, so Applied means the user accepted.
 */
using Microsoft.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Sollador.DataSpider.WebStudio.Models.Project;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
	public partial class VariablePropertyConfigDialog
	{
		/// <summary>
		/// Starts with an empty delegate so it can be raised without a null check.
		/// </summary>
		public event EventHandler Applied = delegate { };

		public VariablePropertyConfigDialog()
		{
			// Required to initialize variables
			InitializeComponent();
		}

		private void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			// Close comes first, so Applied handlers run after the dialog has been told to close.
			Close();
			Applied(this, EventArgs.Empty);
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
