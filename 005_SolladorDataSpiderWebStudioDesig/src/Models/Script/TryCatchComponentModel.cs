/*
 * Models the try-catch block, which keeps one try part and a list of catch parts as separate
 * components in the script. CreateTry and CreateCatch each place a new part near the block, add it
 * to the script, and connect it with a TryFlow or CatchFlow relation. TryFlow and CatchFlows find
 * those relations again by searching the script. Copy gives the copy an empty catch list, which
 * the configurator's InitForCopy then fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

using Resources = Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class TryCatchComponentModel : BracketComponentModel
    {
        /// <summary>
        /// Null until CreateTry or the TryModel setter assigns it; the setter does not accept null.
        /// </summary>
        private TryModel tryModel;

        /// <summary>
        /// Catch parts in the order they were added; AddCatchModel refuses duplicates.
        /// </summary>
        private List<CatchModel> catchList = new List<CatchModel>();

        public TryCatchComponentModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id, "TryCatchFinallyComponent")
        {
        }

        public override ComponentModel Copy(ScriptContent script)
        {
			TryCatchComponentModel model = (TryCatchComponentModel) base.Copy(script);
			// The copy starts with no catch parts of its own.
			model.catchList = new List<CatchModel>();
			return model;
		}

		public override string Tooltip
        {
            get
            {
                return ScriptStrings.TryCatchComponentTooltip;
            }
            set
            {
                base.Tooltip = value;
            }
        }

        public override bool SupportsNewDialogConfiguration
        {
            get
            {
                return false;
            }
        }

		/// <summary>
		/// Searches the script's relations on each read and returns the first TryFlow from this
		/// block. It returns null when there is no script or no such flow; the configurator uses a
		/// non-null result to detect an already initialized block.
		/// </summary>
		public RelationModel TryFlow
        {
            get
            {
                if (Script == null)
                    return null;

                return Script.Relations.Children.FirstOrDefault(
                        relation => relation.FromID == ID &&
                                    relation.RelationType == RelationType.TryFlow);
            }
        }

		/// <summary>
		/// Unlike ThreadFlows, this returns null rather than an empty array when there is no
		/// script, so a caller that iterates it needs a script.
		/// </summary>
		public RelationModel[] CatchFlows
        {
            get
            {
                if (Script == null)
                    return null;

                return Script.Relations.Children.Where(
                        relation => relation.FromID == ID &&
                                    relation.RelationType == RelationType.CatchFlow).ToArray();
            }
        }

		/// <summary>
		/// The try part comes first, then the catch parts in list order.
		/// </summary>
		public override ControlLogicModel[] ControlLogicModels
        {
            get
            {
                List<ControlLogicModel> list = new List<ControlLogicModel>();
                list.Add(TryModel);
                list.AddRange(CatchModels);
                return list.ToArray();
            }
        }

		public TryModel TryModel
        {
            get
            {
                return this.tryModel;
            }
            set
            {
                Assert.NotNull(value, "Try");
                this.tryModel = value;
            }
        }

		/// <summary>
		/// Returns a new array on each call, so changing the array does not change the list; use
		/// AddCatchModel and RemoveCatchModel instead.
		/// </summary>
		public CatchModel[] CatchModels
        {
            get
            {
                return this.catchList.ToArray();
            }
        }

		public override string HelpContentId
        {
            get
            {
                return "adapter.basic.try_catch";
            }
        }

		protected override void Setup(ScriptContent script)
        {
            base.Setup(script);

			// Replaces what the base set. The try side takes the standard inputs, and the catch
			// side offers component_name and component_type before the standard outputs.
			List<IOValueConstraint> tryConstraints = new List<IOValueConstraint>();
            tryConstraints.AddRange(ComponentModelUtil.StandardInputConstraints);
            List<IOValueConstraint> catchConstraints = new List<IOValueConstraint>();
            catchConstraints.Add(new IOValueConstraint("component_name", IoType.String));
            catchConstraints.Add(new IOValueConstraint("component_type", IoType.String));
            catchConstraints.AddRange(ComponentModelUtil.StandardOutputConstraints);

			this.InputValueConstraints = tryConstraints.ToArray();
            this.OutputValueConstraints = catchConstraints.ToArray();
        }

        /// <summary>
        /// Try生成
        /// </summary>
        /// <param name="script">スクリプト</param>
        /// <returns>Try</returns>
        public TryModel CreateTry(ScriptContent script)
        {
            // The try is placed above the block (Y minus the default offset), while CreateCatch
            // places a catch below it (Y plus the offset).
            System.Windows.Point iconLocation = ComponentModelUtil.GetIconLocation(script,
                    X + KeyLogicDefaultPositionX,
                    Y - KeyLogicDefaultPositionY,
                    KeyLogicHorizontalInterval,
                    KeyLogicVerticalInterval);
            TryModel tryModel = new TryModel(DesignerContext, script, this);
            tryModel.X = iconLocation.X;
            tryModel.Y = iconLocation.Y;
            this.TryModel = tryModel;
            script.Components.Add(tryModel);
            RelationModel tryFlow = new RelationModel(DesignerContext, script, RelationType.TryFlow);
            tryFlow.FromID = ID;
            tryFlow.ToID = tryModel.ID;
            script.Relations.Add(tryFlow);
            return tryModel;
        }

        /// <summary>
        /// Catch生成
        /// </summary>
        /// <param name="script">スクリプト</param>
        /// <returns>Catch</returns>
        public CatchModel CreateCatch(ScriptContent script)
        {
            System.Windows.Point iconLocation = ComponentModelUtil.GetIconLocation(script,
                    X + KeyLogicDefaultPositionX,
                    Y + KeyLogicDefaultPositionY,
                    KeyLogicHorizontalInterval,
                    KeyLogicVerticalInterval);
            CatchModel catchModel = new CatchModel(DesignerContext, script, this);
            // Each catch gets a new script-wide name based on "catch", and an index computed
            // before it joins this block's list.
            catchModel.Name = script.NewComponentName("catch");
            catchModel.X = iconLocation.X;
            catchModel.Y = iconLocation.Y;
            catchModel.ControlLogicIndex = NumberedControlLogicModel.GetNewControlLogicIndex(this);
            // Added to this block's list before the script, then joined by a CatchFlow from this
            // block's ID.
            AddCatchModel(catchModel);
            script.Components.Add(catchModel);
            RelationModel catchFlow = new RelationModel(DesignerContext, script, RelationType.CatchFlow);
            catchFlow.FromID = ID;
            catchFlow.ToID = catchModel.ID;
            script.Relations.Add(catchFlow);
            return catchModel;
        }

        /// <summary>
        /// Catch追加
        /// </summary>
        /// <param name="catchModel">Catch</param>
        public void AddCatchModel(CatchModel catchModel)
        {
            Assert.NotNull(catchModel, "Catch");
            if (this.catchList.Contains(catchModel))
            {
                throw new System.ArgumentException("Catch is already added. catch=" + catchModel);
            }
            this.catchList.Add(catchModel);
        }

        /// <summary>
        /// Catch削除
        /// </summary>
        /// <param name="catchModel">Catch</param>
        public void RemoveCatchModel(CatchModel catchModel)
        {
            Assert.NotNull(catchModel, "Catch");
            // Removing a catch that is not in the list does nothing, and the script's components
            // and CatchFlow are left unchanged.
            this.catchList.Remove(catchModel);
        }
    }
}
