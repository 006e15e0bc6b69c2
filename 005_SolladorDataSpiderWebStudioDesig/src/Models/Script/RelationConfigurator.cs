/*
 * Holds a reusable setup for relations: removal flags, an image URI, four groups of field
 * templates and two hook delegates. InitRelation pushes the flags onto a given RelationModel and
 * adds its fields group by group; the hooks are only stored here.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class RelationConfigurator
    {
        /// <summary>
        /// Defaults to true, so relations set up without assigning IsRemovable stay removable.
        /// </summary>
        private bool removable = true;

        public IField[] Attributes { get; set; }

        public IField[] BaseAttributes { get; set; }

        public IField[] ExtensionAttributes { get; set; }

        public IField[] TransientAttributes { get; set; }

        public bool IsRemovable
        {
            get { return removable; }
            set { removable = value; }
        }

        public bool RemoveToIcon { get; set; }

        public string ImageUri { get; set; }

        public Action<RelationModel, XmlWriter> SerializeBaseAttrHook { get; set; }

        public Action<ScriptContent, RelationModel, XElement> DeserializeHook { get; set; }

        /// <summary>
        /// Adds each field's Copy() result rather than the configured instance, in the order
        /// Attributes, BaseAttributes, ExtensionAttributes, TransientAttributes, skipping any null
        /// group.
        /// </summary>
        public void InitRelation(RelationModel relation)
        {
            relation.IsRemovable = IsRemovable;
            relation.RemoveToIcon = RemoveToIcon;
            if (Attributes != null) Array.ForEach(Attributes, field => relation.AddField(field.Copy()));
            if (BaseAttributes != null) Array.ForEach(BaseAttributes, field => relation.AddField(field.Copy()));
            if (ExtensionAttributes != null) Array.ForEach(ExtensionAttributes, field => relation.AddField(field.Copy()));
            if (TransientAttributes != null) Array.ForEach(TransientAttributes, field => relation.AddField(field.Copy()));
        }
    }
}
