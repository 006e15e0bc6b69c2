/*
 * Base for variable input assistants. Each instance owns one popup, an AssistantButton and an
 * AssistantPanel, and the popup starts out showing the button. Button clicks and panel events go
 * to protected hooks, which subclasses implement to swap the popup content and move focus.
 * Subclasses raise VariableSelected through NotifyVariableSelected. Variable lists and the
 * assistant mode pass straight through to the panel.
 */
using System;
using System.Windows;
using Infragistics.Controls.Menus;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models.Trigger;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Variable {
    /// <summary>
    /// 变量输入辅助工具基类。
    /// </summary>
    public abstract class VariableInputAssistantBase : IVariableInputAssistant {

        /// <summary>
        /// Starts with an empty delegate, so NotifyVariableSelected can raise it without a null
        /// check.
        /// </summary>
        public event EventHandler<VariableSelectedEventArgs> VariableSelected = delegate { };

        private readonly Popup popup;

        private readonly AssistantButton assistantButton;

        private readonly AssistantPanel assistantPanel;

        /// <summary>
        /// Mode handed to the panel, whose Initialize accepts only Designer and Trigger.
        /// </summary>
        private AssistantType type;

        /// <summary>
        /// 初始化VariableInputAssistantBase的实例。
        /// </summary>
        public VariableInputAssistantBase() {
            // 初始化
            assistantButton = new AssistantButton();
            assistantButton.Click += OnAssistantButtonClick;

            popup = new Popup();
            popup.Child = assistantButton;

            assistantPanel = new AssistantPanel();
            assistantPanel.VariableSelected += OnAssistantPanelVariableSelected;
            assistantPanel.ExpanderChanging += OnAssistantPanelExpanderChanging;
            assistantPanel.ExpanderChanged += OnAssistantPanelExpanderChanged;
            assistantPanel.Closed += OnAssistantPanelClosed;
            // Runs with the field's default enum value, before any Type is assigned; setting Type
            // later reconfigures the panel.
            assistantPanel.Initialize(type);
        }

        ///<summary>
        ///将变量输入提示搭当当前控件。
        ///</summary>
        ///<param name="control"></param>
        public abstract void AttachTo(Control control);

        /// <summary>
        /// 变量输入辅助工具的类型。
        /// </summary>
        public AssistantType Type {
            get { return type; }
            // Each assignment re-applies the panel layout, even when the value is unchanged.
            set { 
                type = value;
                assistantPanel.Initialize(type);
            }
        }

        protected Popup Popup {
            get { return popup; }
        }

        protected AssistantButton AssistantButton {
            get { return assistantButton; }
        }

        protected AssistantPanel AssistantPanel {
            get { return assistantPanel; }
        }

        protected abstract void HandleAssistantButtonClick(object sender, EventArgs e);

        protected abstract void HandleVariableSelected(object sender, VariableSelectedEventArgs e);

        protected abstract void HandleAssistantPanelClosed(object sender, EventArgs e);

        /// <summary>
        /// Builds the event arguments from the control that receives the expression and the
        /// expression text.
        /// </summary>
        protected void NotifyVariableSelected(Control control, string expression) {
            VariableSelected(this, new VariableSelectedEventArgs(control, expression));
        }

        /// <summary>
        /// The expander hooks do nothing by default; subclasses override only the ones they need.
        /// </summary>
        protected virtual void HandleExpanderChanging(object sender, VariableExpanderEventArgs e) {
        }

        protected virtual void HandleExpanderChanged(object sender, VariableExpanderEventArgs e) {
        }

        /// <summary>
        /// These setters forward to the panel properties, which refresh the displayed lists;
        /// trigger groups also rebuild the trigger grid.
        /// </summary>
        public void SetScriptVariables(string[] scriptVariables) {
            assistantPanel.ScriptVariables = scriptVariables;
        }

        public void SetEnvironmentVariables(string[] environmentVariables) {
            assistantPanel.EnvironmentVariables = environmentVariables;
        }

        public void SetComponentVariables(string[] componentVariables) {
            assistantPanel.ComponentVariables = componentVariables;
        }

        public void SetTriggerVariables(TriggerVariableGroup[] triggerVariableGroups) {
            assistantPanel.TriggerVariableGroups = triggerVariableGroups;
        }

        /// <summary>
        /// The private handlers only forward to the protected hooks, so all subscriptions stay in
        /// the base constructor.
        /// </summary>
        private void OnAssistantButtonClick(object sender, EventArgs e) {
            HandleAssistantButtonClick(sender, e);
        }

        private void OnAssistantPanelVariableSelected(object sender, VariableSelectedEventArgs e) {
            HandleVariableSelected(sender, e);
        }

        private void OnAssistantPanelExpanderChanging(object sender, VariableExpanderEventArgs e) {
            HandleExpanderChanging(sender, e);
        }

        private void OnAssistantPanelExpanderChanged(object sender, VariableExpanderEventArgs e) {
            HandleExpanderChanged(sender, e);
        }

        private void OnAssistantPanelClosed(object sender, EventArgs e) {
            HandleAssistantPanelClosed(sender, e);
        }
    }
}
