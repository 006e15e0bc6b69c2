/*
 * Data model for a global resource. Its base values live in fields registered with the DataModel
 * base class and are read back through typed properties that cast Fields[key].Value. Property
 * objects attached at run time extend the model: each is indexed by name in a dictionary, kept in
 * insertion order in a list, and adds its PropertyFields as extra fields of the model. Value
 * changes on any attached property are re-raised as this model's PropertyChange event.
 * AddProperty, RemoveProperty, ClearProperty and SetProperty update the dictionary, the list and
 * the registered fields together.
 */
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Models.Properties;
using System.Collections.Generic;
using System;
namespace Sollador.DataSpider.WebStudio.Models.GlobalResource
{
    public class GlobalResource : DataModel
    {
        #region Constants

        /// <summary>
        /// Key and field-name strings. Initialize below registers fields for only some of them.
        /// </summary>
        public const string KEY_COMPONENT_POOL = "__KEY_COMPONENT_POOL__";
        public const string KEY_SECURITY = "__KEY_SECURITY__";
        public const string KEY_LIFETIME = "__pool_lifetime__";
        public const string KEY_LIFETIME_DESC = "__pool_lifetimeDesc__";
        public const string KEY_CAPACITY_DESC = "__pool_capacityDesc__";
        public const string KEY_MAX_CAPACITY = "__pool_maxCapacity__";
        public const string KEY_INITIAL_CAPACITY = "__pool_initialCapacity__";
        public const string KEY_TIMEOUT = "__pool_timeout__";
        public const string KEY_POOL_ENABLED = "__pool_enabled__";
        public const string NAME = "name";
        public const string TYPE = "type";
        public const string POOL_TYPE = "poolType";
        public const string CURRENT_LOAD = "currentLoad";
        public const string PASSIVE_SIZE = "passiveSize";
        public const string MODULE_NAME = "moduleName";
        public const string MODULE_LABEL = "moduleLabel";
        public const string RESOURCE_NAME = "resourceName";
        public const string RESOURCE_LABEL = "resourceLabel";
        public const string DESCRIPTION = "description";
        public const string POOL_DISABLED = "poolDisabled";
        public const string MAX_CAPACITY = "maxCapacity";
        public const string INITIAL_CAPACITY = "initialCapacity";
        public const string LIFETIME = "lifetime";
        public const string TIMEOUT = "timeout";
        public const string MIGRATION_SOURCE_ID = "migrationSourceId";
        public const string OWNER = "owner";
        public const string GROUP = "group";
        public const string MODE = "mode";
        /// <summary>
        /// Looks up properties by name. The paired propertyList keeps insertion order for the
        /// Properties getter.
        /// </summary>
        private readonly Dictionary<string, Property> properties = new Dictionary<string, Property>();
        private readonly List<Property> propertyList = new List<Property>();
        #endregion Constants
        /// <summary>
        /// Registers the base fields with defaults of empty text, zero or PoolType.Disabled. Property
        /// fields are added later by AddProperty.
        /// </summary>
        protected override void Initialize()
        {
            AddField(new StringField(NAME, string.Empty));
            AddField(new StringField(TYPE, string.Empty));
            AddField(new IntField(POOL_TYPE, (int)PoolType.Disabled));
            AddField(new IntField(CURRENT_LOAD, 0));
            AddField(new IntField(PASSIVE_SIZE, 0));
            AddField(new StringField(MODULE_NAME, string.Empty));
            AddField(new StringField(MODULE_LABEL, string.Empty));
            AddField(new StringField(RESOURCE_NAME, string.Empty));
            AddField(new StringField(RESOURCE_LABEL, string.Empty));
            AddField(new IntField(MAX_CAPACITY, 0));
            AddField(new StringField(OWNER, string.Empty));
        }
        #region Properties

        public string Name
        {
            get { return (string)Fields[NAME].Value; }
            set { Fields[NAME].Value = value;}
        }

        public string Type
        {
            get { return (string)Fields[TYPE].Value; }
            set { Fields[TYPE].Value = value;}
        }

