/*
 * Shows a tab caption as a label that switches into an editor on a click or double-click. Text is
 * mirrored into both the label and the editor, and typing in the editor writes back to Text, so
 * the caption tracks each keystroke. StartEditing and StopEditing only flip IsEditing, guarded
 * against repeats. Enter or the editor losing focus ends editing.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.Controls {
    public partial class EditableTabItem : UserControl {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text",
                                        typeof(string),
                                        typeof(EditableTabItem),
                                        new PropertyMetadata((d, e) => {
                                            ((EditableTabItem)d).Label.Text = (string)e.NewValue;
                                            ((EditableTabItem)d).Editor.Text = (string)e.NewValue;
                                        }));
        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register("IsEditing",
                                        typeof(bool),
                                        typeof(EditableTabItem),
                                        new PropertyMetadata((d, e) => ((EditableTabItem)d).OnIsEditingChanged((bool)e.NewValue)));

        public string Text {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public bool IsEditing {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        public System.EventHandler EnteredEditMode = delegate { };
        private readonly MouseClickManager mouseClickManager;

        public EditableTabItem() {
            InitializeComponent();


            // A double-click reported by the click manager and a plain left press on the label
            // both call StartEditing. That method returns early once editing has begun, so a
            // second trigger from the same gesture does nothing.
            mouseClickManager = new MouseClickManager(this, 500);
            mouseClickManager.DoubleClick += (s, e) => { StartEditing(); };
            Label.MouseLeftButtonDown += (s, e) => { StartEditing(); };
            mouseClickManager.AddControl(Label);
        }
        /// <summary>
        /// EnteredEditMode starts as an empty delegate, so raising it here works even with no
        /// subscribers.
        /// </summary>
        protected void NotifyEnterdEditMode() {
            EnteredEditMode(this, System.EventArgs.Empty);
        }

        private void OnEditorKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == System.Windows.Input.Key.Enter) {
                StopEditing();
            }
        }
        private void OnEditorLostFocus(object sender, RoutedEventArgs e) {
            StopEditing();
        }
        private void OnEditorTextChanged(object sender, TextChangedEventArgs e) {
            // Each keystroke updates Text, whose callback copies the value to the label, so the
            // label follows the typing.
            this.Text = this.Editor.Text;
        }
        private void OnIsEditingChanged(bool isEditing) {
        }

        public void StartEditing() {
            if (this.IsEditing) { return; }
            this.IsEditing = true;
        }
        public void StopEditing() {
            // Because of this guard, Enter followed by the editor losing focus clears IsEditing
            // only once.
            if (!this.IsEditing) { return; }
            var text = this.Text;
            this.IsEditing = false;
        }
    }

}
