/*
 * Models the transactional group block, with a fixed tooltip and help id and no new-dialog
 * configuration. Initialize adds, after the base fields, an integer txAttr field defaulting to 4
 * and a GroupType field set to "transactional".
 */
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class TransactionalGroupComponentModel : GroupComponentModel
    {
        /// <summary>
        /// Shared with the configurator as its attribute key, so both name the same setting.
        /// </summary>
        public const string KeyTxAttr = "txAttr";
        public const string GroupTypeTransactional = "transactional";

        public TransactionalGroupComponentModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id, "SubprocedureComponent.transaction")
        {
        }

        public override bool SupportsNewDialogConfiguration
        {
            get
            {
                return false;
            }
        }

		public override string Tooltip
        {
            get
            {
                return ScriptStrings.TransactionalGroupTooltip;
            }
            set
            {
                base.Tooltip = value;
            }
        }

        public override string HelpContentId
        {
            get
            {
                return "adapter.basic.transaction";
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
            AddField(new IntField(KeyTxAttr, 4));
            AddField(new StringField(GroupType, GroupTypeTransactional));
        }
    }
}
