/*
 * Configures the transactional group block. The constructor registers a txAttr base attribute
 * defaulting to 4, a group type extension attribute set to "transactional", and the start and end
 * names. CreateComponentModel builds a TransactionalGroupComponentModel linked to a new
 * BracketEndModel, with both icons set.
 */
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class TransactionalGroupComponentConfigurator : GroupComponentConfigurator
    {
        private static readonly string IconImage = "/images/designer/TransactionalGroupModel.png";
        private static readonly string EndIconImage = "/images/designer/TransactionalGroupEndModel.png";

        public TransactionalGroupComponentConfigurator(DesignerContext context)
            : base(context)
        { 
            // This default of 4 equals the one the model's Initialize gives KeyTxAttr; changing
            // one without the other lets the two disagree.
            AddBaseAttribute(new IntField(TransactionalGroupComponentModel.KeyTxAttr, 4));
            AddExtensionAttribute(new StringField(GroupComponentModel.GroupType, TransactionalGroupComponentModel.GroupTypeTransactional));
            ComponentName = "SubprocedureComponent.transaction";
            EndComponentName = "SubprocedureComponent.transaction.end";

            IconUri = new System.Uri(IconImage, System.UriKind.Relative);
        }

        public override ComponentModel CreateComponentModel(ScriptContent script, string id)
        {
            TransactionalGroupComponentModel model = new TransactionalGroupComponentModel(DesignerContext, script, id);
            model.IconUri = new System.Uri(IconImage, System.UriKind.Relative);
            model.EndModel = new BracketEndModel(DesignerContext, script);
            model.EndModel.IconUri = new System.Uri(EndIconImage, System.UriKind.Relative);
            return model;
        }
    }
}
