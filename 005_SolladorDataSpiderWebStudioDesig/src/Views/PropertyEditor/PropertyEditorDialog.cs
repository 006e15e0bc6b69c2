/*
 * Hosts a field constraint editor's control in a modal dialog and undoes edits made there unless
 * the dialog is closed with OK. The constructor snapshots the editor's property with Clone. OK
 * clears the cancel flag before closing. When the window becomes hidden with the flag still set,
 * the handler copies the snapshot value back, and in every case it then detaches the control from
 * the layout.
 */
using System.Windows;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources.Designer.PropertyEditor;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Infragistics.Controls.Interactions;
using WindowState = Infragistics.Controls.Interactions.WindowState;

namespace Sollador.DataSpider.WebStudio.Designer.Views.PropertyEditor
{
    public partial class PropertyEditorDialog : XamDialogWindow
    {
        private readonly FieldConstraintEditor editor;
        private Property oldProperty;
        private bool cancel;

        public PropertyEditorDialog( FieldConstraintEditor editor )
        {
            InitializeComponent();
            this.editor = editor;
            // The title is filled from the constraint's "label" entry.
            Header = string.Format( DesignerPropertyEditorStrings.PropertyEditorDialogPropertyEditorDialogTitle, editor.Constraint["label"] );
            // Starts as cancelled, so closing by Cancel or by any route other than OK restores the
            // snapshot.
            IsCancel = true;
            LayoutRoot.Children.Add( editor.Control );
            OKButton.Click += OKButton_Click;
            CancelButton.Click += CancelButton_Click;
            WindowStateChanged += ( s, e ) =>
                                      {
                                          if ( e.NewWindowState == WindowState.Hidden )
                                          {
                                              if ( IsCancel )
                                              {
                                                  // Only SimpleProperty (its Value) and TableProperty
                                                  // (its Values) are copied back from the snapshot.
                                                  if ( OldProperty is SimpleProperty )
                                                  {
                                                      ( ( SimpleProperty ) editor.Property ).Value = ( ( SimpleProperty ) OldProperty ).Value;
                                                  }
                                                  else if ( OldProperty is TableProperty )
                                                  {
                                                      ( ( TableProperty ) editor.Property ).Values = ( ( TableProperty ) OldProperty ).Values;
                                                  }
                                              }
                                              // Detaching the control lets the same editor control
                                              // be added to a new dialog on the next launch, since
                                              // an element can have only one parent.
                                              LayoutRoot.Children.Remove( Editor.Control );
                                          }
                                      };
            // Taken once when the dialog is built, so the snapshot holds the value as it was
            // before the dialog was shown.
            OldProperty = Editor.Property.Clone();
        }

        private FieldConstraintEditor Editor
        {
            get { return editor; }
        }

        private Property OldProperty
        {
            get { return oldProperty; }
            set { oldProperty = value; }
        }

        private bool IsCancel
        {
            get { return cancel; }
            set { cancel = value; }
        }

        private void OKButton_Click( object sender, RoutedEventArgs e )
        {
            IsCancel = false;
            Close();
        }

        private void CancelButton_Click( object sender, RoutedEventArgs e )
        {
            Close();
        }
    }
}
