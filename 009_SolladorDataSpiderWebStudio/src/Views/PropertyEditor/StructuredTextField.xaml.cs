/*
 * Code-behind for a field control whose constructor loads its XAML and then attaches ControlUtil's
 * double-click preventer to WizardButton. The preventer must be attached after
 * InitializeComponent, because named elements such as WizardButton are only assigned once the XAML
 * has been loaded.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Explorer.Editor;
using Infragistics.Controls.Interactions;
using Sollador.DataSpider.WebStudio.Views.Explorer;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
	public partial class StructuredTextField : UserControl
	{
		public StructuredTextField()
		{
            InitializeComponent();

            // ダブルクリック防止の処理をつける。（同時に１つしか編集ウィンドウが開かないようにする）
            ControlUtil.AddDoubleClickPreventer(this.WizardButton);
		}
	}
}
