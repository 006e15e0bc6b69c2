/*
 * Maps one designer field to a simple property of the given name and back. CreateFields hands out
 * a copy of the template field, CreateProperty builds a SimpleProperty from the first field given,
 * and GetFieldValue reads the property text back. With the converter set to "inverse", the boolean
 * is flipped in both directions.
 */
using System;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class SimplePropertyMapping : PropertyMapping {
        private readonly string name;
        private string converter;
        private readonly IField field;

        public SimplePropertyMapping(string name, IField field) {
            this.name = name;
            this.field = field;
        }

        /// <summary>
        /// The new mapping gets its own copy of the field and the same converter.
        /// </summary>
        public PropertyMapping Copy() {
            return new SimplePropertyMapping(name, field.Copy()) { Converter = converter, };
        }

        public string Name {
            get { return name; }
        }

        public string Converter {
            get { return converter; }
            set { converter = value; }
        }

        public PropertyType Type {
            get { return PropertyType.Simple; }
        }

        /// <summary>
        /// With no fields the value is empty, and only fields[0] is ever used. Under inverse,
        /// fields[0] must be a BooleanField or the cast throws, and a true field yields "false".
        /// </summary>
        public Property CreateProperty(params IField[] fields) {
            if(fields.Length == 0) {
                return new SimpleProperty(name, "");
            }

            if(converter == "inverse") {
                return new SimpleProperty(name, ((BooleanField)fields[0]).TypedValue ? "false" : "true");
            }

            return new SimpleProperty(name, fields[0].Expression);
        }

        public IField[] CreateFields() {
            if(field == null) {
                return new IField[0];
            }

            return new[] { field.Copy(), };
        }

        public string[] FieldNames {
            get {
                if(this.field == null) {
                    return new string[0];
                }

                return new[] { this.field.Name, };
            }
        }

        /// <summary>
        /// The field argument is not consulted. Under inverse the text is lowercased first, so
        /// "TRUE" gives "false", while any other text, empty included, gives "true".
        /// </summary>
        public string GetFieldValue(IField field, Property property) {
            if(converter == "inverse") {
                if(((SimpleProperty)property).Value.ToLower().Equals("true")) {
                    return "false";
                }
                else {
                    return "true";
                }
            }

            return ((SimpleProperty)property).Value;
        }
    }
}
