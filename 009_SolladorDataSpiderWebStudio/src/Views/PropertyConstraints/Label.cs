/*
 * An editor that shows fixed text: CreateControl builds a LabelControl, and SetConstraint copies
 * the constraint's "label" string into its Text. DefaultLabelPosition is None, so no extra field
 * label is placed beside the text.
 */
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class Label : FieldConstraintEditor
    {
        public Label(Property property, EditorContext context)
            : base(property, context)
        {
        }

        protected override Control CreateControl()
        {
            return new LabelControl();
        }

        protected override LabelPosition DefaultLabelPosition
        {
            get
            {
                return LabelPosition.None;
            }
        }

        public override void SetConstraint(FieldConstraint constraint)
        {
            // The cast after this call holds because CreateControl always returns a LabelControl.
            base.SetConstraint(constraint);

            ((LabelControl)Control).Text = (string)constraint["label"];
        }
    }
}
