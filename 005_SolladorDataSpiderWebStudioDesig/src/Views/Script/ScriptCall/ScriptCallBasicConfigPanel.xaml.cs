/*
 * Code-behind for a panel with two radio buttons and three autocomplete boxes: checking the
 * same-project radio enables the same-project script box and disables both deployed boxes, and
 * checking the deployed-service radio does the reverse. Each box gets a filter that keeps every
 * item. Once an EditorContext with a variable input assistant is assigned, each box also gets its
 * own assistant, which inserts a chosen variable expression into that box's inner TextBox.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Infragistics.Controls.Editors;
using Sollador.DataSpider.WebStudio.Views.Controls.Variable;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptCall
{
    public partial class ScriptCallBasicConfigPanel
    {
        public ScriptCallBasicConfigPanel()
        {
            InitializeComponent();

            // The constructor sets no initial enabled state, so the boxes change only when a radio
            // button raises Checked.
            InitializeComponentListeners();
            SameProjectScriptComboBox.ItemFilter += ItemFilter;
            DeployedServiceComboBox.ItemFilter += ItemFilter;
            DeployedScriptComboBox.ItemFilter += ItemFilter;
        }

        #region methods

        public ScriptCallConfigViewModel ViewModel
        {
            get { return this.CastDataContext<ScriptCallConfigViewModel>(); }
        }

        public EditorContext EditorContext
        {
            set
            {
                // Without an assistant the setter returns early and the boxes get no variable
                // assistance.
                if (!value.HasVariableInputAssistant())
                {
                    return;
                }

                // A fresh assistant is created for each box rather than sharing one instance.
                InstallVariableInputAssistant(SameProjectScriptComboBox, value.CreateVariableInputAssistant());
                InstallVariableInputAssistant(DeployedServiceComboBox, value.CreateVariableInputAssistant());
                InstallVariableInputAssistant(DeployedScriptComboBox, value.CreateVariableInputAssistant());
            }
        }

        private void InstallVariableInputAssistant(AutoCompleteBox box, IVariableInputAssistant assistant)
        {
            assistant.VariableSelected += (s, e) =>
            {
                // The expression goes into the TextBox found inside the event's control, not into
                // the box itself.
                var target = e.Control.FindChild<TextBox>();
                VariableInputAssistantUtil.Insert(target, e.Expression);
            };
            assistant.AttachTo(box);
        }

        #region Utility method

        /// <summary>
        /// Returns true for any search text and item, so the lists never narrow as the user types.
        /// </summary>
        private bool ItemFilter(string search, object item)
        {
            return true;
        }

        #endregion

        #region event setting

        private void InitializeComponentListeners()
        {
            SameProjectRadioButton.Checked += (sender, args) =>
            {
                RefreshSameProjectState(true);
            };

            DeployedServiceRadioButton.Checked += (sender, args) =>
            {
                RefreshSameProjectState(false);
            };
        }

        /// <summary>
        /// The two modes exclude each other: true enables only the same-project box, and false
        /// enables only the two deployed boxes.
        /// </summary>
        private void RefreshSameProjectState(bool sameProject)
        {
            SameProjectScriptComboBox.IsEnabled = sameProject;
            DeployedServiceComboBox.IsEnabled = !sameProject;
            DeployedScriptComboBox.IsEnabled = !sameProject;
        }

        #endregion

        #endregion
    }
}
