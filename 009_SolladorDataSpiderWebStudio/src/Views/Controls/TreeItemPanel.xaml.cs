using System;
using System.Collections.Generic;
using ValidationResult = System.ComponentModel.DataAnnotations.ValidationResult;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
    /// <summary>
    /// A tree item showing its item's icon and name (ImageUri, Name). When the item's IsEditing
    /// turns true the name becomes a text box and EnteredEditMode is raised, so the owner can add
    /// the name checks for this edit; Enter or leaving the box writes the name back if every check
    /// passes, Escape cancels. The checks hold for one edit only. Content that a view gives in place
    /// of the built-in icon and name gives way to the text box while editing. Ending an edit keeps a
    /// one-way binding of IsEditing, for items whose IsEditing is read-only.
    /// </summary>
    public partial class TreeItemPanel : UserControl
    {
        public static readonly DependencyProperty IsEditingProperty = DependencyProperty.Register(
            "IsEditing", typeof(bool), typeof(TreeItemPanel), new PropertyMetadata(false, (d, e) => ((TreeItemPanel)d).OnIsEditingChanged((bool)e.NewValue)));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(TreeItemPanel), new PropertyMetadata(null));

        private readonly List<Func<string, ValidationResult>> nameValidators = new List<Func<string, ValidationResult>>();

        private object givenContent;

        public event EventHandler EnteredEditMode = delegate { };

        public TreeItemPanel()
        {
            InitializeComponent();
            SetBinding(IsEditingProperty, new Binding("IsEditing") { Mode = BindingMode.TwoWay });
            SetBinding(TextProperty, new Binding("Name") { Mode = BindingMode.TwoWay });
        }

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public void AddNameValidator(Func<string, ValidationResult> validator)
        {
            nameValidators.Add(validator);
        }

        private void OnIsEditingChanged(bool editing)
        {
            if (editing)
            {
                if (Content != EditRoot)
                {
                    givenContent = Content;
                    Content = EditRoot;
                }
                Editor.Text = Text;
                Editor.ToolTip = null;
                Label.Visibility = Visibility.Collapsed;
                Editor.Visibility = Visibility.Visible;
                // Focused once laid out, as the box may only now enter the tree.
                Dispatcher.BeginInvoke(new Action(() => { Editor.Focus(); Editor.SelectAll(); }), DispatcherPriority.Loaded);
                EnteredEditMode(this, EventArgs.Empty);
            }
            else
            {
                nameValidators.Clear();
                Editor.Visibility = Visibility.Collapsed;
                Label.Visibility = Visibility.Visible;
                if (givenContent != null)
                {
                    Content = givenContent;
                    givenContent = null;
                }
            }
        }

        /// <summary>
        /// Writes the edited name back when every check passes and ends the edit; otherwise the
        /// first error is shown on the text box and the edit goes on.
        /// </summary>
        private bool Commit()
        {
            string name = Editor.Text;
            if (name != Text)
            {
                foreach (var validator in nameValidators)
                {
                    ValidationResult result = validator(name);
                    if (result != ValidationResult.Success)
                    {
                        Editor.ToolTip = result.ErrorMessage;
                        return false;
                    }
                }
                Text = name;
            }
            SetCurrentValue(IsEditingProperty, false);
            return true;
        }

        private void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
                Commit();
            }
            else if (e.Key == Key.Escape)
            {
                e.Handled = true;
                SetCurrentValue(IsEditingProperty, false);
            }
        }

        /// <summary>Leaving the box with a name that fails a check cancels the edit.</summary>
        private void OnEditorLostFocus(object sender, RoutedEventArgs e)
        {
            if (IsEditing && !Commit())
            {
                SetCurrentValue(IsEditingProperty, false);
            }
        }
    }
}
