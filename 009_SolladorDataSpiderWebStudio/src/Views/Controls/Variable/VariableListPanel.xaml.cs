/*
 * Lays out variables as hyperlink buttons in a fixed-column grid inside an expander, and raises
 * events when a variable is picked or the expander gains focus or toggles. Setting Type or the
 * trigger group name rewrites the expander header. SetVariables and SetTriggerVariables rebuild
 * the grid: null hides the panel, and an empty array shows a grey message. Three flags gate the
 * focus-driven events: after a hyperlink or the expander loses focus, later focus no longer raises
 * Selected or ExpanderChanging until Reset clears the flags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Trigger;
using Sollador.DataSpider.WebStudio.Resources.Controls;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Variable
{
    public partial class VariableListPanel : UserControl
    {
        /// <summary>
        /// Picks the header text and the expression syntax used for selected variables.
        /// </summary>
        private VariableType type;
        /// <summary>
        /// Set when any hyperlink loses focus. From then on, a hyperlink gaining focus raises no
        /// Selected event until Reset.
        /// </summary>
        private bool hyperlinkLostFocus;
        /// <summary>
        /// Set when the expander loses focus; it blocks further ExpanderChanging until Reset.
        /// </summary>
        private bool expanderLostFocus;
        /// <summary>
        /// Set once Selected is raised. It also suppresses ExpanderChanging until Reset.
        /// </summary>
        private bool selectedFired;
        /// <summary>
        /// Each event starts with an empty delegate, so it can be invoked without a null check.
        /// </summary>
        private EventHandler<VariableSelectedEventArgs> selected =
            delegate { };
        private EventHandler<VariableExpanderEventArgs> expanderChanging =
            delegate { };
        private EventHandler<VariableExpanderEventArgs> expanderChanged =
            delegate { };
        private string triggerVariableGroupDisplayName = String.Empty;

        /// <summary>
        /// Grey brush for the no-variables message, shared by every instance.
        /// </summary>
        private static SolidColorBrush VariableNotAvailableBrush =
            new SolidColorBrush(Color.FromArgb(255, 137, 137, 137));

        /// <summary>
        /// Expanded and Collapsed both go to one handler, so ExpanderChanged fires on either
        /// change.
        /// </summary>
        public VariableListPanel()
        {
            InitializeComponent();
            VariableExpander.GotFocus += OnVariableExpanderGotFocus;
            VariableExpander.LostFocus += OnVariableExpanderLostFocus;
            VariableExpander.Expanded += OnVariableExpanderExpandedChanged;
            VariableExpander.Collapsed += OnVariableExpanderExpandedChanged;
        }

        public event EventHandler<VariableSelectedEventArgs> Selected
        {
            add { selected += value; }
            remove { selected -= value; }
        }

        public event EventHandler<VariableExpanderEventArgs> ExpanderChanging
        {
            add { expanderChanging += value; }
            remove { expanderChanging -= value; }
        }

        public event EventHandler<VariableExpanderEventArgs> ExpanderChanged
        {
            add { expanderChanged += value; }
            remove { expanderChanged -= value; }
        }

        /// <summary>
        /// Setting the type rewrites the header at once. An unknown value throws from
        /// InitializeTitle after the field has already been assigned.
        /// </summary>
        public VariableType Type
        {
            get { return type; }
            set
            {
                type = value;
                InitializeTitle();
            }
        }

        /// <summary>
        /// Changes the header only when Type is Trigger, but every assignment reruns
        /// InitializeTitle.
        /// </summary>
        public string TriggerVariableGroupDisplayName
        {
            get { return triggerVariableGroupDisplayName; }
            set
            {
                triggerVariableGroupDisplayName = value;
                InitializeTitle();
            }
        }

        /// <summary>
        /// Old rows and children are cleared first, so each call replaces the whole list. Each name
        /// serves as both the name and the display name.
        /// </summary>
        public void SetVariables(string[] variables)
        {
            Clear();

            if (variables == null)
            {
                Visibility = Visibility.Collapsed;
                return;
            }

            if (variables.Length == 0)
            {
                Visibility = Visibility.Visible;
                LayoutVariableNotAvailableMessage();
                return;
            }

            Visibility = Visibility.Visible;
            LayoutVariables(ArrayUtil.Convert(
                variables,
                name => new Variable(name)));
        }

        /// <summary>
        /// Buttons show DisplayName, while the selected expression is built from Name.
        /// </summary>
        public void SetTriggerVariables(TriggerVariable[] variables)
        {
            Clear();

            if (variables == null)
            {
                Visibility = Visibility.Collapsed;
                return;
            }

            if (variables.Length == 0)
            {
                Visibility = Visibility.Visible;
                LayoutVariableNotAvailableMessage();
                return;
            }

            Visibility = Visibility.Visible;
            LayoutVariables(ArrayUtil.Convert(
                variables,
                var => new Variable(var.Name, var.DisplayName)));
        }

        /// <summary>
        /// Clears all three focus flags so that the next focus events count as a new interaction.
        /// </summary>
        public void Reset()
        {
            hyperlinkLostFocus = false;
            expanderLostFocus = false;
            selectedFired = false;
        }

        /// <summary>
        /// Adds one auto-height row with the message, spanning every column defined on the grid.
        /// </summary>
        private void LayoutVariableNotAvailableMessage()
        {
            VariableGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = GridLength.Auto,
            });
            TextBlock text = new TextBlock()
            {
                Text = ControlsStrings.NoAvailableVariableMessage,
                Foreground = VariableNotAvailableBrush,
                Margin = new Thickness(5, 0, 5, 0),
            };
            Grid.SetRow(text, 0);
            Grid.SetColumn(text, 0);
            Grid.SetColumnSpan(text, VariableGrid.ColumnDefinitions.Count);

            VariableGrid.Children.Add(text);
        }

        /// <summary>
        /// The row count is items divided by columns, rounded up: 7 variables in 3 columns give 7 /
        /// 3 = 2 remainder 1, so 3 rows. The grid must define at least one column, or the division
        /// throws.
        /// </summary>
        private void LayoutVariables(Variable[] variables)
        {
            int col = VariableGrid.ColumnDefinitions.Count;
            int row1 = variables.Length / col;
            int row2 = variables.Length % col;
            int rows = row2 == 0 ? row1 : (row1 + 1);
            for (int i = 0; i < rows; i++)
            {
                VariableGrid.RowDefinitions.Add(new RowDefinition()
                {
                    Height = GridLength.Auto,
                });
            }

            HyperlinkButton control;
            int r = 0, c = 0;
            int count = 0;
            foreach (Variable variable in variables)
            {
                count++;
                control = new HyperlinkButton()
                {
                    DataContext = variable,
                    Content = variable.DisplayName,
                    Margin = new Thickness(5, 0, 5, 0),
                };
                control.GotFocus += OnHyperlinkButtonGotFocus;
                control.LostFocus += OnHyperlinkButtonLostFocus;
                Grid.SetRow(control, r);
                Grid.SetColumn(control, c++);
                VariableGrid.Children.Add(control);
                // After each full row, move to the next row at column 0. With 3 columns, the 3rd
                // and 6th items trigger the wrap.
                if (count % col == 0)
                {
                    r++;
                    c = 0;
                }
            }
        }

        private void Clear()
        {
            VariableGrid.Children.Clear();
            VariableGrid.RowDefinitions.Clear();
        }

        /// <summary>
        /// Script, Environment and Component use fixed localized labels. Trigger uses the settable
        /// group name, which is empty until assigned.
        /// </summary>
        private void InitializeTitle()
        {
            switch (type)
            {
                case VariableType.Script:
                    VariableExpander.Header = ControlsStrings.ScriptVariableLabel;
                    break;
                case VariableType.Environment:
                    VariableExpander.Header = ControlsStrings.EnvironmentVariableLabel;
                    break;
                case VariableType.Component:
                    VariableExpander.Header = ControlsStrings.ComponentVariableLabel;
                    break;
                case VariableType.Trigger:
                    VariableExpander.Header = triggerVariableGroupDisplayName;
                    break;
                default:
                    throw new ArgumentException(String.Format("Unknown VariableType: {0}", type));
            }
        }

        /// <summary>
        /// Focus landing on a hyperlink counts as picking it. Selected carries the variable's Name
        /// formatted for the current type.
        /// </summary>
        private void OnHyperlinkButtonGotFocus(object sender, RoutedEventArgs e)
        {
            if (!hyperlinkLostFocus)
            {
                var button = (HyperlinkButton)sender;
                var name = ((Variable)button.DataContext).Name;
                selected(this, new VariableSelectedEventArgs(type.ToExpression(name)));
                selectedFired = true;
            }
        }

        private void OnHyperlinkButtonLostFocus(object sender, RoutedEventArgs e)
        {
            hyperlinkLostFocus = true;
        }

        /// <summary>
        /// Focus on the expander raises ExpanderChanging and leaves the toggle to the listener. It
        /// stays silent once the expander has lost focus or a variable has been picked since the
        /// last Reset.
        /// </summary>
        private void OnVariableExpanderGotFocus(object sender, RoutedEventArgs e)
        {
            if (!expanderLostFocus && !selectedFired)
            {
                expanderChanging(this, new VariableExpanderEventArgs((Expander) sender));
            }
        }

        private void OnVariableExpanderLostFocus(object sender, RoutedEventArgs e)
        {
            expanderLostFocus = true;
        }

        /// <summary>
        /// Fires after the expander's state changes, regardless of the focus flags.
        /// </summary>
        private void OnVariableExpanderExpandedChanged(object sender, RoutedEventArgs e)
        {
            expanderChanged(this, new VariableExpanderEventArgs((Expander) sender));
        }

        /// <summary>
        /// Pairs the name used in the expression with the text shown on the button.
        /// </summary>
        public class Variable
        {
            private readonly string name;
            private readonly string displayName;

            public Variable(string name)
                : this(name, name)
            {
            }

            public Variable(string name, string displayName)
            {
                this.name = name;
                this.displayName = displayName;
            }

            public string Name
            {
                get { return name; }
            }

            public string DisplayName
            {
                get { return displayName; }
            }
        }
    }
}
