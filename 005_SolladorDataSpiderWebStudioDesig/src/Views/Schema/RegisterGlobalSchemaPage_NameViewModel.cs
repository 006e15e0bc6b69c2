using System;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Resources.Designer.Schema;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Schema
{
    /// <summary>
    /// First page of the global schema registration: the name under which the component's schema
    /// is registered, starting from the name the component last used.
    /// </summary>
    public class RegisterGlobalSchemaPage_NameViewModel : DesignerBaseViewModel
    {
        private readonly IGlobalSchemaService globalSchemaService;
        private string name;
        private string errorMessage;

        public RegisterGlobalSchemaPage_NameViewModel(DesignerContext context, ComponentModel component, string lastName)
            : base(context)
        {
            globalSchemaService = context.GetService<IGlobalSchemaService>();
            name = lastName ?? string.Empty;
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Why the name cannot be used; null while it can.
        /// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
            private set
            {
                errorMessage = value;
                NotifyPropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// A blank name is refused at once; any other name is asked of the server, which refuses
        /// a schema the user may not write. The answer comes through the callback.
        /// </summary>
        public void Validate(Action<bool> callback)
        {
            if (string.IsNullOrEmpty(name) || name.Trim().Length == 0)
            {
                ErrorMessage = SchemaStrings.NameUnspecified;
                callback(false);
                return;
            }

            globalSchemaService.CanWriteToTheGlobalSchema(name, writable =>
            {
                ErrorMessage = writable ? null : SchemaStrings.UnwritableErrorMessage;
                callback(writable);
            });
        }
    }
}
