/*
 * Lists the variables that can be inserted into an expression and reports the user's choice. The
 * fixed script, environment and component lists, plus one list for each trigger group, all feed
 * the same three handlers. Those handlers re-raise VariableSelected, ExpanderChanging and
 * ExpanderChanged with this panel as the sender. Initialize picks which lists are visible and sets
 * the title. The variable properties store each array and push it into its list, and
 * TriggerVariableGroups also rebuilds the trigger grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Models.Trigger;
using Sollador.DataSpider.WebStudio.Resources.Controls;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Variable {
    public partial class AssistantPanel : UserControl {

        /// <summary>
        /// The three forwarded events start with an empty delegate, so the handlers can raise them
        /// without a null check, unlike Closed.
        /// </summary>
        public event EventHandler<VariableSelectedEventArgs> VariableSelected = delegate {};

        public event EventHandler<VariableExpanderEventArgs> ExpanderChanging = delegate {};

        public event EventHandler<VariableExpanderEventArgs> ExpanderChanged = delegate {};

        /// <summary>
        /// Raised when CloseButton receives focus, not on a click; it has no empty default, so
        /// OnCloseButtonGotFocus checks for subscribers first.
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// Each array field holds the last value assigned through its property, so the getter
        /// returns exactly what was set, including null.
        /// </summary>
        private string[] scriptVariables;

        private string[] envVariables;

        private string[] compVariables;

        private TriggerVariableGroup[] triggerVariableGroups;

        public AssistantPanel() {
            InitializeComponent();

            ScriptVariablePanel.Selected += OnSelected;
            ScriptVariablePanel.ExpanderChanging += OnExpanderChanging;
            ScriptVariablePanel.ExpanderChanged += OnExpanderChanged;

            EnvironmentVariablePanel.Selected += OnSelected;
            EnvironmentVariablePanel.ExpanderChanging += OnExpanderChanging;
            EnvironmentVariablePanel.ExpanderChanged += OnExpanderChanged;
            
            ComponentVariablePanel.Selected += OnSelected;
            ComponentVariablePanel.ExpanderChanging += OnExpanderChanging;
            ComponentVariablePanel.ExpanderChanged += OnExpanderChanged;

            CloseButton.GotFocus += OnCloseButtonGotFocus;
        }

        /// <summary>
        /// Designer shows the script, environment and component lists and hides the trigger grid.
        /// Trigger keeps only the environment list beside the trigger grid. Any other value throws
        /// ArgumentException. Every visibility is set on each call, so calling again switches modes
        /// cleanly.
        /// </summary>
        public void Initialize(AssistantType type) {
            switch (type) {
                case AssistantType.Designer:
                    ScriptVariablePanel.Visibility = Visibility.Visible;
                    EnvironmentVariablePanel.Visibility = Visibility.Visible;
                    ComponentVariablePanel.Visibility = Visibility.Visible;
                    TriggerGrid.Visibility = Visibility.Collapsed;
                    TitleBar.Text = ControlsStrings.InsertVariableLabel;
                    break;
                case AssistantType.Trigger:
                    ScriptVariablePanel.Visibility = Visibility.Collapsed;
                    EnvironmentVariablePanel.Visibility = Visibility.Visible;
                    ComponentVariablePanel.Visibility = Visibility.Collapsed;
                    TriggerGrid.Visibility = Visibility.Visible;
                    TitleBar.Text = ControlsStrings.AdvancedOperationLabel;
                    break;
                default:
                    throw new ArgumentException(string.Format("Unknown AssistantType: {0}", type));
            }
        }

        /// <summary>
        /// Restores the three fixed lists and every VariableListPanel currently in the trigger
        /// grid; other grid children are skipped.
        /// </summary>
        public void Reset() {
            ScriptVariablePanel.Reset();
            EnvironmentVariablePanel.Reset();
            ComponentVariablePanel.Reset();

            foreach (UIElement child in TriggerGrid.Children) {
                if (child is VariableListPanel) {
                    ((VariableListPanel)child).Reset();
                }
            }
        }

        public string[] ScriptVariables {
            get { return scriptVariables; }
            set {
                this.scriptVariables = value;
                ScriptVariablePanel.SetVariables(value);
            }
        }

        public string[] EnvironmentVariables {
            get { return envVariables; }
            set {
                this.envVariables = value;
                EnvironmentVariablePanel.SetVariables(value);
            }
        }

        public string[] ComponentVariables {
            get { return compVariables; }
            set {
                this.compVariables = value;
                ComponentVariablePanel.SetVariables(value);
            }
        }

        /// <summary>
        /// Setting this rebuilds the trigger grid from scratch; the array must not be null, because
        /// the layout enumerates it directly.
        /// </summary>
        public TriggerVariableGroup[] TriggerVariableGroups {
            get { return triggerVariableGroups; }
            set {
                this.triggerVariableGroups = value;
                LayoutTriggerVariableListPanels();
            }
        }

        /// <summary>
        /// Adds one Auto-height row and one panel per group, in array order; for three groups, rows
        /// 0, 1 and 2 are added, each holding the panel at that position. Each panel is wired to
        /// the same forwarding handlers as the fixed lists.
        /// </summary>
        private void LayoutTriggerVariableListPanels() {
            ClearTriggerVariableListPanels();
            int rowIndex = 0;
            foreach (TriggerVariableGroup group in triggerVariableGroups) {
                TriggerGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                VariableListPanel panel = new VariableListPanel() {
                    Type = VariableType.Trigger,
                    TriggerVariableGroupDisplayName = group.DisplayName,
                    Style = (Style)Resources["VariableListPanelStyle"]
                };
                panel.SetTriggerVariables(group.TriggerVariables);

                panel.Selected += OnSelected;
                panel.ExpanderChanging += OnExpanderChanging;
                panel.ExpanderChanged += OnExpanderChanged;
                Grid.SetRow(panel, rowIndex++);
                TriggerGrid.Children.Add(panel);
            }
        }

        /// <summary>
        /// Removes every child of the trigger grid and then its row definitions, so the next layout
        /// starts numbering rows from zero.
        /// </summary>
        private void ClearTriggerVariableListPanels() {
            for (int i = TriggerGrid.Children.Count - 1; i >= 0; i--) {
                TriggerGrid.Children.RemoveAt(i);
            }
            TriggerGrid.RowDefinitions.Clear();
        }

        /// <summary>
        /// Re-raises the event with this panel as sender, so subscribers see one source whichever
        /// inner list fired.
        /// </summary>
        private void OnSelected(object sender, VariableSelectedEventArgs e) {
            VariableSelected(this, e);
        }

        private void OnExpanderChanging(object sender, VariableExpanderEventArgs e) {
            ExpanderChanging(this, e);
        }

        private void OnExpanderChanged(object sender, VariableExpanderEventArgs e) {
            ExpanderChanged(this, e);
        }

        private void OnCloseButtonGotFocus(object sender, RoutedEventArgs e) {
            if (Closed != null) {
                Closed(this, EventArgs.Empty);
            }
        }
    }
}
