/*
 * Provides a password editor whose view model holds the decrypted text for display while the bound
 * SimpleProperty holds the encrypted form. CreateControl builds the view model and the
 * PasswordFillin control, and attaches a variable input assistant to the password box when the
 * context has one. Typing goes through the Password setter, which encrypts via CryptoManager and
 * writes the ciphertext back into the property. Property changes flow the other way: they are
 * decrypted and raised as PropertyChanged. SetConstraint copies the constraint's error message
 * into the view model, which reports it through INotifyDataErrorInfo. The factory uses this editor
 * for both forms and cells.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Crypto;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Variable;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
	public class PasswordFillinEditor : FieldConstraintEditor
	{
		public PasswordFillinEditor(Property property, EditorContext context)
			: base(property, context)
		{
		}

		public SimpleProperty SimpleProperty
		{
			get
			{
				return (SimpleProperty)Property;
			}
		}

		public PasswordFillinViewModel ViewModel
		{
			get;
			set;
		}

		IVariableInputAssistant variableInputAssistant;

		protected override Control CreateControl()
		{
			// ViewModel is assigned only here, and SetConstraint relies on it, so the control has
			// to be created before a constraint is set.
			ViewModel = new PasswordFillinViewModel(SimpleProperty);
			var control = new PasswordFillin() { DataContext = ViewModel };
			control.PasswordBox.PasswordChanged += PasswordBoxInputHelper.NewHandler();

			// The assistant uses the password-box-specific selection handler from
			// VariableInputAssistantUtil.
			if (EditorContext.HasVariableInputAssistant()) {
				variableInputAssistant = EditorContext.CreateVariableInputAssistant();
				variableInputAssistant.VariableSelected += new EventHandler<VariableSelectedEventArgs>(VariableInputAssistantUtil.PasswordBoxHandler);
				variableInputAssistant.AttachTo(control.PasswordBox);
			}

			return control;
		}

		public override void SetConstraint(FieldConstraint constraint)
		{
			base.SetConstraint(constraint);

			// The error state is mirrored after base.SetConstraint runs. Setting the message to
			// null is what makes HasErrors false again.
			if (constraint.HasError)
			{
				ViewModel.ErrorMessage = constraint.ErrorMessage;
			}
			else
			{
				ViewModel.ErrorMessage = null;
			}
		}
	}

    public class PasswordFillinViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        private readonly SimpleProperty property;
        private string password;
        private string errorMessage;

        public PasswordFillinViewModel(SimpleProperty property)
        {
            this.property = property;
            // Each later change of the property value is decrypted back into Password, so changes
            // made elsewhere appear in the box. NewValue is the property object, not the string.
            this.property.PropertyValueChanged += delegate(object s, Sollador.DataSpider.WebStudio.Models.Properties.PropertyChangedEventArgs e) 
            {
                Decrypt(((SimpleProperty)e.NewValue).Value);
            };
            // Password is filled only when the decrypt callback runs, so it stays null until then.
            Decrypt(property.Value);
        }

        public string Password
        {
            get
            {
                return password;
            }

            set
            {
                if (password != value)
                {
                    // The local text is updated first, so the view shows it at once. The property
                    // receives the ciphertext only inside the Encrypt callback. An empty string is
                    // stored as-is, without encryption.
                    ChangePassword(value);
                    if (!"".Equals(value))
                    {
                        CryptoManager.Instance.Encrypt(value, delegate(string encrypted)
                            {
                                property.Value = encrypted;
                            });
                    }
                    else
                    {
                        property.Value = value;
                    }
                }
            }
        }

        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
                // Errors are always reported against the name "Password".
                ErrorsChanged(this, new DataErrorsChangedEventArgs("Password"));
            }
        }

        /// <summary>
        /// Events start with an empty delegate so they can be raised without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };

        /// <summary>
        /// propertyName is ignored. The single message is yielded for any name, and nothing is
        /// yielded when errorMessage is null.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (HasErrors)
            {
                yield return ErrorMessage;
            }
        }

        public bool HasErrors
        {
            // Any non-null message counts as an error, even an empty one.
            get { return !(errorMessage == null); }
        }

        private void Decrypt(string encrypted)
        {
            CryptoManager.Instance.Decrypt(encrypted, delegate(string decrypted) 
            {
                ChangePassword(decrypted);
            });
        }

        private void ChangePassword(string value)
        {
            // The equality check avoids raising PropertyChanged again when the stored ciphertext
            // comes back through PropertyValueChanged and decrypts to the text already shown.
            if (password != value)
            {
                password = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Password"));
            }
        }
    }

    public class PasswordFillinEditorFactory : FieldConstraintEditorFactory
    {
        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            return new PasswordFillinEditor(field.Property, context);
        }

        /// <summary>
        /// Grid columns are not supported; cells reuse the same editor as forms.
        /// </summary>
        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            throw new NotSupportedException();
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            return new PasswordFillinEditor(field.Property, context);
        }
    }
}
