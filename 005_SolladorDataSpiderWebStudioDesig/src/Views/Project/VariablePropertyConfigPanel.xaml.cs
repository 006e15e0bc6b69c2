using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
	/// <summary>
	/// Variable property configuring panel.
	/// </summary>
	public partial class VariablePropertyConfigPanel : UserControl
	{
		/// <summary>
		/// Initialize an instance of VariablePropertyConfigPanel class.
		/// </summary>
		public VariablePropertyConfigPanel()
		{
			// Loads the XAML and wires the named elements (VariableName, GroupsTab); they are null
			// until this runs.
			InitializeComponent();
		}
	}
}
