/*
 * Describes one named input or output slot of a component: a key, a data type and an optional
 * schema text. The type can be passed directly, defaulted to string, or derived from a fully
 * qualified constraint class name. Input and output variants of each kind map to the same type,
 * and any other name throws FormatException. Equality and hash code both cover key, type and
 * schema, so two constraints match only when all three agree.
 */
using System;
using System.Text;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models.IO;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class IOValueConstraint : IEquatable<IOValueConstraint> {
        public IOValueConstraint(string key, string className) : this(key, ToIOType(className)) { }
        public IOValueConstraint(string key) : this(key, IoType.String) { }
        public IOValueConstraint(string key, IoType type) {
            Assert.NotNullNorBlank(key, "Key");
            Assert.NotNull(type, "Type");

            Key = key;
            IOType = type;
        }

        /// <summary>
        /// The copy keeps Key, type and Schema, so assigning a new Schema on the copy leaves the
        /// original unchanged.
        /// </summary>
        public IOValueConstraint Copy() {
            return new IOValueConstraint(Key, IOType) { Schema = Schema, };
        }

        public string Key { get; set; }
        public IoType IOType { get; set; }
        public string Schema { get; set; }

        private static IoType ToIOType(string className) {
            switch(className) {
                case "com.sollador.ds.common.spi.constraint.IntegerInput":
                case "com.sollador.ds.common.spi.constraint.IntegerOutput":
                    return IoType.Integer;
                case "com.sollador.ds.common.spi.constraint.StringInput":
                case "com.sollador.ds.common.spi.constraint.StringOutput":
                    return IoType.String;
                case "com.sollador.ds.common.spi.constraint.BooleanInput":
                case "com.sollador.ds.common.spi.constraint.BooleanOutput":
                    return IoType.Boolean;
                case "com.sollador.ds.common.spi.constraint.XMLInput":
                case "com.sollador.ds.common.spi.constraint.XMLOutput":
                    return IoType.Xml;
                default:
                    throw new FormatException();
            }
        }

        /// <summary>
        /// Uses the 17/31 scheme. With key hash k, type hash t and a null schema the result is
        /// ((17*31 + k)*31 + t)*31 + 0, and overflow wraps in the default unchecked context.
        /// </summary>
        public override int GetHashCode() {
            const int prime = 31;
            int result = 17;
            result = prime * result + (Key == null ? 0 : Key.GetHashCode());
            result = prime * result + IOType.GetHashCode();
            result = prime * result + (Schema == null ? 0 : Schema.GetHashCode());
            return result;
        }

        public override bool Equals(object obj) {
            // The runtime types must be identical, so a subclass instance never equals a plain
            // IOValueConstraint.
            if(obj == null || GetType() != obj.GetType()) {
                return false;
            }

            return Equals((IOValueConstraint)obj);
        }

        public bool Equals(IOValueConstraint other) {
            if(other == null) {
                return false;
            }

            return Key == other.Key && IOType == other.IOType && Schema == other.Schema;
        }

        /// <summary>
        /// The schema block is added only when Schema is non-null, and the schema text itself gets
        /// no trailing newline.
        /// </summary>
        public override string ToString() {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("Key = " + Key);
            builder.AppendLine("IoType = " + IoTypeHelper.ToDisplayString(IOType));

            if(Schema != null) {
                builder.AppendLine("Schema: ");
                builder.Append(Schema);
            }

            return builder.ToString();
        }
    }
}
