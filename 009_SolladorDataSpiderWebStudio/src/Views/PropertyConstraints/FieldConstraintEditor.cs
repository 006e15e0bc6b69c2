/*
 * A base editor that pairs a property with a control whose visibility, enabled state, label
 * position and indent depth come from a FieldConstraint. Subclasses supply the control by
 * overriding CreateControl. The factory base declares creation of editors, columns and cell
 * editors, with overloads that fill in a new DefaultEditorContext. An editor is built by a factory
 * and then configured with SetConstraint. Label must be assigned before SetConstraint for its
 * visibility to follow the control's.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    /// <summary>
    /// Represents an editor based on PropertyConstraint.
    /// </summary>
    public abstract class FieldConstraintEditor
    {
        private readonly Property property;
        private readonly EditorContext context;
        /// <summary>
        /// Created once in the constructor and never replaced.
        /// </summary>
        private readonly Control control;
        /// <summary>
        /// Holds the enum's default value until SetConstraint runs.
        /// </summary>
        private LabelPosition labelPosition;
        private int indentDepth;
        private FieldConstraint constraint;

        public FieldConstraintEditor(Property property, EditorContext context)
        {
            this.property = property;
            this.context = context;

            // A virtual call from the constructor: overrides run before the subclass constructor
            // body, so they must not rely on fields that body sets.
            control = CreateControl();
        }

        protected abstract Control CreateControl();

        public LabelPosition LabelPosition
        {
            get { return labelPosition; }
        }

        public int IndentDepth
        {
            get { return indentDepth; }
        }

        public Property Property
        {
            get { return property; }
        }

        /// <summary>
        /// Assigned from outside; SetConstraint copies the control's visibility onto it when it is
        /// non-null.
        /// </summary>
        public TextBlock Label { get; set; }

        /// <summary>
        /// Used when the constraint's labelPosition is "default"; ActionButton overrides it to
        /// None.
        /// </summary>
        protected virtual LabelPosition DefaultLabelPosition
        {
            get { return LabelPosition.Left; }
        }

        protected EditorContext EditorContext
        {
            get { return context; }
        }

        public virtual void SetConstraint(FieldConstraint constraint)
        {
            this.constraint = constraint;

            // Constraint entries are unboxed directly, so a missing or wrongly typed "visible",
            // "enabled" or "indentDepth" throws. False collapses the control, so it takes no
            // layout space.
            Control.Visibility = ((bool)constraint["visible"]) ? Visibility.Visible : Visibility.Collapsed;
            if (Label != null)
            {
                // Hides or shows the label together with its control.
                Label.Visibility = Control.Visibility;
            }
            Control.IsEnabled = (bool)constraint["enabled"];

            // "default" uses the subclass's DefaultLabelPosition, which gives None for an
            // ActionButton. Unknown values such as "right" fall back to Left.
            switch ((string)constraint["labelPosition"])
            {
                case "default":
                    labelPosition = DefaultLabelPosition;
                    break;
                case "left":
                    labelPosition = LabelPosition.Left;
                    break;
                case "top":
                    labelPosition = LabelPosition.Top;
                    break;
                default:
                    labelPosition = LabelPosition.Left;
                    break;
            }

            // Must be stored as a boxed int; any other numeric type fails the cast.
            indentDepth = (int)constraint["indentDepth"];
        }

        public Control Control
        {
            get { return control; }
        }

        public FieldConstraint Constraint
        {
            get { return constraint; }
        }
    }

    public abstract class FieldConstraintEditorFactory
    {
        /// <summary>
        /// Create FieldConstraint editor control for PropertyEditor.
        /// </summary>
        public abstract FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context);

        /// <summary>
        /// Create FieldConstraint column control for PropertyEditor.
        /// </summary>
        public abstract TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context);

        /// <summary>
        /// Create FieldConstraint cell editor control for PropertyEditor.
        /// If this method return null, start editing must be done in CellState of the Grid component.
        /// </summary>
        public abstract FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context);

        /// <summary>
        /// Same as CreateEditor(field, new DefaultEditorContext()).
        /// </summary>
        public FieldConstraintEditor CreateEditor(ConfigElementField field)
        {
            // Each of these overloads creates a new DefaultEditorContext per call, so calls never
            // share a context.
            return CreateEditor(field, new DefaultEditorContext());
        }

        /// <summary>
        /// Same as CreateColumn(column, new DefaultEditorContext()).
        /// </summary>
        public TColumn CreateColumn<TColumn>(FieldConstraint column)
        {
            // Forwards to the abstract overload with a new DefaultEditorContext.
            return CreateColumn<TColumn>(column, new DefaultEditorContext());
        }

        /// <summary>
        /// Same as CreateCellEditor(field, new DefaultEditorContext()).
        /// </summary>
        public FieldConstraintEditor CreateCellEditor(ConfigElementField field)
        {
            // Forwards to the abstract overload with a new DefaultEditorContext.
            return CreateCellEditor(field, new DefaultEditorContext());
        }
    }
}
