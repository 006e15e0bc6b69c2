using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Reflection;
using System.Linq;
using System.Windows.Media;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Collections;

namespace Sollador.DataSpider.WebStudio.Views.Util
{
    public class ValidationService
    {
        #region Public path
        /// <summary>
        /// Notifies that validation has been executed so that someone can put fequently used styling triggering 
        /// on the Errors collection.
        /// </summary>
        public event EventHandler ValidationExecuted = delegate { };
        /// <summary>
        /// Gets a list of all validation errors. Useful to display error messages when users click on a summary button.
        /// </summary>
        public IEnumerable<ValidationError> Errors
        {
            // Builds a new list on every read, so callers get a snapshot that later binding errors
            // do not change.
            get
            {
                List<ValidationError> allErrors = new List<ValidationError>();
                foreach (ObservableCollection<ValidationError> col in errors.Values)
                {
                    allErrors.AddRange(col);
                }
                return allErrors;
            }
        }

        public bool HasErrors
        {
            // Lists stay in the dictionary even when empty, so only a list that still holds an
            // error counts.
            get { return errors.Values.Any(col => col.Count > 0); }
        }
        /// <summary>
        /// Returns the validation error collection for the specified property/node, which will never be null.
        /// This method can be used for fine-grained validation error reporting, 
        /// such as displaying an asterisk next to a text field in a form.
        /// The collection is observable meaning that you can add change listeners.
        /// </summary>
        /// <param name="propertyName">The name of the property / node.</param>
        /// <returns>The validation error collection for the specified property / node.</returns>
        public ObservableCollection<ValidationError> GetErrors(string propertyName)
        {
            // Creates and stores an empty list on first request, so the caller can subscribe
            // before any error arrives; null or empty names throw.
            EnsureErrorListCreated(propertyName);
            return errors[propertyName];
        }
        #endregion

        /// <summary>
        /// Returns a reference to the element where the service is attached with this element
        /// as the scope.
        /// </summary>
        public FrameworkElement ScopeElement { get; private set; }

        /// <summary>
        /// Validates all the bindings in the scope.
        /// </summary>
        public void Validate()
        {
            // Only elements that carry the ValidateProperty attached value are touched; the scope
            // element itself is not visited, only its descendants.
            ForEachElement(ScopeElement, delegate(DependencyObject obj)
            {
                string propertyName = GetValidateProperty(obj);
                if (!string.IsNullOrEmpty(propertyName))
                {
                    FrameworkElement element = (FrameworkElement)obj;
                    // Throws ArgumentException when the named dependency property does not exist
                    // on the element's type.
                    BindingExpression bindingExpression = GetBindingExpression(element, propertyName);
                    // Pushing the target value back to the source re-runs binding validation,
                    // which raises BindingValidationError and fills the error lists.
                    bindingExpression.UpdateSource();
                }
            });
            // Raised after the whole tree walk, so handlers see the errors of every element at
            // once.
            ValidationExecuted(this, EventArgs.Empty);
        }

        /// <summary>
        /// Visits every element in the visual tree starting from the root and run the specified action on them.
        /// </summary>
        private static void ForEachElement(DependencyObject root, Action<DependencyObject> action)
        {
            // Depth-first, parent before children; only the visual tree is walked, so elements not
            // yet templated or loaded are skipped.
            int count = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                action(child);
                ForEachElement(child, action);
            }
        }
        /// <summary>
        /// Gets the binding expression of the specified element by property name of the element.
        /// </summary>
        /// <param name="element">The element with binding expression.</param>
        /// <param name="propertyName">Property of the element bound to a value.</param>
        /// <returns>The binding expression.</returns>
        private static BindingExpression GetBindingExpression(FrameworkElement element, string propertyName)
        {
            // Relies on the naming convention that property X is exposed as a public static field
            // XProperty; FlattenHierarchy finds fields declared on base classes. A PasswordBox's
            // Password binding lives on the stand-in's attached PasswordBoxBinding.PasswordProperty.
            Type ownerType = element is PasswordBox ? typeof(PasswordBoxBinding) : element.GetType();
            FieldInfo targetFieldInfo = ownerType.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).Where(
                f => f.FieldType == typeof(DependencyProperty) &&
                     f.Name == (propertyName + "Property")).FirstOrDefault();

