/*
 * Wraps one GlobalSchema as a grid row item. It exposes read-only pass-through properties, a fixed
 * icon path and a combined project label.
 */
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.GlobalResource;
using Sollador.DataSpider.WebStudio.Models.GlobalSchema;

using Schema = Sollador.DataSpider.WebStudio.Models.GlobalSchema.GlobalSchema;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalSchema
{
    public class GlobalSchemaModel
    {
        /// <summary>
        /// Set once at construction. Every property reads from it on each access, so changes to
        /// this object show on the next read.
        /// </summary>
        private readonly Schema schema;

        public GlobalSchemaModel(Schema schema)
        {
            this.schema = schema;
        }

        public Schema Schema
        {
            get { return schema; }
        }

        public string ImageUri
        {
            // Every schema row uses the same icon path.
            get { return "/globalSchemaManager/image/icon"; }
        }

        public string Name
        {
            get { return schema.Name; }
        }

        public string Project
        {
            // The label is built from the project's name, owner and shared flag through
            // GlobalSchemaUtil.ToProjectExpression.
            get { return GlobalSchemaUtil.ToProjectExpression(schema.ProjectName, schema.ProjectOwner, schema.ProjectShared); }
        }

        public string Script
        {
            get { return schema.Script; }
        }

        public string Component
        {
            get { return schema.Component; }
        }

        public string Io
        {
            get { return schema.Io; }
        }
    }
}
