/*
 * Models a single named string property stored as two PropertyFields, name::type and name::value.
 * Its name is taken from the type field's key. It listens to the value field, so changes that
 * field reports raise PropertyValueChanged, carrying a rebuilt old property and itself as the new
 * one. Equality and hashing look only at Name and Value.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Models.Properties
{

    public class SimpleProperty : Property, IEquatable<SimpleProperty>
    {

        private readonly string name;
        private readonly PropertyField type;
        private readonly PropertyField value;

        public event EventHandler<PropertyChangedEventArgs> PropertyValueChanged = delegate { };

        public SimpleProperty(string name, string value)
            : this(name, value, "simple")
        {
        }

        public SimpleProperty(string name, string value, string typeValue)
            : this(
                new PropertyField(name + "::type", typeValue),
                new PropertyField(name + "::value", value))
        {
        }

        public SimpleProperty(PropertyField type, PropertyField value)
        {
            name = type.KeyName;
            this.type = type;
            this.value = value;
            // The subscription belongs to this instance; Clone creates fresh fields without tying
            // them to this handler.
            this.value.FieldValueChanged += OnFieldValueChange;
        }

        private void OnFieldValueChange(Sollador.DataSpider.Framework.DataObjects.IField field, Sollador.DataSpider.Framework.DataObjects.FieldValueChangedEventArgs args) {
            // The old state is rebuilt from the event's old value and the current type value, and
            // the live instance is passed as the new value.
            PropertyValueChanged(this, new PropertyChangedEventArgs(this, new SimpleProperty(name, (string)args.OldValue, type.TypedValue), this));
        }

        public PropertyField[] GetFields()
        {
            return new[] { type, value };
        }

        public PropertyField TypeField
        {
            get { return type; }
        }

        public PropertyField ValueField
        {
            get { return value; }
        }

        public string Value
        {
            get { return value.TypedValue; }

            set
            {
                // Assigning the current value returns early, so the field is not touched. This
                // setter raises no event itself; any notification comes through
                // OnFieldValueChange.
                if (this.value.TypedValue == value)
                {
                    return;
                }

                Clone();
                this.value.TypedValue = value;
            }
        }

        public Property Clone()
        {
            return new SimpleProperty((PropertyField)type.Copy(), (PropertyField)value.Copy());
        }

        public string Name
        {
            get { return name; }
        }

        public FieldConstraint FieldConstraint
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Only fields whose attribute is value are applied, so the type stays as constructed. If
        /// several fields match, the last one wins.
        /// </summary>
        public void Update(PropertyField[] fields)
        {
            foreach (PropertyField field in fields)
            {
                if (field.AttributeName == "value")
                {
                    Value = field.TypedValue;
                }
            }
        }

        public override int GetHashCode()
        {
            int hash = 17;
            hash = 31 * hash + (Name == null ? 0 : Name.GetHashCode());
            hash = 31 * hash + (Value == null ? 0 : Value.GetHashCode());
            return hash;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null) || GetType() != obj.GetType())
            {
                return false;
            }

            return Equals((SimpleProperty)obj);
        }

        public bool Equals(SimpleProperty other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // The type field takes no part, so a simple and a resource property with the same name
            // and value count as equal.
            return Name == other.Name && Value == other.Value;
        }
    }
}
