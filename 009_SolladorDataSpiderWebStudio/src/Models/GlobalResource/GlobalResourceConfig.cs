/*
 * Holds the editable settings of a global resource as named, typed fields in the DataModel field
 * table, with each accessor casting the stored value back to its type. SetValue copies identity
 * and load figures from a GlobalResource, while pool settings are filled directly or through
 * SetProperties. Extra properties live in propertyTable and also add their PropertyFields to the
 * same field table, so the two must change together through AddProperty, RemoveProperty and
 * ClearProperties. SetProperties and GetProperties are inverses: five reserved names carry the
 * pool settings in and out instead of being stored as properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.Models.GlobalResource {
    public class GlobalResourceConfig : DataModel {
        /// <summary>
        /// Registers each field with its default; the accessors below read and write Fields by
        /// these same key strings, so a key must match in both places.
        /// </summary>
        protected override void Initialize() {
            AddField(new StringField("name", ""));
            AddField(new StringField("type", ""));
            AddField(new IntField("poolType", 0));
            AddField(new IntField("currentLoad", 0));
            AddField(new IntField("passiveSize", 0));
            AddField(new StringField("moduleName", ""));
            AddField(new StringField("moduleLabel", ""));
            AddField(new StringField("resourceName", ""));
            AddField(new StringField("resourceLabel", ""));
            AddField(new StringField("description", ""));
            // A new config starts with its pool disabled, which GetProperties reports as
            // "__pool_enabled__" = "False".
            AddField(new BooleanField("poolDisabled", true));
            AddField(new IntField("maxCapacity", 0));
            AddField(new IntField("initialCapacity", 0));
            AddField(new LongField("lifetime", 1800000));
            AddField(new LongField("timeout", 30000));
            AddField(new StringField("migrationSourceId", ""));
            AddField(new StringField("owner", ""));
            AddField(new StringField("group", ""));
            // The text "644" is parsed in base 8, so the stored default is 420.
            AddField(new IntField("mode", Convert.ToInt32("644", 8)));
        }

        /// <summary>
        /// Copies only name, type, pool type, load, passive size, module and resource naming,
        /// maximum capacity and owner; description, pool switch, initial capacity, lifetime,
        /// timeout, migration source, group and mode keep their current values.
        /// </summary>
        public void SetValue(GlobalResource resource) {
            Name = resource.Name;
            Type = resource.Type;
            PoolType = resource.PoolType;
            CurrentLoad = resource.CurrentLoad;
            PassiveSize = resource.PassiveSize;
            ModuleName = resource.ModuleName;
            ModuleLabel = resource.ModuleLabel;
            ResourceName = resource.ResourceName;
            ResourceLabel = resource.ResourceLabel;
            MaxCapacity = resource.MaxCapacity;
            Owner = resource.Owner;
        }

        public string Name {
            get => (string)Fields["name"].Value;
            set => Fields["name"].Value = value;
        }

        public string Type {
            get => (string)Fields["type"].Value;
            set => Fields["type"].Value = value;
        }

        public PoolType PoolType {
            get => (PoolType)Fields["poolType"].Value;
            set => Fields["poolType"].Value = value;
        }

        public int CurrentLoad {
            get => (int)Fields["currentLoad"].Value;
            set => Fields["currentLoad"].Value = value;
        }

        public int PassiveSize {
            get => (int)Fields["passiveSize"].Value;
            set => Fields["passiveSize"].Value = value;
        }

        public string ModuleName {
            get => (string)Fields["moduleName"].Value;
            set => Fields["moduleName"].Value = value;
        }

        public string ModuleLabel {
            get => (string)Fields["moduleLabel"].Value;
            set => Fields["moduleLabel"].Value = value;
        }

        public string ResourceName {
            get => (string)Fields["resourceName"].Value;
            set => Fields["resourceName"].Value = value;
        }

        public string ResourceLabel {
            get => (string)Fields["resourceLabel"].Value;
            set => Fields["resourceLabel"].Value = value;
        }

        public string Description {
            get => (string)Fields["description"].Value;
            set => Fields["description"].Value = value;
        }

        public bool PoolDisabled {
            get => (bool)Fields["poolDisabled"].Value;
            set => Fields["poolDisabled"].Value = value;
        }

        public int MaxCapacity {
            get => (int)Fields["maxCapacity"].Value;
            set => Fields["maxCapacity"].Value = value;
        }

        public int InitialCapacity {
            get => (int)Fields["initialCapacity"].Value;
            set => Fields["initialCapacity"].Value = value;
        }

        public long Lifetime {
            get => (long)Fields["lifetime"].Value;
            set => Fields["lifetime"].Value = value;
        }

        public long Timeout {
            get => (long)Fields["timeout"].Value;
            set => Fields["timeout"].Value = value;
        }

        public string MigrationSourceId {
            get => (string)Fields["migrationSourceId"].Value;
            set => Fields["migrationSourceId"].Value = value;
        }

        public string Owner {
            get => (string)Fields["owner"].Value;
            set => Fields["owner"].Value = value;
        }

        public string Group {
            get => (string)Fields["group"].Value;
            set => Fields["group"].Value = value;
        }

        public int Mode {
            get => (int)Fields["mode"].Value;
            set => Fields["mode"].Value = value;
        }

        #region properties

        /// <summary>
        /// Maps property name to property and holds only properties added through AddProperty,
        /// never the reserved pool entries, which SetProperties turns into typed fields.
        /// </summary>
        private readonly Dictionary<string, Property> propertyTable = new Dictionary<string, Property>();

        /// <summary>
        /// Returns a new array of the stored properties alone; GetProperties adds the five pool
        /// entries on top.
        /// </summary>
        public Property[] Properties => propertyTable.Values.ToArray();

        /// <summary>
        /// The name goes into the table before any field is added, so a duplicate name makes
        /// Dictionary.Add throw and leaves the field table untouched.
        /// </summary>
        public void AddProperty(Property property) {
            propertyTable.Add(property.Name, property);
            foreach (PropertyField field in property.GetFields()) AddField(field);
        }

        /// <summary>
        /// An unknown name is ignored; otherwise the property leaves the table and each of its
        /// fields leaves the model.
        /// </summary>
        public void RemoveProperty(string name) {
            if (propertyTable.ContainsKey(name)) {
                var property = propertyTable[name];
                propertyTable.Remove(name);
                foreach (PropertyField field in property.GetFields()) RemoveField(field);
            }
        }

        /// <summary>
        /// Fields are removed before the table is emptied, because afterwards the table no longer
        /// records which fields belonged to properties.
        /// </summary>
        public void ClearProperties() {
            foreach (var property in propertyTable.Values)
                foreach (PropertyField field in property.GetFields())
                    RemoveField(field);
            propertyTable.Clear();
        }

        /// <summary>
        /// Replaces all stored properties: the table is cleared first, then each SimpleProperty
        /// with a reserved "__pool_...__" name sets a pool field and is not stored, and everything
        /// else goes through AddProperty. A reserved value that fails to parse throws partway
        /// through, with earlier entries already applied.
        /// </summary>
        public void SetProperties(Property[] properties) {
            ClearProperties();
            foreach (var property in properties) {
                if (property is SimpleProperty) {
                    var simpleProperty = property as SimpleProperty;
                    switch (simpleProperty.Name) {
                        case "__pool_enabled__":
                            // The stored flag is inverted: "True" sets PoolDisabled to false.
                            // bool.Parse ignores case, so "true" works too.
                            PoolDisabled = !bool.Parse(simpleProperty.Value);
                            break;
                        case "__pool_initialCapacity__":
                            InitialCapacity = int.Parse(simpleProperty.Value);
                            break;
                        case "__pool_maxCapacity__":
                            MaxCapacity = int.Parse(simpleProperty.Value);
                            break;
                        case "__pool_lifetime__":
                            Lifetime = long.Parse(simpleProperty.Value);
                            break;
                        case "__pool_timeout__":
                            Timeout = long.Parse(simpleProperty.Value);
                            break;
                        default:
                            AddProperty(simpleProperty);
                            break;
                    }
                } else {
                    AddProperty(property);
                }
            }
        }

        /// <summary>
        /// Lists stored properties first, then appends the pool settings under the reserved names,
        /// so feeding the array back to SetProperties restores them. Example: PoolDisabled true and
        /// Lifetime 1800000 give "__pool_enabled__" = "False" and "__pool_lifetime__" = "1800000".
        /// </summary>
        public Property[] GetProperties() {
            var list = new List<Property>();
            foreach (var property in propertyTable.Values) list.Add(property);
            list.Add(new SimpleProperty("__pool_enabled__", (!PoolDisabled).ToString()));
            list.Add(new SimpleProperty("__pool_initialCapacity__", InitialCapacity.ToString()));
            list.Add(new SimpleProperty("__pool_maxCapacity__", MaxCapacity.ToString()));
            list.Add(new SimpleProperty("__pool_lifetime__", Lifetime.ToString()));
            list.Add(new SimpleProperty("__pool_timeout__", Timeout.ToString()));
            return list.ToArray();
        }

        #endregion
    }
}
