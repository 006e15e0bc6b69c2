/*
 * Holds script metadata as a data model whose Initialize registers two integer fields, created and
 * lastUpdated, each starting at zero.
 */
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class ScriptAttributes : DataModel
    {
        public ScriptAttributes()
        {
        }

        public ScriptAttributes(string id) : base(id)
        {
        }

        protected override void Initialize()
        {
            AddField(new IntField("created", 0));
            AddField(new IntField("lastUpdated", 0));
        }
    }
}
