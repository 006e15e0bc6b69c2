/*
 * Property editors for structured-text format definitions, each shown as a single wizard button.
 * Each subclass opens a read wizard or a write wizard on the editor's TreeProperty. When a wizard
 * ends with Finish, the editor shows a progress dialog and passes the old and new tree to
 * TreeProperty. The progress dialog is marked completed when the config field raises
 * ConstraintChanged. The three factories return the same editor type for form fields and table
 * cells, and they reject column creation.
 */
using System;
using System.Diagnostics;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText;


namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    #region StructuredTextEditor

    /// <summary>
    /// Holds the ConfigElementField itself, not only its Property, because completion of the
    /// progress dialog depends on that field's ConstraintChanged event.
    /// </summary>
    public abstract class StructuredTextEditor : FieldConstraintEditor
    {
        private readonly ConfigElementField field;

        #region Constructor

        public StructuredTextEditor(ConfigElementField field, EditorContext context)
            : base(field.Property, context)
        {
            this.field = field;
        }

        #endregion

        #region ConfigField

        public ConfigElementField ConfigField
        {
            get { return this.field; }
        }

        #endregion

        #region TreeProperty

        public TreeProperty TreeProperty
        {
            [DebuggerStepThrough]
            get { return (TreeProperty)Property; }
        }

        #endregion

        #region Field

        public StructuredTextField Field
        {
            get { return (StructuredTextField)Control; }
        }

        #endregion

        protected override System.Windows.Controls.Control CreateControl()
        {
            var control = new StructuredTextField();
            // Clicking the button defers to the subclass's OnClick, which picks the wizard type.
            control.WizardButton.Click += (o, e) => OnClick();
            return control;
        }

        public override void SetConstraint(FieldConstraint constraint)
        {
            base.SetConstraint(constraint);
            // The button caption comes from the constraint's "label" entry, which is applied again
            // on each SetConstraint call.
            Field.WizardButton.Content = constraint["label"];
           }

        protected override LabelPosition DefaultLabelPosition
        {
            get { return LabelPosition.None; }
        }

        /// <summary>
        /// Subclasses subscribe this to their wizard's Closed event. Only a Finish result changes
        /// anything; any other result discards the wizard's tree.
        /// </summary>
        protected void OnWizardClosed(object sender, WizardEventArgs e)
        {
            if (e.Result == WizardResult.Finish)
            {
                // The current TreeProperty is the old value, and the tree returned by the wizard
                // is the new value.
                var oldValue = TreeProperty;
                var newValue = e.Property;
                NotifyPropertyValueChanged(oldValue, newValue);
            }
        }

        private void NotifyPropertyValueChanged(TreeProperty oldValue, TreeProperty newValue)
        {
            var statusInfo = new ProgressStatusInfo(StructuredTextStrings.ProgressStatusUpdateStructureDefinitionTitle,
                                                    StructuredTextStrings.ProgressStatusUpdateStructureDefinitionMessage);
            // Subscribes before the progress dialog opens and before the change is sent, so a
            // ConstraintChanged raised during the notification still marks the status Completed.
            ConfigField.ConstraintChanged +=
                (s, e) => { statusInfo.ProgressDialogStatus = ProgressDialogStatus.Completed; };
            Studio.StudioContext.GetUiService<Services.IStudioUiService>().ShowProgressDialog(statusInfo);
            TreeProperty.NotifyPropertyValueChanged(oldValue, newValue);
        }

        protected abstract void OnClick();
    }
    #endregion

    #region FixedLengthFormatDefinitionEditor

    /// <summary>
    /// Opens the read wizard in fixed-length mode.
    /// </summary>
    public class FixedLengthFormatDefinitionEditor : StructuredTextEditor
    {
        public FixedLengthFormatDefinitionEditor(ConfigElementField field, EditorContext context) : base(field, context)
        {
        }

        protected override void OnClick()
        {
            var wizard = new StructuredReadWizard(TreeProperty, StructuredTextType.FixedLength);
            wizard.Closed += OnWizardClosed;
            wizard.Show(Studio.MainContentPanel);
        }
    }

    #endregion

    #region VariableLengthFormatDefinitionEditor

    /// <summary>
    /// Opens the read wizard in variable-length mode.
    /// </summary>
    public class VariableLengthFormatDefinitionEditor : StructuredTextEditor
    {
        public VariableLengthFormatDefinitionEditor(ConfigElementField field, EditorContext context)
            : base(field, context)
        {
        }

        protected override void OnClick()
        {
            var wizard = new StructuredReadWizard(TreeProperty, StructuredTextType.VariableLength);
            wizard.Closed += OnWizardClosed;
            wizard.Show(Studio.MainContentPanel);
        }
    }
    #endregion

    #region StructuredTextWriteEditor

    /// <summary>
    /// Opens the write wizard. Its fixed or variable length mode comes from the constraint instead
    /// of the class.
    /// </summary>
    public class StructuredTextWriteEditor : StructuredTextEditor
    {
        public StructuredTextWriteEditor(ConfigElementField field, EditorContext context)
            : base(field, context)
        {
        }

        protected override void OnClick()
        {
            // The type is read when the button is clicked, from the constraint most recently set.
            var str = (string) Constraint["structuredTextType"];
            StructuredTextType type;
            switch (str)
            {
                case "fixedLength":
                    type = StructuredTextType.FixedLength;
                    break;
                case "variableLength":
                    type = StructuredTextType.VariableLength;
                    break;
                // Any other value, including a missing one, throws before a wizard is created.
                default:
                    throw new ArgumentException(string.Format("Unknown structuredTextType: {0}", str));
            }
            var wizard = new StructuredWriteWizard(TreeProperty, type);
            wizard.Closed += OnWizardClosed;
            wizard.Show(Studio.MainContentPanel);
        }
    }
    #endregion

    #region FixedLengthFormatDefinitionEditorFactory

    public class FixedLengthFormatDefinitionEditorFactory : FieldConstraintEditorFactory
    {
        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            return new FixedLengthFormatDefinitionEditor(field, context);
        }

        /// <summary>
        /// These editors have no table column form, so asking for one throws.
        /// </summary>
        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            throw new NotSupportedException();
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            return new FixedLengthFormatDefinitionEditor(field, context);
        }
    }
    #endregion

    #region VariableLengthFormatDefinitionEditorFactory

    public class VariableLengthFormatDefinitionEditorFactory : FieldConstraintEditorFactory
    {
        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            return new VariableLengthFormatDefinitionEditor(field, context);
        }

        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            throw new NotSupportedException();
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            return new VariableLengthFormatDefinitionEditor(field, context);
        }
    }
    #endregion

    #region StructuredTextWriteEditorFactory

    public class StructuredTextWriteEditorFactory : FieldConstraintEditorFactory
    {
        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            return new StructuredTextWriteEditor(field, context);
        }

        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            throw new NotSupportedException();
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            return new StructuredTextWriteEditor(field, context);
        }
    }
    #endregion
}
