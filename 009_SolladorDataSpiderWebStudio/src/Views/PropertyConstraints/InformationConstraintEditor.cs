/*
 * Shows an information block for a constraint: CreateControl builds the InformationConstraint
 * control, and SetConstraint copies the constraint's "message" and "title" strings into it. The
 * default label position is None, so the editor places no separate field label.
 */
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class InformationConstraintEditor : FieldConstraintEditor
    {
        public InformationConstraintEditor(Property property, EditorContext context)
            : base(property, context)
		{
		}

        #region FieldConstraintEditor 멤버

        protected override Control CreateControl()
        {
            return new InformationConstraint();
        }

        public override void SetConstraint(FieldConstraint constraint)
        {
            base.SetConstraint(constraint);

            // This cast holds because CreateControl always returns an InformationConstraint.
            InformationConstraint control = (InformationConstraint)Control;

            control.Message = (string)constraint["message"];
            control.Title = (string)constraint["title"];
        }

        protected override LabelPosition DefaultLabelPosition
        {
            get
            {
                return LabelPosition.None;
            }
        }

        #endregion
    }
}
