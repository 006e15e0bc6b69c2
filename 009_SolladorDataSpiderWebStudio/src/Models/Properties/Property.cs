/*
 * Contract for a named property made of editable fields: Update applies field values, Clone copies
 * the property, and PropertyValueChanged reports changes.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.Properties
{
    public interface Property
    {
        event EventHandler<PropertyChangedEventArgs> PropertyValueChanged;

        string Name { get; }

        PropertyField[] GetFields();

        PropertyField TypeField
        {
            get;
        }

        void Update(PropertyField[] fields);

        Property Clone();
    }
}
