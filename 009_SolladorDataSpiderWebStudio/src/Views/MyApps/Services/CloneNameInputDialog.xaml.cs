/*
 * Modal dialog that asks for the name of a clone and reports the result through its Closed event.
 * The nested model proposes a starting name from the existing names and validates each entered
 * name: it must be present, be a legal file name, and match no existing name. On failure it marks
 * IsValidName false and throws a ValidationException. OK stores the text box value and Cancel
 * stores null before closing. When the window becomes hidden, Closed is raised with the base name
 * and that stored value, so listeners get null unless OK was used.
 */
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Explorer;
using Sollador.DataSpider.WebStudio.Views.Util;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Services
{
    /// <summary>
    /// Carries the name that was cloned and the name entered. NewName is null when the dialog
    /// closed without OK.
    /// </summary>
    public class CloneNameInputDialogClosedEventArgs : System.EventArgs
	{
        private readonly string baseName;
        private readonly string newName;

        public CloneNameInputDialogClosedEventArgs(string baseName, string newName)
        {
            this.baseName = baseName;
            this.newName = newName;
        }

        public string BaseName
        {
            get { return baseName; }
        }

        public string NewName
        {
            get { return newName; }
        }
	}
	
	
    public partial class CloneNameInputDialog
    {
        /// <summary>
        /// Written only by OK or Cancel, and read when the window reaches the hidden state.
        /// </summary>
        private string newName;

        /// <summary>
        /// An empty delegate is attached so raising the event needs no null check.
        /// </summary>
        public event CloneNameInputDialogClosedEventHandler Closed = delegate { };

        public CloneNameInputDialog(string baseName, string[] names)
        {
            InitializeComponent();
            var model = new CloneNameInputDialogModel(baseName, names);
            DataContext = model;
            Header = MyServicesStrings.CloneNameInputDialogTitle;
            MessageTextBlock.Text = MyServicesStrings.CloneNameInputDialogMessage;
            Loaded += OnLoaded;
        }

        public void Show(Panel owner)
        {
            DialogUtil.ShowModalDialog(owner, this);
        }

        void OK()
        {
            newName = NameTextBox.Text;
            Close();
			
			// OK to OnWindowStateChanged()
        }

        void Cancel()
        {
            newName = null;
            Close();
			
			// Cancel to OnWindowStateChanged()
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            OKButton.Focus();
        }

        private void OnNameTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty field is flagged invalid directly, before the binding validation runs.
            if (string.IsNullOrEmpty(NameTextBox.Text)) {
                var model = (CloneNameInputDialogModel)DataContext;
                model.IsValidName = false;
            }
            ValidationUtil.Validate(NameTextBox);
        }

        private void OnNameTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits only while OK is enabled, so it cannot get past whatever state
            // disables the button.
            if (e.Key == Key.Enter && OKButton.IsEnabled)
            {
                OK();
            }
        }

        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            OK();
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        private void OnWindowStateChanged(object sender, WindowStateChangedEventArgs e)
        {
            // Only the change to Hidden raises Closed. Both OK and Cancel reach it through Close.
            if (e.NewWindowState == Infragistics.Controls.Interactions.WindowState.Hidden)
            {
                var baseName = ((CloneNameInputDialogModel)DataContext).BaseName;
                Closed(this, new CloneNameInputDialogClosedEventArgs(baseName, newName));
            }
        }

        public class CloneNameInputDialogModel : System.ComponentModel.INotifyPropertyChanged
        {
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };
			
			private readonly string baseName;
            private readonly string[] names;
            private string newName;
            private bool validName = true;

            public CloneNameInputDialogModel(string baseName, string[] names)
            {
                this.baseName = baseName;
                this.names = names;
                var manager = new NamingManager(names);
                // The suggested name is derived from the base name and the existing names, so the
                // field opens with a proposal.
                newName = manager.NewName(baseName);
            }

            public string BaseName
            {
                get { return baseName; }
            }
			
            [Required(ErrorMessageResourceType = typeof(MyServicesStrings), ErrorMessageResourceName = "ServiceNameRequiredErrorMessage")]
            public string NewName
            {
                get { return newName; }
                set
                {
                    // The checks run in order: the Required attribute, file-name rules, then
                    // duplication. The first failure throws, so the field keeps its previous
                    // value.
                    ValidationUtil.ValidateProperty(this, value, "NewName");
					
                    CheckFileName(value);
                    CheckDuplication(value);
					
                    newName = value;

                    IsValidName = true;
                    NotifyPropertyChanged("NewName");
                }
            }

            public bool IsValidName
            {
                get { return validName; }
                set
                {
                    validName = value;
                    NotifyPropertyChanged("IsValidName");
                }
            }

            private void CheckFileName(string name)
            {
                var result = FileNameValidator.ValidateFileName(name);
                if (result == System.ComponentModel.DataAnnotations.ValidationResult.Success)
                {
                    return;
                }
                IsValidName = false;
                throw new ValidationException(result.ErrorMessage);
            }

            private void CheckDuplication(string name)
            {
                // Comparison is exact, case-sensitive string equality. With names "A" and "B", the
                // value "a" passes.
                foreach (var x in names)
                {
                    if (x == name)
                    {
                        IsValidName = false;
                        throw new ValidationException(MyServicesStrings.DuplicateServiceNameErrorMessage);
                    }
                }
            }

            private void NotifyPropertyChanged(string propertyName)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
