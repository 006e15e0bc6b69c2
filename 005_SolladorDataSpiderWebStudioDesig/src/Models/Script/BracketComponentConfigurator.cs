/*
 * Configures a bracket component: a start model plus a separate end model, joined by a link. The
 * constructor installs the default fields, then adds end-point coordinates and expanded/visible
 * flags as extension attributes. InitComponentModel first runs the base check that the model
 * already belongs to a script. It then positions the end model and adds both the end model and the
 * link to the script. InitForCopy gives a cloned bracket its own copy of the end model instead of
 * sharing the original's.
 */
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class BracketComponentConfigurator : DefaultComponentConfigurator
    {
        #region Constructors

        public BracketComponentConfigurator(DesignerContext context)
            : base(context.StudioContext)
        {
            Framework.Assertion.Assert.NotNull(context, "DesignerContext");

            this.context = context;
            ComponentModelUtil.InstallComponentDefaultFields(this);
            // Both end-point coordinates default to 0. InitComponentModel reads zero on both axes,
            // together with an unplaced end model, as "no stored position".
            AddExtensionAttribute(new IntField(BracketComponentModel.KeyEndPointX, 0));
            AddExtensionAttribute(new IntField(BracketComponentModel.KeyEndPointY, 0));
            AddExtensionAttribute(new BooleanField(ComponentModel.KeyExpanded, true));
            AddExtensionAttribute(new BooleanField(ComponentModel.KeyVisible, true));
        }

        #endregion
        #region Properties

        protected DesignerContext DesignerContext
        {
            get { return this.context; }
        }

        private readonly DesignerContext context;

        public virtual string EndComponentName { get; set; }

        public virtual string EndIcon
        {
            get { return null; }
        }

        #endregion
        #region Inits

        public override void InitComponentModel(ScriptContent script, ComponentModel model, string id)
        {
            base.InitComponentModel(script, model, id);

            BracketComponentModel bracketComponentModel = (BracketComponentModel)model;
            BracketEndModel endModel = bracketComponentModel.EndModel;
            // The casts require both end-point fields to be IntField instances.
            int x = ((IntField)bracketComponentModel.Fields[BracketComponentModel.KeyEndPointX]).TypedValue;
            int y = ((IntField)bracketComponentModel.Fields[BracketComponentModel.KeyEndPointY]).TypedValue;
            // The end is placed 200 units right of the start only when the end model and both
            // stored fields are all at the origin. For example, a start at (50, 80) gives an end
            // at (250, 80). In every other case the stored values are copied over, even (0, 0)
            // while the end model already has a position.
            if ((endModel.X == 0 && endModel.Y == 0) && x == 0 && y == 0)
            {
                endModel.X = model.X + 200;
                endModel.Y = model.Y;
            }
            else
            {
                endModel.X = x;
                endModel.Y = y;
            }

            // The end model and the bracket link are added to the script here, after the end has
            // been positioned.
            script.Components.Add(endModel);
            script.Relations.Add(bracketComponentModel.BracketLink);
        }

        #endregion
        #region Copy

        public override void InitForCopy(ScriptContent sourceScript, ScriptContent targetScript, ComponentModel originalModel, ComponentModel clonedModel)
        {
            base.InitForCopy(sourceScript, targetScript, originalModel, clonedModel);

            // The end model is read from the original bracket and copied into the target script.
            // The copy records the source end's ID in CopySourceId, and the cloned bracket is then
            // pointed at this new end.
            BracketComponentModel portalComponent = (BracketComponentModel)originalModel;
            BracketEndModel clonedEndModel = portalComponent.EndModel;
            BracketComponentModel clonedPortalComponent = (BracketComponentModel)clonedModel;
            BracketEndModel newPortalEnd = (BracketEndModel)clonedEndModel.Copy(targetScript);
            // Script is assigned explicitly on the copy after Copy(targetScript) returns.
            newPortalEnd.Script = targetScript;
            newPortalEnd.CopySourceId = clonedEndModel.ID;
            clonedPortalComponent.EndModel = newPortalEnd;
        }

        #endregion
    }
}