            if (targetFieldInfo == null)
            {
                string msg = string.Format("Dependency property '{0}' could not be found on type '{1}'; ValidationService.ValidateProperty",
                    propertyName, element.GetType());
                throw new ArgumentException(msg);
            }

            // Returns null when the property has no binding.
            return element.GetBindingExpression((DependencyProperty)targetFieldInfo.GetValue(null));
        }

        /// <summary>
        /// Makes sure the error list of the specified property is created.
        /// </summary>
        private void EnsureErrorListCreated(string propertyName)
        {
            // An empty name would make every unnamed element share one list.
            if (string.IsNullOrEmpty(propertyName)) throw new ArgumentException("Property name must not be null or empty");
            if (!errors.ContainsKey(propertyName))
            {
                errors[propertyName] = new ObservableCollection<ValidationError>();
            }
        }

        #region attached property
        /// <summary>
        /// Returns the property name of the element to validate.
        /// <param name="obj">The UI element with a Validate property (on the some UI element as the Service property).</param>
        /// </summary>
        public static string GetValidateProperty(DependencyObject obj)
        {
            return (string)obj.GetValue(ValidatePropertyProperty);
        }

        /// <summary>
        /// Specifies which property of the element to include when calling Validate on the scope service.
        /// </summary>
        /// <param name="obj">The target element to add validate property to.</param>
        /// <param name="value">The property name.</param>
        public static void SetValidateProperty(DependencyObject obj, string value)
        {
            obj.SetValue(ValidatePropertyProperty, value);
        }

        public static ValidationService GetService(DependencyObject obj)
        {
            return (ValidationService)obj.GetValue(ServiceProperty);
        }

        public static void SetService(DependencyObject obj, ValidationService value)
        {
            obj.SetValue(ServiceProperty, value);
        }

        #region Validate property (attached dependency property)

        public static readonly DependencyProperty ValidatePropertyProperty =
            DependencyProperty.RegisterAttached("ValidateProperty", typeof(string), typeof(ValidationService), new PropertyMetadata(null));
        #endregion

        #region Service property (attached dependency property)
        /// <summary>
        /// Attached dependency property that attaches a validation service to an element,
        /// which then becomes the scope of the service.
        /// </summary>
        public static readonly DependencyProperty ServiceProperty =
            DependencyProperty.RegisterAttached(
                "Service",
                typeof(ValidationService),
                typeof(ValidationService),
                new PropertyMetadata(null, ServiceChanged));

        // There are a lot of assumption made here so that it check for types and raise exception
        // when they do not match.
        static void ServiceChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            // When the specified element receive a new Service, the following will occur
            // 1. The old service (which is the ValidationService object to the right) will
            //    remove binding error event handler from the element it attaches to.
            // 2. The new service will add binding error event handler to the element 
            //    it attaches to.
            // This will ensure that each element will only have one ValidationService object
            // subscribing to its binding error event.
            ValidationService oldService = args.OldValue as ValidationService;
            // Detaches the previous service first so an element never has two services handling
            // its binding errors.
            if (oldService != null)
            {
                oldService.ScopeElement.BindingValidationError -= oldService.OnScopeElementBindingValidationError;
                oldService.ScopeElement = null;
            }

            // The old service is already detached when a non-FrameworkElement throws here, so the
            // new one is not attached.
            FrameworkElement element = source as FrameworkElement;
            if (element == null)
                throw new ArgumentException(string.Format(
                    "'{0}' is not a valid type. Service attached property can only be specified on types inheriting from FrameworkElement.", source));
            ValidationService service = (ValidationService)args.NewValue;
            if (service != null)
            {
                // ScopeElement is set before subscribing because the handler and Validate both
                // read it.
                service.ScopeElement = element;
                service.ScopeElement.BindingValidationError += service.OnScopeElementBindingValidationError;
            }

        }
        #endregion

        #endregion

        /// <summary>
        /// The dictionary maintaining lists of validation errors.
        /// </summary>
        readonly Dictionary<string, ObservableCollection<ValidationError>> errors = new Dictionary<string, ObservableCollection<ValidationError>>();
        /// <summary>
        /// Receives binding errors of the targeting element. This method examines
        /// what type of binding error it is (add or remove) before maintaining the
        /// dictionary accordingly.
        /// </summary>
        private void OnScopeElementBindingValidationError(object sender, ValidationErrorEventArgs e)
        {
            // Binding errors bubble up to the scope element; OriginalSource is the control whose
            // binding failed.
            DependencyObject element = (DependencyObject)e.OriginalSource;

            // Only source elements that declare ValidateProperty are tracked; errors from other
            // bound controls in the scope are ignored.
            string validateProperty = GetValidateProperty(element);
            if (string.IsNullOrEmpty(validateProperty)) return;
            BindingExpression bindingExpr = GetBindingExpression((FrameworkElement)element, validateProperty);
            // Errors are keyed by the binding's source path, not the control's property name, so
            // two controls bound to the same path share one list.
            string propertyName = bindingExpr.ParentBinding.Path.Path;

            if (e.Action == ValidationErrorEventAction.Removed)
            {
                EnsureErrorListCreated(propertyName);

                errors[propertyName].Remove(e.Error);
            }
            else if (e.Action == ValidationErrorEventAction.Added)
            {
                EnsureErrorListCreated(propertyName);
                errors[propertyName].Add(e.Error);
            }
        }
    }

    public static class ValidationUtil
    {
        public static void ValidateObject(object instance)
        {
            // Passing true validates all attributes, not only Required; throws ValidationException
            // on the first failure.
            ValidationContext context = new ValidationContext(instance, null, null);
            Validator.ValidateObject(instance, context, true);
        }

        /// <summary>
        /// Validates the specified property. Ensure that the instance is validated before running this.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="propertyName"></param>
        public static void ValidateProperty(object instance, object value, string propertyName)
        {
            // MemberName selects which property's attributes apply to the value being checked.
            ValidationContext context = new ValidationContext(instance, null, null);
            context.MemberName = propertyName;
            Validator.ValidateProperty(value, context);
        }

        public static bool IsValid(object instance)
        {
            ValidationContext context = new ValidationContext(instance, null, null);
            // Same checks as ValidateObject but returns false instead of throwing; the results
            // list is thrown away.
            return Validator.TryValidateObject(instance, context, new List<System.ComponentModel.DataAnnotations.ValidationResult>(), true);
        }
        /// <summary>
        /// Validates the specified element. This validation method relies on the convention
        /// that each bound element must have its property validated by the binding once changed.
        /// So, for example, if a text box has a validation error simply because it was created,
        /// calling this to validate instance of the parenting class will not show the validation error.
        /// One has to manually enter and leave the text box to have its error message shown.
        /// This operates on the Visual Tree rather than Elements, so as long as the object is in the
        /// visual tree, it will be effected by validation.
        /// </summary>
        public static void Validate(UIElement element)
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < childrenCount; i++)
            {
                // Children are validated before the element itself; visual children that are not
                // UIElements (a laid-out TextBox's DrawingVisual text lines) are skipped.
                UIElement child = VisualTreeHelper.GetChild(element, i) as UIElement;
                if (child != null) Validate(child);
            }

            BindingExpression bindingExpression = null;
            if (element is TextBox)
            {
                bindingExpression = ((TextBox)element).GetBindingExpression(TextBox.TextProperty);
            }
            if (element is PasswordBox)
            {
                bindingExpression = ((PasswordBox)element).GetBindingExpression(PasswordBox.PasswordProperty);
            }
            if (element is RadioButton)
            {
                bindingExpression = ((RadioButton)element).GetBindingExpression(RadioButton.IsCheckedProperty);
            }
            // Only TextBox, PasswordBox and RadioButton are handled; other controls and unbound
            // ones are skipped.
            if (bindingExpression == null || bindingExpression.ParentBinding == null) return;
            // Only bindings that turn setter exceptions into errors are re-run.
            if (!bindingExpression.ParentBinding.ValidatesOnExceptions) return;
            bindingExpression.UpdateSource();
        }
    }
}
