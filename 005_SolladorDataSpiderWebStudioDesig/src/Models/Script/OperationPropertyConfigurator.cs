/*
 * Base property configurator for operation components. It keeps the operation's label,
 * description, input/output value constraints and schema-edit flag in step with server results,
 * then copies them and validation errors onto a ComponentModel. When the base raises
 * ConstraintsReset or ConstraintsUpdated, IOConstraintsUpdate reads operationInfo and rebuilds
 * both constraint lists. ApplyConfigAsync and ApplyConfigSync can validate first: they post the
 * subclass's validate command, filled with every current property field, to Uri, and UpdateErrors
 * then rebuilds ErrorConstraints from the reply. ConfigureComponent then writes error state,
 * properties, tooltip and, when the component asks, the I/O constraints. NewValidateCommand
 * returns null by default, which skips validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    /// <summary>
    /// <see cref="OperationModel"/>によって使用される<see cref="PropertyConfigurator"/>。
    /// このクラスを継承して、実装する必要があります。
    /// </summary>
    public abstract class OperationPropertyConfigurator : PropertyConfigurator
    {
        /// <summary>
        /// OperationPropertyConfiguratorの新しいインスタンスを作成します。
        /// </summary>
        /// <param name="context">StudioContext</param>
        public OperationPropertyConfigurator(StudioContext context) : base(context, new Property[0])
        {
            // Both events go to the same handler, so a reset and an update refresh state the same
            // way.
            ConstraintsReset += (s, e) => IOConstraintsUpdate(e.Result);
            ConstraintsUpdated += (s, e) => IOConstraintsUpdate(e.Result);
        }

        /// <summary>
        /// オペレーションのラベルを取得および設定します。
        /// </summary>
        public string OperationLabel { get; set; }
        /// <summary>
        /// オペレーションの説明を取得および設定します。
        /// </summary>
        public string OperationDescription { get; set; }

        /// <summary>
        /// Stays false until a result that includes operationInfo arrives.
        /// </summary>
        private bool inputDataFieldEnabled;
        /// <summary>
        /// <see cref="IOModel"/>の入力データフィールドが有効かどうかを取得します。
        /// </summary>
        public bool InputDataFieldEnabled { get { return inputDataFieldEnabled; } }

        /// <summary>
        /// Changes only when operationInfo includes canEditSchema; otherwise the previous value,
        /// initially false, is kept.
        /// </summary>
        private bool canEditSchema;
        /// <summary>
        /// スキーマを編集できるかどうかを取得します。
        /// </summary>
        private bool CanEditSchema { get { return canEditSchema; } }

        /// <summary>
        ///  XML 変換モジュールのチェックに使うプロパティ。
        ///  入力に IXml 型の制約が含まれるかどうかを返します。
        /// </summary>
        public bool HasXmlInput
        {
            get
            {
                // Checks only the input constraints from the latest update; an empty list gives
                // false.
                foreach (var io in inputList)
                {
                    if (io.IOType == IoType.Xml)
                    {
                        return true;
                    }
                }
                return false;

            }
        }

        /// <summary>
        /// Both lists are emptied and refilled on each IOConstraintsUpdate. The getters return new
        /// arrays, but the constraint objects inside them are shared.
        /// </summary>
        private readonly List<IOValueConstraint> inputList = new List<IOValueConstraint>();
        private readonly List<IOValueConstraint> outputList = new List<IOValueConstraint>();

        /// <summary>
        /// 入力の<see cref="IOValueConstraint"/>を返します。
        /// </summary>
        /// <returns>入力の一覧</returns>
        public IOValueConstraint[] GetInputValueConstraints()
        {
            return inputList.ToArray();
        }
        /// <summary>
        /// 出力の<see cref="IOValueConstraint"/>を返します。
        /// </summary>
        /// <returns>出力の一覧</returns>
        public IOValueConstraint[] GetOutputValueConstraints()
        {
            return outputList.ToArray();
        }

        /// <summary>
        /// <see cref="ComponentModel"/>に値を非同期で適用します。
        /// </summary>
        /// <param name="component">プロパティを適用するコンポーネント</param>
        /// <param name="validate">検証するかどうか</param>
        /// <param name="callback">コールバック</param>
        public void ApplyConfigAsync(ComponentModel component, bool validate, Action<Exception> callback = null)
        {
            // A no-op replaces a null callback so the code below can call it without checks.
            if (callback == null) callback = exception => { };

            // The component is configured only when validation ended without an exception. An
            // exception thrown while configuring goes to callback rather than to the caller.
            Action<Exception> configureAction = exception =>
            {
                if (exception != null)
                {
                    callback(exception);
                    return;
                }

                try
                {
                    ConfigureComponent(component);
                    callback(null);
                }
                catch (Exception e)
                {
                    callback(e);
                }
            };

            if (!validate)
            {
                // Without validation, the component is configured before ApplyConfigAsync returns.
                configureAction(null);
                return;
            }

            // With validation, configuring waits for the validate response. It runs at once when
            // there is no validate command.
            ValidateConstraintsAsync(exception => configureAction(exception));
        }

        /// <summary>
        /// <see cref="ComponentModel"/>に値を同期的に適用します。
        /// </summary>
        /// <param name="component">プロパティを適用するコンポーネント</param>
        /// <param name="validate">検証するかどうか</param>
        public void ApplyConfigSync(ComponentModel component, bool validate)
        {
            if (validate)
            {
                // A validation exception propagates to the caller, and the component is then left
                // unconfigured.
                ValidateConstraintsSync();
            }
            ConfigureComponent(component);
        }

        private void ConfigureComponent(ComponentModel component)
        {
            // When validation was skipped, this and the messages below come from whatever
            // ErrorConstraints held before.
            component.HasError = HasErrors;

            string[] propertyErrorMessages = ErrorConstraints.Select(pair => pair.Value.ErrorMessage).ToArray();
            string[] columnErrorMessages = ErrorConstraints.Select(pair => pair.Value.ColumnErrorMessages)
                                                           .SelectMany(dict => dict.Values).ToArray();
            // For example, a property message "Required" plus column messages "Required" and ""
            // give just ["Required"]: blank messages are dropped and duplicates merged.
            component.ErrorMessages =
                (propertyErrorMessages.Concat(columnErrorMessages)).Where(m => !string.IsNullOrWhiteSpace(m))
                                                                   .Distinct().ToArray();

            var properties = GetProperties();
            // An empty property set leaves the component's existing properties in place.
            if (properties.Length > 0) component.Properties = properties;

            // OperationLabel is null until a result with operationInfo has been read.
            component.Tooltip = OperationLabel;

            // Components that do not ask for refresh keep their own I/O constraints and schema
            // flag.
            if (component.RefreshIOByPropertyConfigurator)
            {
                component.InputValueConstraints = GetInputValueConstraints();
                component.OutputValueConstraints = GetOutputValueConstraints();
                component.CanEditSchema = CanEditSchema;
            }
        }

        private void IOConstraintsUpdate(Result result)
        {
            // Without operationInfo, the label, description and flags keep their previous values,
            // but the I/O lists are still rebuilt below.
            var operationInfo = result.GetParam("operationInfo");

            if (operationInfo != null)
            {
                OperationLabel = operationInfo.GetParam("label").Text;
                OperationDescription = operationInfo.GetParam("description").Text;
                // Inverts the flag: only a case-insensitive "true" for inputDataFieldDisabled
                // turns the input field off.
                inputDataFieldEnabled = operationInfo.GetParam("inputDataFieldDisabled").Text.ToLower() != "true";

                if (operationInfo.GetParam("canEditSchema") != null)
                {
                    canEditSchema = operationInfo.GetParam("canEditSchema").Text.ToLower().Equals("true");
                }

            }

            // Cleared first, so a result without inputValueConstraints leaves no inputs.
            inputList.Clear();
            var inputValueConstraints = result.GetParam("inputValueConstraints");
            if (inputValueConstraints != null)
            {
                foreach (var customValueConstraint in inputValueConstraints.GetParams("inputValueConstraint"))
                {
                    var valueConstraint = new IOValueConstraint(customValueConstraint["key"], customValueConstraint["className"]);
                    // Only XML-typed constraints read a schema from the result.
                    if (valueConstraint.IOType == IoType.Xml)
                    {
                        valueConstraint.Schema = customValueConstraint.GetParam("schema").Text;
                    }
                    inputList.Add(valueConstraint);
                }
            }

            // Rebuilt the same way as the input list, so a result without outputValueConstraints
            // leaves no outputs.
            outputList.Clear();
			var outputValueConstraints = result.GetParam("outputValueConstraints");
			if (outputValueConstraints != null)
			{
				foreach (var customValueConstraint in outputValueConstraints.GetParams("outputValueConstraint"))
				{
					var valueConstraint = new IOValueConstraint(customValueConstraint["key"], customValueConstraint["className"]);
					if (valueConstraint.IOType == IoType.Xml)
					{
						valueConstraint.Schema = customValueConstraint.GetParam("schema").Text;
					}
					outputList.Add(valueConstraint);
				}
			}
        }

        private void ValidateConstraintsAsync(Action<Exception> callback)
        {
            // A null command means the subclass has no validation, so success is reported at once
            // without a request.
            var command = CreateConfiguredValidateCommand();
            if (command == null)
            {
                if (callback != null) callback.Invoke(null);
                return;
            }

            var request = new Request();
            request.AddCommand(command);

            // Failures while handling the response reach the callback rather than escaping the
            // response handler.
            StudioContext.PostCommandAsync(Uri, request, response =>
            {
                try
                {
                    UpdateErrors(response);
                    if (callback != null) callback.Invoke(null);
                }
                catch (Exception e)
                {
                    if (callback != null) callback.Invoke(e);
                }
            }, false, false);
        }

        private void ValidateConstraintsSync()
        {
            var command = CreateConfiguredValidateCommand();
            if (command == null) return;
            var request = new Request();
            request.AddCommand(command);
            // Any failure from the post or from UpdateErrors propagates to the caller.
            UpdateErrors(StudioContext.PostCommandSync(Uri, request, true, true));
        }

        private Command CreateConfiguredValidateCommand()
        {
            var command = NewValidateCommand();
            if (command == null) return null;
            // Each field of each property becomes one "property" parameter keyed by field name;
            // for example, a field "timeout" with value 30 adds property 30 with key "timeout".
            foreach (var property in GetProperties())
            {
                foreach (PropertyField field in property.GetFields())
                {                    
                    command.Param("property", field.TypedValue).Attr("key", field.Name);
                }
            }
            return command;
        }

        private void UpdateErrors(Response response)
        {
            // Cleared first, so a response with no groups leaves no errors.
            ErrorConstraints.Clear();


            // Reads the first result, matching the single validate command that each request here
            // carries.
            var result = response.Results[0];
            var errors = result.GetParams("group");
            if (errors.Length > 0)
            {
                foreach (var group in errors)
                {
                    var domainCompletenesss = group.GetParams("element");
                    foreach (var domainCompleteness in domainCompletenesss)
                    {
                        // Each group element becomes a constraint built from the element key, the
                        // group key and the element's class name.
                        var errorConstraint = new FieldConstraint(domainCompleteness["key"],group["key"], domainCompleteness["className"]);
                        UpdateErrorConstraintList(domainCompleteness, errorConstraint);

                        // Child parameters of type "column[]" hold per-column errors; each column
                        // gets its own constraint under the same group key.
                        var columnsCollection = domainCompleteness.GetParams().Where(value => "column[]".Equals(value["type"])).ToArray();
                        foreach (var column in columnsCollection)
                        {
                            foreach (var paramColumn in column.GetParams("column"))
                            {
                                var cErrorConstraint = new FieldConstraint(paramColumn["key"], errorConstraint.GroupKey, paramColumn["className"]);
                                UpdateColumnErrorConstraintList(paramColumn, cErrorConstraint);
                            }
                        }
                    }
                }
            }
        }

        protected virtual Command NewValidateCommand()
        {
            // Returning null makes both validate paths skip the server call; subclasses override
            // this to turn validation on.
            return null;
        }
    }
}
