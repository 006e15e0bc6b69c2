/*
 * Edits a file-path property through a FileInputFillin control backed by FileInputFillinViewModel.
 * CreateControl builds the control and its view model, and attaches the variable input assistant
 * when the context offers one. SetConstraint then copies the file settings and error state from
 * the constraint onto the control. Changes to the property made elsewhere are pushed into the view
 * model's Path, so the text box follows them.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Variable;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints {
	public class FileInputFillinEditor : FieldConstraintEditor {
		private IVariableInputAssistant variableInputAssistant;
		private FileInputFillinViewModel viewModel;

		public FileInputFillinEditor( Property property, EditorContext context ) : base( property, context ) {
			// The handler writes to viewModel, which CreateControl assigns. The new value is cast
			// to SimpleProperty, so this editor expects simple string-valued properties.
			property.PropertyValueChanged += delegate(Object s, PropertyChangedEventArgs e) {
				viewModel.Path = ((SimpleProperty)e.NewValue).Value;
			};
		}

        public SimpleProperty SimpleProperty
        {
            get
            {
                return (SimpleProperty)Property;
            }
        }

		public FileInputFillin FileInputFillin {
			get {
				return (FileInputFillin)Control;

			}
		}
		
		protected override System.Windows.Controls.Control CreateControl() {
			viewModel = new FileInputFillinViewModel(SimpleProperty);
			FileInputFillin fileInputFillin = new FileInputFillin() { DataContext = viewModel };
			// Casting Control to FileInputFillin relies on CreateControl having produced that
			// type.
			fileInputFillin.PathTextBox.TextChanged += TextBoxInputHelper.NewHandler();
			if ( EditorContext.HasVariableInputAssistant() ) {
                variableInputAssistant = EditorContext.CreateVariableInputAssistant();
                variableInputAssistant.VariableSelected += VariableInputAssistantUtil.TextBoxHandler;
                variableInputAssistant.AttachTo( fileInputFillin.PathTextBox );
			}
			return fileInputFillin;
		}

		public override void SetConstraint( FieldConstraint constraint ) {
			base.SetConstraint( constraint );
			FileInputFillin fileInputFillin = (FileInputFillin)Control;
			fileInputFillin.FileExtensions = (String[])constraint["fileExtensions"];
            fileInputFillin.FileDescription = (String)constraint["fileDescription"];
            fileInputFillin.IsServerLocal = (Boolean)constraint["localFile"];
            // The mode is parsed from the value's string form with case ignored, so the stored
            // value may be either the enum itself or its name as text.
            fileInputFillin.Mode = (FileSelectionMode)Enum.Parse(typeof(FileSelectionMode), constraint["fileSelectionMode"].ToString(), true);

			// Setting ErrorMessage to null in the else branch clears an error left by an earlier
			// constraint, because the view model's HasErrors depends only on that field being
			// non-null.
			if (constraint.HasError)
			{
				viewModel.ErrorMessage = constraint.ErrorMessage;
			}
            else
            {
                viewModel.ErrorMessage = null;
            }
		}
	}
}
