/*
 * Holds one field constraint: its named, typed values, an error message for the whole field, and
 * error messages keyed by column number. A name must first be registered through
 * SetConstraintValue, which fixes its declared Type. After that the indexer reads and writes the
 * value, and every write is checked against that declared Type. HasError and HasColumnErrors only
 * report whether the error message and the column messages have been set.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Models.PropertyConstraints
{
    public class FieldConstraint
    {
        private readonly string key;
        private readonly string javaClassName;
        private readonly string groupKey;
        private string errorMessage;

        private readonly Dictionary<string, ConstraintValue> constraintValues
            = new Dictionary<string, ConstraintValue>();

        private readonly Dictionary<int, string> columnErrorMessages = new Dictionary<int, string>();

        public FieldConstraint(string key, string groupKey, string javaClassName)
        {
            this.key = key;
            this.groupKey = groupKey;
            this.javaClassName = javaClassName;
        }

        /// <summary>
        /// Adds the name or replaces its entry. Unlike the indexer setter, this is the only way to
        /// register a new name or change its declared Type.
        /// </summary>
        public void SetConstraintValue(string name, ConstraintValue value)
        {
            if(constraintValues.ContainsKey(name))
                constraintValues[name] = value;
            else
                constraintValues.Add(name, value);
        }

        public bool ContainsConstraintValue(string name)
        {
            return constraintValues.ContainsKey(name);
        }

        public object this[string key]
        {
            get
            {
                // A missing name surfaces as a KeyNotFoundException that carries the localized
                // message with the key appended.
                try
                {
                    return constraintValues[key].Value;
                }
                catch(KeyNotFoundException)
                {
                    throw new KeyNotFoundException(ModelsStrings.FieldConstraintNotFoundKeyErrorMessage + key);
                }
            }
            set
            {
                try
                {
                    // Null always passes the check. A subtype passes too, so a slot declared as
                    // object accepts a string. A slot declared as string rejects an int with
                    // InvalidCastException. An unregistered name fails at the lookup before any
                    // type check runs.
                    if(value != null && !constraintValues[key].Type.IsAssignableFrom(value.GetType()))
                    {
                        throw new InvalidCastException(ModelsStrings.FieldConstraintInvalidTypeErrorMessage + key);
                    }

                    // ConstraintValue is a struct, so the stored entry is replaced with a new one
                    // that keeps the declared Type.
                    constraintValues[key] = new ConstraintValue(constraintValues[key].Type, value);
                }
                catch(KeyNotFoundException)
                {
                    throw new KeyNotFoundException(ModelsStrings.FieldConstraintNotFoundKeyErrorMessage + key);
                }
            }
        }

        public string Key
        {
            get { return key; }
        }

        public string GroupKey
        {
            get { return groupKey; }
        }

        public string JavaClassName
        {
            get { return javaClassName; }
        }

        /// <summary>
        /// Only null counts as no error, so an empty string still makes HasError true.
        /// </summary>
        public bool HasError
        {
            get { return errorMessage != null; }
        }

		public bool HasColumnErrors
		{
			get { return ColumnErrorMessages.Count > 0;}
		}

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        public IDictionary<int, string> ColumnErrorMessages
        {
            get { return columnErrorMessages; }
        }
    }

    /// <summary>
    /// Pairs a declared Type with its current value; as a struct, any copy taken out of the
    /// dictionary is independent of the stored entry.
    /// </summary>
    public struct ConstraintValue
    {
        public Type Type;
        public object Value;

        public ConstraintValue(Type type, object value)
        {
            Type = type;
            Value = value;
        }
    }
}
