// Stands in for the Silverlight runtime: FrameworkElement.BindingValidationError, which WPF raises as
// the attached Validation.Error event.
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

public static class SilverlightFrameworkElementMembers
{
    private sealed class Handlers
    {
        internal EventHandler<ValidationErrorEventArgs> Handler;

        internal void Raise(object sender, ValidationErrorEventArgs e)
        {
            EventHandler<ValidationErrorEventArgs> handler = Handler;
            if (handler != null)
                handler(sender, e);
        }
    }

    private static readonly ConditionalWeakTable<FrameworkElement, Handlers> table = new ConditionalWeakTable<FrameworkElement, Handlers>();

    extension(FrameworkElement element)
    {
        /// <summary>
        /// The handlers of the validation errors that the element's bindings and those of its
        /// descendants report (bindings with NotifyOnValidationError). Used as an event: += and -=.
        /// </summary>
        public EventHandler<ValidationErrorEventArgs> BindingValidationError
        {
            get
            {
                Handlers handlers;
                return table.TryGetValue(element, out handlers) ? handlers.Handler : null;
            }
            set
            {
                Handlers handlers;
                if (!table.TryGetValue(element, out handlers))
                {
                    handlers = new Handlers();
                    table.Add(element, handlers);
                    Validation.AddErrorHandler(element, handlers.Raise);
                }
                handlers.Handler = value;
            }
        }
    }
}
