/*
 * Stands in for a table or multi-line editor inside the property inspector. Its edit button opens
 * a fresh PropertyEditorDialog around the assigned Editor, shown modally over the studio's main
 * content panel, and an OK click then applies the view model's configuration.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Designer.Views.PropertyInspector;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;
using Sollador.DataSpider.WebStudio.Views;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Designer.Views.PropertyEditor
{
    public partial class PropertyEditorDialogLaunchEditor : UserControl
    {
        private readonly ComponentPropertyConfigViewModel propertyConfigViewModel;
        private FieldConstraintEditor editor;

        public PropertyEditorDialogLaunchEditor( ComponentPropertyConfigViewModel propertyConfigViewModel )
        {
            InitializeComponent();
            this.propertyConfigViewModel = propertyConfigViewModel;
        }

        public ComponentPropertyConfigViewModel PropertyConfigViewModel { get { return propertyConfigViewModel; } }

        public FieldConstraintEditor Editor
        {
            get { return editor; }
            set
            {
                editor = value;
            }
        }

        private void EditButton_Click( object sender, RoutedEventArgs e )
        {
            // Editor must be assigned before the button is clicked, and each click builds a new
            // dialog.
            var dialog = new PropertyEditorDialog( Editor );
            // Subscribed after the dialog's own OK handler, so it runs after that handler has
            // cleared the cancel flag and closed the dialog.
            dialog.OKButton.Click += OKButton_Click;
            DialogUtil.ShowModalDialog( Studio.MainContentPanel, dialog );
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            
            PropertyConfigViewModel.Apply(null);
        }
    }
}
