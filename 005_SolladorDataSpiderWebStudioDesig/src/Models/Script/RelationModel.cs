/*
 * Represents one link between two components of a script, storing its endpoints, names and flags
 * as named fields and resolving the endpoint components through the script on each access. The
 * constructor hands the new relation to the configurator registered for its type, and stores that
 * type only afterwards. The classification properties depend only on the relation type and, for
 * serialization, on the source component. Setting IsInPspBlock on a data flow spreads the flag to
 * sibling output flows of the same source and to both endpoint components, then raises a designer
 * event on the script.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{

    /// <summary>
    /// 컴포넌트 간의 관계(Relation) Model
    /// </summary>
    public class RelationModel : DataModel
    {
        /// <summary>
        /// Keys for this relation's values in the inherited Fields collection. FromName, ToName and
        /// IsInPspBlock check for their key first, while the other keys are indexed directly.
        /// </summary>
        public static readonly string KeyFromId = "fromID";
        public static readonly string KeyToId = "toID";
        public static readonly string KeyDescription = "description";
        public static readonly string KeyFromName = "fromName";
        public static readonly string KeyToName = "toName";
        public static readonly string KeyIndex = "index";
        public static readonly string KeyVisible = "visible";
        public static readonly string KeyInPspBlock = "inPSPBlock";

        private readonly DesignerContext context;
        private readonly RelationType type;
        private ScriptContent script;

        public RelationModel(DesignerContext context, ScriptContent script, RelationType type)
            : this(context, script, type, null)
        {
        }

        public RelationModel(DesignerContext context, ScriptContent script, RelationType type, string id)
            : base(id)
        {
            Assert.NotNull(context, "DesignerContext");
            Assert.NotNull(script, "Script");

            this.context = context;
            // Script is assigned before InitRelation runs, so the configurator can reach the
            // owning script through this relation. The type field, by contrast, is set only after
            // InitRelation returns.
            Script = script;
            // The sequence of setting to Script.
            IRelationConfiguratorService relationConfigurator = context.GetService<IRelationConfiguratorService>();
            // The configurator is chosen by the type argument from the context's services, and
            // InitRelation receives this relation to set it up.
            RelationConfigurator configurator = relationConfigurator.GetRelationConfig(type);
            configurator.InitRelation(this);
            this.type = type; 
            
        }

        public ScriptContent Script
        {
            get { return script; }
            set { script = value; }
        }

        public String FromID
        {
            // Reads the key without a presence check, so the key is expected to exist; the stored
            // value is cast to string.
            get { return (string) Fields[KeyFromId].Value; }
            set { Fields[KeyFromId].Value = value; }
        }

        public String ToID
        {
            get { return (string) Fields[KeyToId].Value; }
            set { Fields[KeyToId].Value = value; }
        }

        public ComponentModel FromModel
        {
            // Resolved through the script on every access rather than cached, so it follows the
            // current component set. It can be null when no component has this id, a case that
            // IsSerializeTarget allows for.
            get { return script.LookupComponent(FromID); }
        }

        public ComponentModel ToModel
        {
            get { return script.LookupComponent(ToID); }
        }

        public string FromName
        {
            get
            {
                // FromName is optional: with no such field the getter yields an empty string and
                // the setter ignores the value. ToName below follows the same rule.
                if (!Fields.ContainsKey(KeyFromName)) return "";
                return (string) Fields[KeyFromName].Value;
            }
            set
            {
                if (!Fields.ContainsKey(KeyFromName)) return;
                Fields[KeyFromName].Value = value;
            }
        }

        public string ToName
        {
            get
            {
                if (!Fields.ContainsKey(KeyToName)) return "";
                return (string) Fields[KeyToName].Value;
            }
            set
            {
                if (!Fields.ContainsKey(KeyToName)) return;
                Fields[KeyToName].Value = value;
            }
        }

        /// <summary>
        /// Script 에서 처리 블럭 내부에 있는지 여부
        /// Script가 ParallelStreaming모드일때 이 값은 항상 false이다.
        /// </summary>
        public bool IsInPspBlock
        {
            get
            {
                // Parallel-streaming scripts always report false, whatever the stored field holds.
                if (Script.IsParallelStreaming) return false;

                if (!Fields.ContainsKey(KeyInPspBlock))  return false;
                return (bool) Fields[KeyInPspBlock].Value;
            }
            set
            {
                if (Script.IsParallelStreaming) return;

                if (!Fields.ContainsKey(KeyInPspBlock)) return;
                // The unchanged-value check also ends the propagation: when a sibling flow is
                // updated it revisits this relation, finds the value already set and returns.
                // Example: flows A and B share a source; setting A true sets B true, B's
                // propagation reaches A, A is already true, and it stops.
                if ((bool) Fields[KeyInPspBlock].Value == value) return;
                Fields[KeyInPspBlock].Value = value;

                // Only data flows propagate and raise PspStateChangeEventArgs; for other types
                // just this relation's field changes.
                if (RelationType == RelationType.DataFlow)
                {
                    SetDataFlowInPspBlock(this, value);
                    Script.OnDesignerEvent(this, new PspStateChangeEventArgs());
                }
            }
        }

        public bool IsSerializeTarget
        {
            get
            {
                // Bracket links, bracket close flows and memo links are never serialized, nor is a
                // relation whose source is control logic. A relation whose source cannot be found
                // still counts as a target.
                if (RelationType == RelationType.BracketLink || RelationType == RelationType.BracketCloseFlow ||
                    RelationType == RelationType.MemoLink) return false;
                if (FromModel != null && FromModel.IsControlLogic) return false;
                return true;
            }
        }

        public bool IsVisible
        {
            get { return (bool) Fields[KeyVisible].Value; }
            set { Fields[KeyVisible].Value = value; }
        }

        /// <summary>
        /// Defaults to true, so a relation is removable unless a caller clears it.
        /// </summary>
        private bool removable = true;

        /// <summary>
        /// Relation 삭제 가능 여부. 참일 경우, 타겟이 없을 때에 PopButton을 표시할 수 있음.
        /// </summary>
        public bool IsRemovable
        {
            get { return removable; }
            set { removable = value; }
        }

        /// <summary>
        /// Relation을 삭제해야 하는데 타겟이 없을 때(IsRemovable이 false일 경우) PopButton 표시
        /// </summary>
        public bool RemoveToIcon { get; set; }

        public bool IsProcedureLink
        {
            get
            {
                // Every type except the four listed counts as a procedure link.
                switch (RelationType)
                {
                    case RelationType.DataFlow:
                    case RelationType.BracketLink:
                    case RelationType.MemoLink:
                    case RelationType.MigrationFlow:
                        return false;
                    default:
                        return true;
                }
            }
        }

        public bool IsStructureLink
        {
            get
            {
                // Only data flows and bracket links are non-structural; every other type, memo
                // links included, counts as structural.
                if (RelationType == RelationType.DataFlow || RelationType == RelationType.BracketLink) return false;
                return true;
            }
        }

        /// <summary>
        /// 연결 타입
        /// </summary>
        public RelationType RelationType
        {
            get { return type; }
        }


        private static void SetDataFlowInPspBlock(RelationModel dataFlow, bool inPsp)
        {
            // Siblings are updated before the endpoint components, so when the endpoints later
            // test for other in-block flows, the sibling flows already carry the new value.
            UpdateSameSourceOutputDataFlowInPspStatus(dataFlow, inPsp);    // from이 같은 output dataFlow에 IsInPspBlock 프로퍼티 update
            UpdateConnectedModelInPspStatus(dataFlow, inPsp);               // 연결된 from, to model에 IsInPspBlock 프로퍼티 update
        }

        private static void UpdateSameSourceOutputDataFlowInPspStatus(RelationModel dataFlow, bool inPsp)
        {
            // from이 같은 output dataFlow에 IsInPspBlock 프로퍼티 update
            foreach (RelationModel outputDataFlow in dataFlow.FromModel.OutputDataFlows)
            {
                // Skips the relation that started the update; each sibling's own setter may
                // recurse through its source and target.
                if (outputDataFlow == dataFlow) continue;
                outputDataFlow.IsInPspBlock = inPsp;
            }
        }

        private static void UpdateConnectedModelInPspStatus(RelationModel dataFlow, bool inPsp)
        {
            // Turning on is unconditional for both endpoints, since one in-block flow is enough to
            // place a component in the block.
            if (inPsp)
            {
                // inPsp == true면 단순히 true로만 변경하면 됨
                dataFlow.FromModel.IsInPspBlock = true;
                dataFlow.ToModel.IsInPspBlock = true;
                return;
            }

            // dataFlow.FromModel.IsInPspBlock 프로퍼티 update
            if (!dataFlow.FromModel.HasInPspOutputDataFlow && !dataFlow.FromModel.HasInPspInputDataFlow)
            {
                // Turning off clears an endpoint only when none of its input or output data flows
                // remain in the block. A component still joined by another in-block flow keeps its
                // flag.
                dataFlow.FromModel.IsInPspBlock = false;
            }

            // dataFlow.ToModel.IsInPspBlock 프로퍼티 update
            if (!dataFlow.ToModel.HasInPspInputDataFlow && !dataFlow.ToModel.HasInPspOutputDataFlow)
            {
                // The target component follows the same rule, checking flows in both directions.
                dataFlow.ToModel.IsInPspBlock = false;
            }
        }
    }
}
