/*
 * Models a foreach loop component in the script designer. It fills fixed loop-type, module and
 * operation fields, and exposes a division property (default "1") and an empty separation path
 * property. Setup declares one XML input and two outputs: XML main_data and an integer count. When
 * a data flow is connected into the component, the source's output schema is copied onto
 * main_data. PSP support flags are looked up from the data processing call service under the fixed
 * module and operation names, either through chained async callbacks or through two blocking
 * calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class ForeachLoopComponentModel : LoopComponentModel {
        public const string LoopTypeForeach = "foreach";
        public const string KeyModuleName = "moduleName";
        public const string KeyOperationName = "operationName";
        public const string KeyDivision = "division";
        public const string KeySeparationPath = "separationPath";

        public const string ModuleNameValue = "foreach_filter";
        public const string OperationNameValue = "foreach";
        /// <summary>
        /// Label passed to the natural-number validator so that its error message names the
        /// division field.
        /// </summary>
        public static readonly string LabelDivision = ScriptStrings.ForeachLoopNumberOfProcessLabel;

        public ForeachLoopComponentModel(DesignerContext context, ScriptContent script, string id) : base(context, script, id, "ForeachDataProcessingCallComponent") { }

        /// <summary>
        /// Loops of this kind use a LoopFlow relation.
        /// </summary>
        public override RelationType GetLoopRelationType() {
            return RelationType.LoopFlow;
        }

        /// <summary>
        /// Returns true unconditionally, which marks this component's properties as serialization
        /// targets.
        /// </summary>
        public override bool IsPropertySerializeTarget {
            get {
                return true;
            }
        }

        /// <summary>
        /// The getter always returns the fixed resource text. A value assigned through the setter
        /// goes to the base but is never returned here.
        /// </summary>
        public override string Tooltip {
            get {
                return ScriptStrings.ForeachLoopTooltip;
            }

            set {
                base.Tooltip = value;
            }
        }

        public override string HelpContentId {
            get { return "adapter.basic.iterative_loop"; }
        }

        /// <summary>
        /// base.Initialize runs first, and the fields added here then sit beside those the base
        /// registers; KeyLoopType is set to the foreach value.
        /// </summary>
        protected override void Initialize() {
            base.Initialize();

            AddField(new StringField(KeyLoopType, LoopTypeForeach));
            AddField(new StringField(KeyModuleName, ModuleNameValue));
            AddField(new StringField(KeyOperationName, OperationNameValue));
            AddProperty(new SimpleProperty(KeyDivision, "1"));
            AddProperty(new SimpleProperty(KeySeparationPath, ""));
        }

        protected override void Setup(ScriptContent script) {
            base.Setup(script);

            // Both arrays are rebuilt on each Setup, replacing whatever the base assigned.
            // main_data starts with no Schema until OnInputRelationAdded fills it.
            InputValueConstraints = new List<IOValueConstraint> { new IOValueConstraint("main_data", IoType.Xml) }.ToArray();
            OutputValueConstraints = new List<IOValueConstraint> {
                new IOValueConstraint("main_data", IoType.Xml), 
                new IOValueConstraint("count", IoType.Integer) 
            }.ToArray();
        }

        public override void CustomValidate() {
            base.CustomValidate();

            // The division check runs only when the base validation found no error, so the base
            // messages are never overwritten by this one.
            if(!HasError) {
                string value = ((SimpleProperty)GetProperty(KeyDivision)).Value;
                ValidationResult error = PropertyConfigUtil.ValidateNaturalNumberFillinValue(value, LabelDivision);
                // A null result and ValidationResult.Success both count as valid. Any other result
                // sets HasError and replaces ErrorMessages with its single message.
                if(error != null && error != ValidationResult.Success) {
                    HasError = true;

                    // Notify the re-validation performed to update the state of the error icon.
                    ErrorMessages = new[] { error.ErrorMessage };
                }
            }
        }

        public override void OnInputRelationAdded(ScriptContent parentScript, RelationModel relation) {
            base.OnInputRelationAdded(parentScript, relation);

            // While a user connects a data flow between this component and an external component by dragging the data flow,
            // This listener makes this component inherit the outgoing data flow's schema.
            if(relation.RelationType == RelationType.DataFlow) {
                // First throws if no output is keyed main_data; Setup always declares one. The
                // schema comes from the source output named by FromName, e.g. a flow from output
                // "result" copies that output's Schema, which may be null.
                IOValueConstraint outputConstraint = OutputValueConstraints.First(output => output.Key == "main_data");
                outputConstraint.Schema = relation.FromModel.GetOutputValueConstraintByKey(relation.FromName).Schema;
            }
        }

        /// <summary>
        /// The output query starts only inside the input callback, so the two service calls run one
        /// after the other. callback fires once both flags are set; a null callback is skipped.
        /// </summary>
        public override void UpdateSupportsPspInfoAsync(Action callback) {
            IDataProcessingCallComponentService dpcService = DesignerContext.GetService<IDataProcessingCallComponentService>();

            // Updates primary flow's PSP info
            dpcService.IsInputPspSupportedAsync(ModuleNameValue, OperationNameValue,
                delegate(bool inputPspSupported) {
                    IsInputPspSupported = inputPspSupported;

                    // Updates primary flow's PSP info
                    dpcService.IsOutputPspSupportedAsync(ModuleNameValue, OperationNameValue,
                        delegate(bool outputPspSupported) {
                            IsOutputPspSupported = outputPspSupported;

                            if(callback != null) {
                                callback();
                            }
                        });
                });
        }

        /// <summary>
        /// Blocking counterpart of UpdateSupportsPspInfoAsync: both flags are set before returning,
        /// and there is no callback.
        /// </summary>
        public override void UpdateSupportsPspInfoSync() {
            IDataProcessingCallComponentService dpcService = DesignerContext.GetService<IDataProcessingCallComponentService>();

            // Updates primary flow's PSP info
            IsInputPspSupported = dpcService.IsInputPspSupportedSync(ModuleNameValue, OperationNameValue);
            IsOutputPspSupported = dpcService.IsOutputPspSupportedSync(ModuleNameValue, OperationNameValue);
        }
    }
}
