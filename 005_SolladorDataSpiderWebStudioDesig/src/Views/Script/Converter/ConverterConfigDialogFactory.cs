/*
 * Base for converter component configuration dialog factories: subclasses implement CreateDialog
 * and share helpers for header and description text, for a single-select combo box bound to a view
 * model, and for setting or clearing the data flow into one named input of a component.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Infragistics.Controls.Editors;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    public abstract class ConverterConfigDialogFactory : ICustomConfigDialogFactory
    {
        public abstract CustomConfigDialog CreateDialog(DesignerContext context, ScriptContent script, ComponentModel model, bool newItem);

        /// <summary>
        /// newItem selects the format string for a new component, otherwise the one for an existing
        /// component; name fills its placeholder.
        /// </summary>
        protected static string CreateHeader(string name, bool newItem)
        {
            return string.Format(newItem ? ScriptStrings.ComponentHeaderNew : ScriptStrings.ComponentHeader, name);
        }

        protected static string CreateDescription(string name, bool newItem)
        {
            return string.Format(newItem ? ScriptStrings.ComponentDescriptionNew : ScriptStrings.ComponentDescription, name);
        }

        /// <summary>
        /// The combo cannot be typed into and allows one selection; both its items source and its
        /// selected item bind two-way to the named view-model properties.
        /// </summary>
        protected static Control CreateInputDataComponent(ConverterConfigViewModel viewModel, string itemsSourceName, string selectedItemName)
        {
            var xamControl = new XamComboEditor { IsEditable = false, AllowMultipleSelection = false };

            xamControl.SetBinding(XamComboEditor.ItemsSourceProperty, new Binding(itemsSourceName) { Source = viewModel, Mode = BindingMode.TwoWay });
            xamControl.SetBinding(XamComboEditor.SelectedItemProperty, new Binding(selectedItemName) { Source = viewModel, Mode = BindingMode.TwoWay });

            return xamControl;
        }

        /// <summary>
        /// An empty source name removes every data-flow relation into this component's toName
        /// input. Otherwise a flow is added from the named component's default XML output.
        /// </summary>
        protected static void UpdateInputDataFlow(ScriptContent script, ComponentModel model, string fromComponentName, string toName)
        {
            if (string.IsNullOrEmpty(fromComponentName))
            {
                // ToList takes a snapshot, so removing relations does not alter the sequence being
                // enumerated.
                var dataFlows = script.Relations.Children
                                    .Where(r => r.RelationType == RelationType.DataFlow && r.ToID == model.ID && r.ToName == toName)
                                    .ToList();

                foreach (var relation in dataFlows)
                {
                    script.Relations.Remove(relation);
                }
            }
            else
            {
                var fromComponent = script.LookupComponentByName(fromComponentName);
                script.AddDataFlow(fromComponent, model, fromComponent.DefaultXmlOutput.Key, toName);
            }
        }
    }
}
