/*
 * Configures the try-catch block and its extra parts. CreateComponentModel pairs a
 * TryCatchComponentModel with an end model that accepts several inputs. InitComponentModel adds
 * one try part and one catch part, with their flows, but only on first creation. InitForCopy,
 * after the base copy, duplicates the try part, every catch part and their flows into the target
 * script, and reconnects the process flows whose targets were copied as well.
 */
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class TryCatchComponentConfigurator : BracketComponentConfigurator
    {
        private static readonly string IconImage = "/images/designer/TryCatchStartModel.png";
        private static readonly string EndIconImage = "/images/designer/TryCatchEndModel.png";

        public TryCatchComponentConfigurator(DesignerContext context)
            : base(context)
        {
            ComponentName = "TryCatchFinallyComponent";
            EndComponentName = "TryCatchFinallyComponent.end";

            IconUri = new System.Uri(IconImage, System.UriKind.Relative);
        }

        public override ComponentModel CreateComponentModel(ScriptContent script, string id)
        {
            TryCatchComponentModel model = new TryCatchComponentModel(DesignerContext, script, id);
            model.IconUri = new System.Uri(IconImage, System.UriKind.Relative);
            model.EndModel = new BracketEndModel(DesignerContext, script);
            model.EndModel.IconUri = new System.Uri(EndIconImage, System.UriKind.Relative);
            // Lets more than one flow reach the end.
            model.EndModel.SupportsMultipleInput = true;
            return model;
        }

        public override void InitComponentModel(ScriptContent script, ComponentModel model, string id)
        {
            base.InitComponentModel(script, model, id);
            
            // 初回生成時のみCatch/Tryを生成する
            if (id == null)
            {
                // An existing TryFlow means the parts are already there; throwing stops a second
                // try from being added.
                TryCatchComponentModel tryCatchModel = (TryCatchComponentModel)model;
                if (tryCatchModel.TryFlow != null)
                {
                    throw new System.InvalidOperationException("TryCatchComponent is already initialized.");
                }

                tryCatchModel.CreateTry(script);
                tryCatchModel.CreateCatch(script);
            }
        }

        //TryCatchComponentModel複製対応
        public override void InitForCopy(
                    ScriptContent sourceScript, ScriptContent targetScript, 
                    ComponentModel originalModel, ComponentModel clonedModel)
        {
            // The base copy runs first, and the cloned block's ID then becomes the FromID of every
            // copied flow.
            base.InitForCopy(sourceScript, targetScript, originalModel, clonedModel);

            TryCatchComponentModel originalTryCatchModel = (TryCatchComponentModel) originalModel;
            TryCatchComponentModel cloneTryCatchModel = (TryCatchComponentModel) clonedModel;
            
            // TryModel, TryFlow
            TryModel tryModel = originalTryCatchModel.TryModel;
            // The try part is copied into the target script and linked both ways, through
            // BracketComponent on the copy and TryModel on the clone. Its TryFlow is then copied
            // with FromID and ToID reset to the cloned pair.
            TryModel cloneTryModel = (TryModel)tryModel.Copy(targetScript);
            cloneTryModel.Script = targetScript;
            cloneTryModel.BracketComponent = cloneTryCatchModel;
            cloneTryCatchModel.TryModel = cloneTryModel;
            targetScript.Components.Add(cloneTryModel);
            RelationModel tryFlow = originalTryCatchModel.TryFlow;
            RelationModel cloneTryFlow = (RelationModel)tryFlow.Copy();
            cloneTryFlow.Script = targetScript;
            cloneTryFlow.FromID = cloneTryCatchModel.ID;
            cloneTryFlow.ToID = cloneTryModel.ID;
            targetScript.Relations.Add(cloneTryFlow);

            // TryのProcessFlow
            if (tryModel.OutputProcessFlow != null &&
                    tryModel.OutputProcessFlow.ToID != null &&
                    targetScript.LookupComponentByCopySourceId(tryModel.OutputProcessFlow.ToID) != null)
            {
                // The process flow is recreated only when the try's original next component was
                // also copied, as found through LookupComponentByCopySourceId. Otherwise the
                // copied try is left unconnected.
                targetScript.AddProcessFlow(cloneTryModel,
                        targetScript.LookupComponentByCopySourceId(tryModel.OutputProcessFlow.ToID));
            }

            // CatchModel, CatchFlow
            foreach (RelationModel catchFlow in originalTryCatchModel.CatchFlows)
            {
                // Each catch part is reached through its CatchFlow's ToModel, then copied and
                // registered like the try part. Clones are added in the order of the CatchFlow
                // relations, and AddCatchModel throws if one is added twice.
                CatchModel catchModel = (CatchModel)catchFlow.ToModel;
                CatchModel cloneCatchModel = (CatchModel)catchModel.Copy(targetScript);
                cloneCatchModel.Script = targetScript;
                cloneCatchModel.BracketComponent = cloneTryCatchModel;
                cloneTryCatchModel.AddCatchModel(cloneCatchModel);
                targetScript.Components.Add(cloneCatchModel);
                RelationModel cloneCatchFlow = (RelationModel)catchFlow.Copy();
                cloneCatchFlow.Script = targetScript;
                cloneCatchFlow.FromID = cloneTryCatchModel.ID;
                cloneCatchFlow.ToID = cloneCatchModel.ID;
                targetScript.Relations.Add(cloneCatchFlow);

                // CatchのProcessFlow
                if (catchModel.OutputProcessFlow != null &&
                        catchModel.OutputProcessFlow.ToID != null &&
                        targetScript.LookupComponentByCopySourceId(catchModel.OutputProcessFlow.ToID) != null)
                {
                    // Same rule as for the try part: reconnect only when the target was copied.
                    targetScript.AddProcessFlow(cloneCatchModel,
                            targetScript.LookupComponentByCopySourceId(catchModel.OutputProcessFlow.ToID));
                }

            }
        }
    }
}
