/*
 * Handles resource combo boxes that sit inside a PropertyInspectorEditor. It accepts a combo box
 * only when such an ancestor is found and takes the view model from that ancestor. After the base
 * update, it refreshes the enclosing PropertyInspectorPane for the view model's component.
 */
using System.Windows;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Views.PropertyInspector;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Designer.Views.PropertyEditor
{
    public class PropertyInspectorResourceComboBoxHandler : ResourceComboBoxHandlerBase
    {
        public override bool CanAccept( ResourceComboBox comboBox )
        {
            return GetEditor( comboBox ) != null;
        }

        public override void Update( ResourceComboBox comboBox )
        {
            base.Update( comboBox );

            var viewModel = FindViewModel( comboBox );

            // The refresh is skipped unless both the view model and an enclosing pane are found;
            // the variable here holds the pane, not an editor.
            if ( viewModel != null )
            {
                var editor = ControlUtil.FindParent<PropertyInspectorPane>( comboBox );

                if ( editor != null )
                {
                    editor.Refresh( viewModel.Component );
                }
            }
        }

        protected override ComponentPropertyConfigViewModel FindViewModel( ResourceComboBox comboBox )
        {
            var editor = GetEditor( comboBox );

            if ( editor != null )
            {
                return editor.PropertyConfigViewModel;
            }

            // Returns null when the combo box has no PropertyInspectorEditor ancestor.
            return null;
        }

        private PropertyInspectorEditor GetEditor( ResourceComboBox comboBox )
        {
            return ControlUtil.FindParent<PropertyInspectorEditor>( comboBox );
        }
    }
}
