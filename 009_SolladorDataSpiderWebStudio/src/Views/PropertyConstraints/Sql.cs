/*
 * Provides the property editor for SQL text fields: a multi-line fill-in box, an optional variable
 * input assistant, and a button that opens a step-by-step SQL wizard. SQLFillinEditorFactory
 * builds each editor, hands it its ConfigElementField, and sizes the text box differently for a
 * form editor and a table-cell editor. CreateControl creates the SQLFillinViewModel, which
 * SetConstraint and the wizard button later use, so the control must exist before either runs.
 * SetConstraint copies the row count, the wizard mode and any error message from the constraint.
 * When the wizard ends with Finish, its statement replaces the field's text.
 */
#region

using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;
using Sollador.DataSpider.WebStudio.Resources.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Variable;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel;

#endregion

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    #region SQLFillinEditor

    /// <summary>
    /// Edits a SimpleProperty that holds SQL text, and can open the SQL wizard with the field set
    /// through SetConfigElementField.
    /// </summary>
    public class SQLFillinEditor : FieldConstraintEditor
    {
        /// <summary>
        /// Assigned only when the context offers a variable input assistant and the property is not
        /// named "comment"; otherwise it stays null.
        /// </summary>
        private IVariableInputAssistant variableInputAssistant;

        #region Field

        /// <summary>
        /// Passed to each SQLWizardViewModel the button creates. It stays null unless
        /// SetConfigElementField is called, which both factory methods do right after construction.
        /// </summary>
        private ConfigElementField configElementField;

        #endregion

        #region ViewModel

        /// <summary>
        /// Created in CreateControl and read by SetConstraint and the wizard button, so neither
        /// works before the control is built.
        /// </summary>
        private SQLFillinViewModel viewModel;

        #endregion

        #region Constructors

        public SQLFillinEditor(Property property, EditorContext context)
            : base(property, context)
        {
        }

        #endregion

        #region SimpleProperty

        public SimpleProperty SimpleProperty
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return (SimpleProperty) Property; }
        }

        #endregion

        public void SetConfigElementField(ConfigElementField configElementField)
        {
            this.configElementField = configElementField;
        }

        protected override System.Windows.Controls.Control CreateControl()
        {
            // The view model wraps the same SimpleProperty and becomes the control's DataContext.
            viewModel = new SQLFillinViewModel(SimpleProperty);

            var control = new PropertyEditor.SQLFillin { DataContext = viewModel };

            control.SQLText.TextBox.TextChanged += TextBoxInputHelper.NewHandler();

            // add smart input assistant
            if (EditorContext.HasVariableInputAssistant() && Property.Name != "comment")
            {
                // A fresh assistant is created for each control and attached to its inner TextBox,
                // so chosen variables are inserted into the SQL text.
                variableInputAssistant = EditorContext.CreateVariableInputAssistant();
                variableInputAssistant.VariableSelected += VariableInputAssistantUtil.TextBoxHandler;
                variableInputAssistant.AttachTo(control.SQLText.TextBox);
            }

            var button = control.StartSQLWizardButton;
            // Keeps a quick double click from starting two wizard sessions at once.
            ControlUtil.AddDoubleClickPreventer(button);
            button.Click += (s, e) =>
                                {
                                  // The two queued steps run in order through mgr: the first
                                  // builds the wizard model, the second builds and shows the
                                  // dialog. The callback passed to the model calls mgr.DoNext(),
                                  // which hands control to the next step.
                                  using (var mgr = new AsyncTaskManager())
                                    {
                                      // Declared outside both steps so the second step can read
                                      // the model the first one assigns.
                                      SQLWizardViewModel sqlWizardViewModel = null;
                                      mgr.BeginInvoke(
                                        () =>
                                            {
                                                // The model reads viewModel.SqlWizardMode when the
                                                // button is clicked, so it uses the mode from the
                                                // most recent SetConstraint call.
                                                sqlWizardViewModel =
                                                    new SQLWizardViewModel(
                                                        Studio.StudioContext,
                                                        viewModel.SqlWizardMode, configElementField,
                                                        EditorContext,
                                                        () => mgr.DoNext());
                                            });

                                      mgr.BeginInvoke(
                                        () =>
                                            {
                                                var dialog = CreateSQLWizardDialog(sqlWizardViewModel);
                                                dialog.Closed += 
                                                    (sender, eventArgs) =>
                                                    {
                                                        // Only a Finish result writes the text back.
                                                        // Cancelling or closing the wizard leaves the
                                                        // current SQL unchanged.
                                                        if (eventArgs.Result == WizardDialogResult.Finish)
                                                        {
                                                            viewModel.Text = sqlWizardViewModel.SqlWizardModel.SqlWizardResult.SqlStatement;
                                                        }
                                                    };
                                                dialog.Show(Studio.MainContentPanel);
                                            });
                                  }
                                };

            return control;
        }

        /// <summary>
        /// Chooses the header and pages from the statement type. Example: a Select model gets four
        /// pages (base, join tables, details, execution); Insert, Update and Delete get two pages
        /// (base, execution). Any other type returns a sized dialog with no header and no pages.
        /// </summary>
        private WizardDialog CreateSQLWizardDialog(SQLWizardViewModel sqlWizardViewModel)
        {
            var dialog = new WizardDialog("SQLWizard") { Width = 765, Height = 720, MinWidth = 550, MinHeight = 460 };
            switch (sqlWizardViewModel.SqlWizardModel.SqlStatementType)
            {
                case StatementType.Select:
                    dialog.Header = PropertyConstraintsStrings.SQLWizardHeaderSelect;
                    dialog.Append(new BaseInfoWizardDialogPage(dialog, sqlWizardViewModel));
                    dialog.Append(new JoinTablesInfoWizardDialogPage(dialog, sqlWizardViewModel));
                    dialog.Append(new DetailedInfoWizardDialogPage(dialog, sqlWizardViewModel));
                    dialog.Append(new ExecutionInfoWizardDialogPage(dialog, sqlWizardViewModel));
                    break;
                case StatementType.Insert:
                case StatementType.Update:
                case StatementType.Delete:
                    dialog.Header = PropertyConstraintsStrings.SQLWizardHeaderUpdate;
                    dialog.Append(new BaseInfoWizardDialogPage(dialog, sqlWizardViewModel));
                    dialog.Append(new ExecutionInfoWizardDialogPage(dialog, sqlWizardViewModel));
                    break;
            }
            return dialog;
        }

        protected override LabelPosition DefaultLabelPosition
        {
            get { return LabelPosition.Top; }
        }

        public override void SetConstraint(FieldConstraint constraint)
        {
            base.SetConstraint(constraint);

            // Casts Control to SQLFillin, which is the control type CreateControl builds.
            MultipleLineFillin sqlText = ((PropertyEditor.SQLFillin)Control).SQLText;
            // The "rows" entry must be a boxed int; a missing or differently typed value makes
            // this cast throw.
            sqlText.Rows = (int)constraint["rows"];
            // Any mode string other than the three listed leaves the wizard mode unchanged.
            switch ((string)constraint["mode"])
            {
                case "read":
                    viewModel.SqlWizardMode = WizardMode.Read;
                    break;
                case "write":
                    viewModel.SqlWizardMode = WizardMode.Write;
                    break;
                case "in_parameter":
                    viewModel.SqlWizardMode = WizardMode.InParameter;
                    break;
            }
            // Setting null when there is no error clears a message left by an earlier constraint.
            viewModel.ErrorMessage = constraint.HasError ? constraint.ErrorMessage : null;
        }

        protected virtual void SetEditable(bool editable)
        {
            // Uses a soft cast, so it does nothing when the control is not an SQLFillin.
            var control = Control as PropertyEditor.SQLFillin;
            if (null != control)
            {
                var sqlText = control.SQLText;
                sqlText.TextBox.IsReadOnly = !editable;
            }
        }

    }
    #endregion

    #region [class] SQLFillinViewModel

    /// <summary>
    /// Adds the SQL wizard mode to the fill-in view model. Until SetConstraint assigns it, the mode
    /// holds the WizardMode default.
    /// </summary>
    public class SQLFillinViewModel : FillinViewModel
    {
        /// <summary>
        /// SQLウィザードの動作モード
        /// </summary>
        private WizardMode mode;

        /// <summary>
        /// SQLウィザードの動作モード
        /// </summary>
        public WizardMode SqlWizardMode
        {
            get { return mode; }
            set { this.mode = value; }
        }

        public SQLFillinViewModel(SimpleProperty property)
            : base(property)
        {
        }
    }
    #endregion

    #region [class] SQLFillinEditorFactory

    /// <summary>
    /// Builds SQL editors for two places: a resizable editor for forms, and a fixed-size editor for
    /// table cells.
    /// </summary>
    public class SQLFillinEditorFactory : FillinEditorFactory
    {
        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            // SetConfigElementField runs before the control is used, so the wizard button has the
            // field when it is clicked.
            var editor = new SQLFillinEditor(field.Property, context);
            editor.SetConfigElementField(field);
            var control = (PropertyEditor.SQLFillin)editor.Control;
            control.SQLText.IsResizable = true;
            // In a form the editor takes its row count straight from the field's constraint, but
            // the text box height is set to one line height.
            control.SQLText.Rows = (int)field.FieldConstraint["rows"];
            control.SQLText.TextBox.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            control.SQLText.TextBox.Height = control.SQLText.LineHeight;
            var property = field.Property;
            // The text box is filled only when the property is a SimpleProperty. The null check
            // adds nothing to the type test, which is already false for null.
            if (null != property && property is SimpleProperty)
            {
                control.SQLText.TextBox.Text = ((SimpleProperty)property).Value;
            }
            return editor;
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            // A cell editor is not resizable. Unlike CreateEditor, this method sets no rows,
            // height or initial text here.
            var editor = new SQLFillinEditor(field.Property, context);
            editor.SetConfigElementField(field);
            var control = (PropertyEditor.SQLFillin)editor.Control;
            control.SQLText.IsResizable = false;
            return editor;
        }
    }
    #endregion
}