        public PoolType PoolType
        {
            // POOL_TYPE is registered as an IntField holding an int, while the setter stores a
            // PoolType. The cast back to PoolType works for either boxed form when PoolType is
            // int-based.
            get { return (PoolType)Fields[POOL_TYPE].Value ; }
            set { Fields[POOL_TYPE].Value = value;}
        }

        public int CurrentLoad
        {
            get { return (int)Fields[CURRENT_LOAD].Value; }
            set { Fields[CURRENT_LOAD].Value = value;}
        }

        public int PassiveSize
        {
            get { return (int)Fields[PASSIVE_SIZE].Value; }
            set { Fields[PASSIVE_SIZE].Value = value;}
        }

        public string ModuleName
        {
            get { return (string)Fields[MODULE_NAME].Value; }
            set { Fields[MODULE_NAME].Value = value;}
        }

        public string ModuleLabel
        {
            get { return (string)Fields[MODULE_LABEL].Value; }
            set { Fields[MODULE_LABEL].Value = value;}
        }

        public string ResourceName
        {
            get { return (string)Fields[RESOURCE_NAME].Value; }
            set { Fields[RESOURCE_NAME].Value = value;}
        }

        public string ResourceLabel
        {
            get { return (string)Fields[RESOURCE_LABEL].Value; }
            set { Fields[RESOURCE_LABEL].Value = value;}
        }

        public int MaxCapacity
        {
            get { return (int)Fields[MAX_CAPACITY].Value; }
            set { Fields[MAX_CAPACITY].Value = value;}
        }

        public string Owner
        {
            get { return (string)Fields[OWNER].Value; }
            set { Fields[OWNER].Value = value;}
        }

        #endregion Properties

        #region Properties/Property

        public event EventHandler<PropertyChangedEventArgs> PropertyChange;

        public Property[] Properties
        {
            // Builds a new array on each call, in the order properties were added, so changing the
            // array does not change the model.
            get { return propertyList.ToArray(); }
        }

        public void AddProperty(Property property)
        {
            // Dictionary.Add throws ArgumentException on a duplicate name before the list, event
            // or fields are touched, so a failed add leaves the model as it was.
            properties.Add(property.Name, property);
            propertyList.Add(property);
            // Forwards the property's change events with this model as sender and the original
            // args. The null check is needed because PropertyChange has no default handler.
            property.PropertyValueChanged += delegate(object sender, PropertyChangedEventArgs args)
            {
                if (PropertyChange != null)
                {
                    PropertyChange(this, args);
                }
            };

            // The property's fields become fields of this model, so they can be reached through
            // Fields like the base fields.
            foreach (PropertyField field in property.GetFields())
            {
                AddField(field);
            }
        }

        public void RemoveProperty(string name)
        {
            // An unknown name is ignored.
            if (properties.ContainsKey(name))
            {
                Property property = properties[name];
                properties.Remove(name);

                foreach (PropertyField field in property.GetFields())
                {
                    RemoveField(field);
                }

                propertyList.Remove(property);
            }
        }

        public void ClearProperty()
        {
            // Fields are removed first, while the dictionary still lists every property, and only
            // then are both collections emptied.
            foreach (Property property in this.properties.Values)
            {
                foreach (PropertyField field in property.GetFields())
                {
                    RemoveField(field);
                }
            }

            this.properties.Clear();
            this.propertyList.Clear();
        }

        public void SetProperty(Property[] properties)
        {
            // The old properties are cleared before the argument is read. A null array therefore
            // throws only after the model is already emptied, and a duplicate name throws from
            // AddProperty after the earlier entries were added.
            ClearProperty();

            foreach (Property property in properties)
            {
                AddProperty(property);
            }
        }

        public Property[] GetProperties()
        {
            // Built from the dictionary, so the order follows the dictionary's enumeration, which
            // is not guaranteed to match the insertion order that Properties keeps.
            List<Property> result = new List<Property>();

            foreach (Property property in properties.Values)
            {
                result.Add(property);
            }

            return result.ToArray();
        }

        #endregion Properties/Property
    }
}
