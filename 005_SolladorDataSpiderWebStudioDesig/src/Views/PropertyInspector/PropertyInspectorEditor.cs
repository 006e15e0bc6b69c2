/*
 * Builds the value editor for one property inspector cell. Setting Field runs
 * FieldPropertyChanged, which picks a factory by the constraint's Java class name, creates a cell
 * editor with the current EditorContext and adds its configured control to LayoutRoot. Table and
 * multi-line editors are wrapped in a launch button that opens PropertyEditorDialog, and check
 * box, time span and file input editors get compact styling. A fill-in editor for the "name" key
 * validates each new value against the script, so EditorContext should be set before Field and
 * PropertyConfigViewModel before any name is typed.
 */
using System.ComponentModel.DataAnnotations;
using ValidationResult = System.ComponentModel.DataAnnotations.ValidationResult;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Designer.Views.PropertyEditor;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Designer.Views.PropertyInspector
{
    /// <summary>
    /// PropertyInspector에 등록되는 Value에 대한 Editor 컨트롤
    /// </summary>
    public partial class PropertyInspectorEditor : UserControl
    {
        /// <summary>
        /// Plain backing fields that the dependency property callbacks copy into; the CLR
        /// properties read these rather than GetValue, so setting them directly leaves the
        /// dependency property values unchanged.
        /// </summary>
        private EditorContext editorContext;        
        private ComponentPropertyConfigViewModel propertyConfigViewModel;

        public PropertyInspectorEditor()
        {
            InitializeComponent();
        }

        public ComponentPropertyConfigViewModel PropertyConfigViewModel
        {
            get { return propertyConfigViewModel; }
            set { propertyConfigViewModel = value; }
        }

        public EditorContext EditorContext
        {
            get { return editorContext; }
            set { editorContext = value; }
        }

        /// <summary>
        /// 설정할 Property를 지정한다.
        /// </summary>
        public ConfigElementField Field
        {
            get { return ( ConfigElementField ) GetValue( FieldProperty ); }
            set { SetValue( FieldProperty, value ); }
        }

        public static readonly DependencyProperty PropertyConfigViewModelProperty = DependencyProperty.Register( "PropertyConfigViewModel", typeof ( ComponentPropertyConfigViewModel ), typeof ( PropertyInspectorEditor ), new PropertyMetadata( ( d, e ) => ( ( PropertyInspectorEditor ) d ).PropertyConfigViewModel = ( ComponentPropertyConfigViewModel ) e.NewValue ) );
        public static readonly DependencyProperty FieldProperty = DependencyProperty.Register( "Field", typeof ( ConfigElementField ), typeof ( PropertyInspectorEditor ), new PropertyMetadata( ( d, e ) => ( ( PropertyInspectorEditor ) d ).FieldPropertyChanged( ( ConfigElementField ) e.NewValue ) ) );
        public static readonly DependencyProperty EditorContextProperty = DependencyProperty.Register( "EditorContext", typeof ( EditorContext ), typeof ( PropertyInspectorEditor ), new PropertyMetadata( ( d, e ) => ( ( PropertyInspectorEditor ) d ).EditorContext = ( EditorContext ) e.NewValue ) );

        private void FieldPropertyChanged(ConfigElementField field)
        {
            // A null field clears the cell and creates no editor.
            if ( field == null )
            {
                LayoutRoot.Children.Clear();
                return;
            }

            var factory = FieldConstraintEditorFactoryManager.Instance.GetFactory(field.FieldConstraint.JavaClassName);
            var editor = factory.CreateCellEditor(field, EditorContext);

            // When the factory returns no editor, the cell is left as it is.
            if(editor != null)
            {
                var control = ConfigureEditorControl(editor, field.FieldConstraint);
                LayoutRoot.Children.Add(control);
                // On a constraint change the editor is reconfigured, but the returned control is
                // dropped, so the control already in LayoutRoot stays in place.
                field.ConstraintChanged += ( s, e ) => ConfigureEditorControl(editor, e.FieldConstraint);
            }
        }

        private UIElement ConfigureEditorControl( FieldConstraintEditor editor, FieldConstraint fieldConstraint )
        {
            // The constraint is applied before any other setup, and the name check applies it
            // again to show its error message.
            editor.SetConstraint( fieldConstraint );

            if(fieldConstraint.Key == "name" && editor is FillinEditor)
            {
                editor.Property.PropertyValueChanged += ( s, e ) =>
                                                            {
                                                                // The new value is cast to SimpleProperty and
                                                                // checked against the script and component that the
                                                                // view model holds at the time of the change.
                                                                var validationResult = ComponentNameValidator.Validate( PropertyConfigViewModel.Script, PropertyConfigViewModel.Component, ((SimpleProperty)e.NewValue).Value ); 
                                                                // Success clears the message; any other result
                                                                // stores its error text, and applying the constraint
                                                                // again passes that text to the editor.
                                                                fieldConstraint.ErrorMessage = validationResult == ValidationResult.Success ? null : validationResult.ErrorMessage;
                                                                editor.SetConstraint(fieldConstraint);
                                                            };
            }

            // These editors are not put in the cell themselves; the wrapper keeps them for the
            // dialog, and the type-specific styling below is skipped.
            if ( editor is TableConstraintEditor || editor is MultipleLineFillinEditor )
            {
                return new PropertyEditorDialogLaunchEditor( PropertyConfigViewModel ) { Editor = editor };
            }
            if ( editor is CheckBoxEditor )
            {
                ConfigureCheckBox( ( CheckBoxEditor ) editor );
            }
            else if ( editor is TimeSpanEditor )
            {
                ConfigureTimeSpanField( ( TimeSpanEditor ) editor );
            }
            else if( editor is FileInputFillinEditor )
            {
                ConfigureFileInputFillin((FileInputFillinEditor)editor );
            }
            return editor.Control;
        }

        private static void ConfigureCheckBox( CheckBoxEditor editor )
        {
            var control = editor.CheckBox;
            // Empty content leaves only the box, centred in the cell.
            control.Content = "";
            control.HorizontalAlignment = HorizontalAlignment.Center;
            control.VerticalAlignment = VerticalAlignment.Center;
        }

        private static void ConfigureTimeSpanField( TimeSpanEditor editor )
        {
            var control = editor.TimeSpanField;
            control.UseSmallLabelStyle = true;

        }


        private static void ConfigureFileInputFillin( FileInputFillinEditor editor )
        {
            var control = editor.FileInputFillin;
            control.UseSmallButtonStyle = true;
        }
    }
}
