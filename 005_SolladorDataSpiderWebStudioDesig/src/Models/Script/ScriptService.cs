/*
 * Acts as the designer's client for script operations against the server. Opening a script fetches
 * its content XML and deserializes it into the script content while holding back modified-change
 * notifications. Per-component modified flags from the XML are then reapplied. Saving serializes
 * the whole content and posts it back to the same resource URL. Most other methods build a Command
 * inside a Request, post it to the DesignerService controller, and read the first result in a
 * callback; many end in ApplyModified, which marks the project's scripts that the server reports
 * as modified. Apart from the context given to the base class, all state lives on the models
 * passed in: IsLoading, IsModified, IsLocked and ContentXml.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;

using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.Framework.DataObjects;
    
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;
      
using Sollador.DataSpider.WebStudio.Designer.Views;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional;
using Condition = Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional.Condition;
using Sollador.DataSpider.WebStudio.Designer.Models.Services;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    /// <summary>
    /// Declares no fields of its own, so each call works only on the models it receives and on the
    /// DesignerContext handed to the base constructor.
    /// </summary>
    public class ScriptService : DesignerBaseService , IScriptService
    {
        public ScriptService(DesignerContext context)
            : base(context)
        {
        }

        #region Open Script

        /// <summary>
        /// IsLoading is set on the calling thread before the worker starts, so the flag is already
        /// true when this method returns. Both outcomes clear it and call back on the main thread:
        /// with null on success, or with the exception on failure. Deserialization errors are
        /// caught inside SendOpenScript and shown there. The callback therefore gets an exception
        /// only from steps outside that try, such as the resource fetch.
        /// </summary>
        public void OpenScriptAsync(ScriptModel scriptModel,
            Action<Exception> callback = null)
        {
            scriptModel.IsLoading = true;

            Thread thread = new Thread(() =>
            {
                try
                {
                    // Runs the blocking fetch and deserialization on the worker thread, so the
                    // caller's thread is not held while the content downloads.
                    this.SendOpenScript(scriptModel);

                    // Marshals back before touching IsLoading and the callback, so neither runs on
                    // the worker thread.
                    ThreadUtil.InvokeInMainThread(() =>
                        {
                            scriptModel.IsLoading = false;
                            if (callback != null)
                            {
                                callback(null);
                            }
                        });
                }
                catch (Exception e)
                {
                    ThreadUtil.InvokeInMainThread(() =>
                        {
                            scriptModel.IsLoading = false;
                            if (callback != null)
                            {
                                callback(e);
                            }
                        });
                }
            });
            thread.Start();
        }

        /// <summary>
        /// Does the same work on the caller's thread. An exception from the fetch propagates to the
        /// caller, and IsLoading is reset only when SendOpenScript returns normally.
        /// </summary>
        public void OpenScriptSync(ScriptModel scriptModel)
        {
            scriptModel.IsLoading = true;

            this.SendOpenScript(scriptModel);

            scriptModel.IsLoading = false;
        }

        private void SendOpenScript(ScriptModel scriptModel)
        {
            // EscapeDataString also escapes "/", so each value stays a single path segment. For
            // example, repository path "a/b" and ID "s1" give "designerService/script/a%2Fb/s1".
            // SaveScript builds the same URL.
            var commandUrl = string.Format("designerService/script/{0}/{1}",
                    Uri.EscapeDataString(scriptModel.Project.RepositoryPath),
                    Uri.EscapeDataString(scriptModel.ID));
            // The raw XML is stored on the model before deserializing because ConfigureModified
            // parses it again from ContentXml.
            scriptModel.ContentXml = CommandUtil.GetResourceSync(commandUrl);

            var scriptContent = scriptModel.ScriptContent;
            // Reuses any existing content object; a new one is created only when the model has
            // none yet.
            if (scriptContent == null)
            {
                scriptContent = scriptModel.NewScript();
            }
            // Clears any failure flag left by an earlier attempt, so a reload that succeeds leaves
            // IsLoadFailed false.
            scriptContent.IsLoadFailed = false;

            try
            {
                // ContentXml로부터 스크립트 다이어그램을 역직렬화하며 모델들이 변경될때마다 모델의 IsModified가 셋팅되는데,
                // 이러한 현상을 방지하기 위해서 EnableModifiedChangeNotification() 등을 호출한다.
                // 모델의 속성을 변경하는 부분을 Model 자신이 변경하고 있지 않기 때문에 벌어지는 현상이다.
                // 스크립트 전체 직렬화/역직렬화 방식으로 데모를 만들기로 하였기 때문에 Model 자신이 역직렬화되도록 수정하지는 않음
                var isModified = scriptModel.IsModified;

                // Notifications are re-enabled in the finally block even when deserialization or
                // ConfigureModified throws. Without that, later edits would not update IsModified.
                scriptModel.DisableModifiedChangeNotification();
                try
                {
                    var deserializer = new ScriptDeserializer(DesignerContext);
                    deserializer.DeserializeSync(scriptContent, scriptModel.ContentXml);

                    // Runs after deserialization, so flags read from the XML overwrite whatever
                    // the deserializer left on the matching components.
                    ConfigureModified(scriptModel);
                }
                finally
                {
                    scriptModel.EnableModifiedChangeNotification();
                }

                // Restores only the clean state. If the script already had unsaved changes before
                // the reload, IsModified stays true.
                if (!isModified)
                {
                    scriptModel.IsModified = false;
                }

                // Reached only when everything above succeeded. SaveScript returns early while
                // this flag is false, so content that failed to load is not serialized back.
                scriptModel.ScriptContent.ContainerModelsLoaded = true;
            }
            catch (Exception ex)
            {
                // The exception is shown here and not rethrown, so OpenScriptAsync reports success
                // (null) to its callback even after a deserialization failure.
                scriptContent.IsLoadFailed = true;
                scriptContent.HasError = true;
                
                var studioUiService = DesignerContext.GetUiService<IStudioUiService>();
                studioUiService.ShowErrorDialog(ex, null);
            }
        }

        /// <summary>
        /// Parses ContentXml and uses the first children element typed as components. From it,
        /// builds a map from memento id to the bool in extension/modified, then copies each value
        /// onto the component with that ID. Example: a memento "c1" with extension containing
        /// modified "true" sets c1.IsModified to true. A memento with an extension but no modified
        /// element maps to false. A memento with no extension is left out of the map.
        /// </summary>
        private static void ConfigureModified(ScriptModel scriptModel)
        {
            XDocument xDocument;
            using (TextReader reader = new StringReader(scriptModel.ContentXml))
            {
                xDocument = XDocument.Load(reader);
            }

            var hash = new Dictionary<string, bool>();
            if (xDocument.Root == null)
            {
                // Thrown into SendOpenScript's catch, which marks the content as failed to load.
                throw new ArgumentException("ContentXml");
            }

            foreach (var childrenElement in xDocument.Root.Elements(ScriptXml.TagNameChildren))
            {
                var typeAttr = childrenElement.Attribute(ScriptXml.AttributeNameType);
                if (typeAttr == null)
                {
                    // A children element without a type attribute cannot be identified and is
                    // skipped.
                    continue;
                }

                if (typeAttr.Value == ScriptXml.TypeValueComponents)
                {
                    foreach (var mementoElement in childrenElement.Elements(ScriptXml.TagNameMemento))
                    {
                        var idAttr = mementoElement.Attribute(ScriptXml.AttributeNameId);
                        if (idAttr == null)
                        {
                            // Mementos without an id cannot be matched to a component, so they are
                            // skipped.
                            continue;
                        }
                        var id = idAttr.Value;

                        var extensionElement = mementoElement.Element(ScriptXml.TagNameExtension);
                        if (extensionElement != null)
                        {
                            var modifiedElement = extensionElement.Element("modified");
                            // bool.Parse accepts only "true" or "false", ignoring case and
                            // surrounding whitespace. Any other text throws FormatException, which
                            // ends the load as failed.
                            var modifiedValue = modifiedElement != null && bool.Parse(modifiedElement.Value);
                            // Add throws on a duplicate memento id, which likewise fails the whole
                            // load.
                            hash.Add(id, modifiedValue);
                        }
                    }

                    // Stops after the first components element, so any later children element of
                    // the same type is ignored.
                    break;
                }
            }

            // Components whose ID is absent from the map keep the IsModified value they had after
            // deserialization.
            foreach (var componentModel in scriptModel.ScriptContent.Components)
            {
                if (!hash.ContainsKey(componentModel.ID))
                {
                    continue;
                }
                componentModel.IsModified = hash[componentModel.ID];
            }
        }

        /// <summary>
        /// Sends a synchronous loadProject command for the repository and finds the script whose
        /// name exactly matches scriptName. Returns null when no script matches. isConflicting,
        /// isLocked and isNotCommitted are parsed with bool.Parse and must be present and valid.
        /// index and lastUpdated are optional, and hasError is read only when the attribute exists.
        /// </summary>
        public ScriptModel LoadScript(string scriptName, ProjectModel project)
        {
            ScriptModel scriptModel = null;
            var request = Request.CreateCommand(CommandName.LoadProject).Param("load").Attr("repositoryPath", project.RepositoryPath).Request;

            var response = this.StudioContext.PostCommandSync(CommandController.ProjectManager, request, true, true);
            // Only the first result is inspected; the request carries a single command.
            var r = response.Results[0];
            var result = ArrayUtil.Find(r.GetParams("script"), param => scriptName == param["name"]);
            if (result != null)
            {
                scriptModel = new ScriptModel(this.DesignerContext, result["id"])
                {
                    Project = project,
                    Name = result["name"],
                    Version = result["version"],
                    IsConflicting = bool.Parse(result["isConflicting"]),
                    IsLocked = bool.Parse(result["isLocked"])
                };
                // A missing or empty index leaves the model's Index untouched.
                if (!String.IsNullOrEmpty(result["index"]))
                {
                    scriptModel.Index = Int32.Parse(result["index"]);
                }
                if (!String.IsNullOrEmpty(result["lastUpdated"]))
                {
                    // lastUpdated is parsed as a 64-bit integer and converted with
                    // DateTimeUtil.FromJavaTime. A value that is present but not numeric throws.
                    scriptModel.LastModified = DateTimeUtil.FromJavaTime(Int64.Parse(result["lastUpdated"]));
                }
                scriptModel.IsNotCommitted = bool.Parse(result["isNotCommitted"]);
                if (result.ContainsAttribute("hasError"))
                {
                    scriptModel.HasError = bool.Parse(result["hasError"]);
                }

                var scriptContent = result.GetParam("content");
                // ContentXml is filled only when the response carries a content param; otherwise
                // it stays as the constructor left it.
                if (scriptContent != null)
                {
                    scriptModel.ContentXml = scriptContent.Text;
                }

            }
            return scriptModel;
        }
        #endregion

        #region Save Script

        /// <summary>
        /// Does nothing unless the script is modified and its content finished loading. Then it
        /// serializes the whole ScriptContent and posts it synchronously to the URL used by
        /// SendOpenScript. When changeStatus is false, IsModified stays true after the post.
        /// </summary>
        public void SaveScript(ScriptModel scriptModel, bool changeStatus = true)
        {
            if (!scriptModel.IsModified)
            {
                return;
            }

            if (!scriptModel.ScriptContent.ContainerModelsLoaded)
            {
                return;
            }

            var serializer = new ScriptSerializer(this.DesignerContext);
            var xml = serializer.Serialize(scriptModel.ScriptContent);

            var commandUrl = string.Format("designerService/script/{0}/{1}", Uri.EscapeDataString(scriptModel.Project.RepositoryPath), Uri.EscapeDataString(scriptModel.ID));
            CommandUtil.PostResourceSync(commandUrl, xml);

            if (changeStatus)
            {
                // Reached only when PostResourceSync returns. The flag changes are queued to the
                // UI dispatcher, so they take effect after this method has returned, not before.
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        scriptModel.IsNotCommitted = true;
                        scriptModel.IsModified = false;
                    });
            }
        }

        #endregion

        #region Apply Property

        /// <summary>
        /// Convenience overload: applies the component's existing property values and returns the
        /// configurator without waiting for its constraints.
        /// </summary>
        public OperationPropertyConfigurator CreatePropertyConfigurator(
            ComponentModel component)
        {
            return CreatePropertyConfigurator(component, true);
        }

        public OperationPropertyConfigurator CreatePropertyConfigurator(
            ComponentModel component, bool applyExistingValue)
        {
            return DoCreatePropertyConfigurator(component, applyExistingValue, null);
        }

        /// <summary>
        /// Callback form of the overload above. The result arrives through the callback instead of
        /// a return value.
        /// </summary>
        public void CreatePropertyConfigurator(
            ComponentModel component,
            Action<OperationPropertyConfigurator, Exception> createConstraintCallback)
        {
            CreatePropertyConfigurator(component, true, createConstraintCallback);
        }

        public void CreatePropertyConfigurator(
            ComponentModel component,
            bool applyExistingValue,
            Action<OperationPropertyConfigurator, Exception> createConstraintCallback)
        {
            DoCreatePropertyConfigurator(component, applyExistingValue, createConstraintCallback);
        }

        /// <summary>
        /// Looks up the component's configurator by ComponentName and throws when none is
        /// registered. A null property configurator is reported as (null, null) to the callback and
        /// returned as null. Otherwise existing properties are applied if requested, and constraint
        /// creation starts asynchronously. The returned configurator may not have its constraints
        /// yet; callers that need them must use the callback.
        /// </summary>
        private OperationPropertyConfigurator DoCreatePropertyConfigurator(
            ComponentModel component,
            bool applyExistingValue,
            Action<OperationPropertyConfigurator, Exception> createConstraintCallback)
        {
            var componentConfiguratorService = this.DesignerContext.GetService<IComponentConfiguratorService>();
            var componentConfigurator = componentConfiguratorService.GetComponentConfig(component.ComponentName);

            if (componentConfigurator == null)
            {
                throw new InvalidOperationException("ComponentConfigurator not found. ComponentName=" + component.ComponentName);
            }

            // The second argument is always true here, whatever applyExistingValue is; that flag
            // only controls the SetProperties call below.
            var configurator = componentConfigurator.CreatePropertyConfigurator(component, true);

            if (configurator == null)
            {
                if (createConstraintCallback != null)
                {
                    createConstraintCallback(null, null);
                }
                return null;
            }

            if (applyExistingValue)
            {
                configurator.SetProperties(component.Properties);
            }
            configurator.CreateConstraintsAsync(delegate(Exception exception)
            {
                if (createConstraintCallback != null)
                {
                    createConstraintCallback(configurator, exception);
                }
                else if (exception != null)
                {
                    // With no callback, a constraint failure is rethrown inside the completion
                    // delegate. It surfaces wherever CreateConstraintsAsync invokes that delegate,
                    // not to the caller of this method.
                    throw exception;
                }
            });

            return configurator;
        }

        #endregion

        #region Conditional Editor
        
        /// <summary>
        /// The loop flag goes out as bool.ToString, i.e. "True" or "False". The reply becomes a map
        /// from relation type to its (value, displayString) expressions. If a type appears twice,
        /// the later entry replaces the earlier one because the indexer assigns rather than adds.
        /// </summary>
        public void GetSupportedRelations(bool loop,
            Action<Dictionary<string, List<RelationExpr>>> callback)
        {
            var request = Request.CreateCommand(CommandName.GetSupportedRelations).Param("loop", loop.ToString()).Request;
            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
            (response) =>
            {
                var relations = new Dictionary<string, List<RelationExpr>>();
                foreach (Param rawParam in response.Results[0].GetParams("relations"))
                {
                    var type = rawParam["type"];
                    var exprs = new List<RelationExpr>();
                    foreach (Param rawExprParam in rawParam.GetParams("expr"))
                    {
                        exprs.Add(new RelationExpr(rawExprParam["value"], rawExprParam["displayString"]));
                    }
                    relations[type] = exprs;
                }
                if (callback != null)
                {
                    callback(relations);
                }
            });
        }

        /// <summary>
        /// Sends every sub-condition and used variable, and returns the displayString texts in the
        /// order the server lists them. The response is parsed only when a callback is given.
        /// </summary>
        public void GetSubConditionDisplayStrings(Condition conditional,
            Action<string[]> callback)
        {
            var request = new Request().Command(CreateConditionalCommand(CommandName.GetSubConditionDisplayStrings, conditional));
            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    if (callback != null)
                    {
                        var variables = new List<string>();
                        foreach (Param result in response.Results[0].GetParams("displayString"))
                        {
                            variables.Add(result.Text);
                        }
                        callback(variables.ToArray());
                    }
                });
        }

        /// <summary>
        /// Puts two commands into one request. The response is read by position, so Results[0] must
        /// be the compile result and Results[1] the serialize result; reordering the AddCommand
        /// calls would swap them.
        /// </summary>
        public void CompileConditinal(Condition conditional, Action<String, String> callback)
        {
            var request = new Request();
            request.AddCommand(CreateConditionalCommand(CommandName.CompileConditional, conditional));
            request.AddCommand(CreateConditionalCommand("serializeConditional", conditional));
            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    if (callback != null)
                    {
                        callback(response.Results[0].GetParam("compileResult").Text,
                            response.Results[1].GetParam("serializeResult").Text);
                    }
                });
        }

        public void SerializeConditinal(Condition conditional, Action<String> callback)
        {
            // Sends the serialize command and reads serializeResult from its result.
            var request = new Request().Command(CreateConditionalCommand("serializeConditional", conditional));
            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    if (callback != null)
                    {
                        callback(response.Results[0].GetParam("serializeResult").Text);
                    }
                });
        }

        /// <summary>
        /// Sends the serialized text and rebuilds a Condition tied to the given script from the
        /// returned condition param. Nothing is parsed when callback is null.
        /// </summary>
        public void DeserializeCondition(ScriptContent script, String serialized, Action<Condition> callback)
        {
            var request = new Request().Command(new Command(CommandName.DeserializeConditional)
                .Param(new Param("serialized", serialized)));
            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    if (callback != null)
                    {
                        var condition = CreateCondition(script, response.Results[0].GetParam("condition"));
                        callback(condition);
                    }
                });
        }

        /// <summary>
        /// Writes one subCondition param per sub-condition with all seven fields, where And is
        /// "True" or "False". It then adds one variable param per used variable name, typed through
        /// IoTypeHelper. Null or empty names are skipped, so a sub-condition with no target
        /// variable adds no variable entry.
        /// </summary>
        private static Command CreateConditionalCommand(string commandName, Condition conditional)
        {
            var command = new Command(commandName);
            foreach (var subCondition in conditional.SubConditions)
            {
                command.AddParam(new Param("subCondition")
                    .Attr("method", subCondition.Method)
                    .Attr("target", subCondition.Target)
                    .Attr("relationExpr", subCondition.RelationExpr)
                    .Attr("compareTo", subCondition.CompareTo)
                    .Attr("leftParenthesis", subCondition.LeftParenthesis)
                    .Attr("rightParenthesis", subCondition.RightParenthesis)
                    .Attr("and", subCondition.And.ToString()));
            }
            foreach (String variable in conditional.UsedVariableNames)
            {
                if (!String.IsNullOrEmpty(variable))
                {
                    command.AddParam(new Param("variable")
                        .Attr("name", variable)
                        .Attr("type", IoTypeHelper.ToTypeString((conditional.GetVariableType(variable)))));
                }
            }
            return command;
        }

        /// <summary>
        /// Reverses CreateConditionalCommand. Each subCondition param becomes a SubCondition in the
        /// same order. Its method name is normalized and And is parsed with Boolean.Parse, which
        /// accepts "True" or "true" but throws on other text.
        /// </summary>
        private static Condition CreateCondition(ScriptContent script, Param conditionParam)
        {
            var condition = new Condition(script);
            foreach (Param subConditionParam in conditionParam.GetParams("subCondition"))
            {
                var subCondition = new SubCondition();
                subCondition.Method = CleanseConditionMethod(subConditionParam["method"]);
                subCondition.Target = subConditionParam["target"];
                subCondition.RelationExpr = subConditionParam["relationExpr"];
                subCondition.CompareTo = subConditionParam["compareTo"];
                subCondition.LeftParenthesis = subConditionParam["leftParenthesis"];
                subCondition.RightParenthesis = subConditionParam["rightParenthesis"];
                subCondition.And = Boolean.Parse(subConditionParam["and"]);
                condition.SubConditions.Add(subCondition);
            }
            return condition;
        }
        
        /// <summary>
        /// The patterns are unanchored. "compareIntWithConstant" maps to
        /// Condition.CompareWithConstant and "compareDateWithVariable" to
        /// Condition.CompareWithVariable. The constant test runs first, so a name matching both
        /// patterns maps to the constant form. Any other name is returned unchanged, and a null
        /// name makes Regex.IsMatch throw.
        /// </summary>
        private static string CleanseConditionMethod(string method) 
        {
            if (Regex.IsMatch(method, "compare.*WithConstant"))
            {
                return Condition.CompareWithConstant;
            }
            else if (Regex.IsMatch(method, "compare.*WithVariable"))
            {
                return Condition.CompareWithVariable;
            }
            else
            {
                return method;
            }
        }

        #endregion

        #region Version

        /// <summary>
        /// Each versionInfo param becomes a VersionInfo from version, modified and modifier, with
        /// modified parsed as a 64-bit integer. Entries keep the server's order, and a non-numeric
        /// modified value throws inside the callback.
        /// </summary>
        public void GetVersionHistory(string repositoryPath, string scriptId,
            Action<VersionInfo[]> callback)
        {
            var request = Request.CreateCommand(CommandName.GetScriptVersionHistory).Param("script").Attr("repositoryPath", repositoryPath).Attr("id", scriptId).Request;
            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    Result r = response.Results[0];
                    List<VersionInfo> versionInfos = new List<VersionInfo>();

                    foreach (Param rawParam in r.GetParams("versionInfo"))
                    {
                        versionInfos.Add(new VersionInfo(rawParam["version"], DateTimeUtil.FromJavaTime(Int64.Parse(rawParam["modified"])), rawParam["modifier"]));
                    }

                    if (callback != null)
                    {
                        callback(versionInfos.ToArray());
                    }
                });
        }

        /// <summary>
        /// The two trailing false arguments are passed to PostCommandAsync so the response is
        /// handed over as is. The callback receives an exception built from it, or null. Server
        /// errors are checked after communication errors, so when both are present the server error
        /// is reported.
        /// </summary>
        public void RestoreScript(ProjectModel project, string scriptId,
            string version, Action<Exception> callback)
        {
            Command command = new Command(CommandName.RestoreScript);
            command.AddParam(new Param("repositoryPath", project.RepositoryPath));
            command.AddParam(new Param("id", scriptId));
            command.AddParam(new Param("version", version));
            Request request = new Request().Command(command);

            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {                    
                    Exception exception = null;
                    if (CommandUtil.HasCommunicationError(response))
                    {
                        exception = CommandUtil.CreateCommunicationError(response);
                    }
                    if (CommandUtil.HasServerError(response))
                    {
                        exception = CommandUtil.CreateServerError(response);
                    }
                    if (callback != null)
                    {
                        callback(exception);
                    }
                }, false, false);
        }

        /// <summary>
        /// Each history param's text is a 64-bit integer converted with DateTimeUtil.FromJavaTime.
        /// The resulting DateTime values are what RestoreScriptFromLocalHistory expects back.
        /// </summary>
        public void GetLocalHistory(string repositoryPath, string scriptId,
            Action<DateTime[]> callback)
        {
            var request = Request.CreateCommand(CommandName.GetScriptLocalHistory).Param("script").Attr("repositoryPath", repositoryPath).Attr("id", scriptId).Request;
            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    Result r = response.Results[0];
                    List<DateTime> dateTimes = new List<DateTime>();

                    foreach (Param rawParam in r.GetParams("history"))
                    {
                        dateTimes.Add(DateTimeUtil.FromJavaTime(Int64.Parse(rawParam.Text)));
                    }

                    if (callback != null)
                    {
                        callback(dateTimes.ToArray());
                    }
                });
        }

        public void RestoreScriptFromLocalHistory(ProjectModel project, String scriptId,
            DateTime version, Action callback)
        {
            Command command = new Command(CommandName.RestoreScriptFromLocalHistory);
            command.AddParam(new Param("repositoryPath", project.RepositoryPath));
            command.AddParam(new Param("id", scriptId));
            // Converts the DateTime with DateTimeUtil.ToJavaTime, the counterpart of the
            // FromJavaTime call in GetLocalHistory, and sends it as text.
            command.AddParam(new Param("version", DateTimeUtil.ToJavaTime(version).ToString()));
            Request request = new Request().Command(command);
            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    // The response is not inspected; the callback signals only that the request
                    // completed.
                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// Clears the conflict state on the server and returns the script's name, version and
        /// modified value. The check for a missing scriptInfo sits inside the callback guard, so
        /// with no callback a missing script goes unnoticed.
        /// </summary>
        public void ResetScriptConflictState(ProjectModel project, string scriptId,
            Action<ScriptInfo> callback)
        {
            var command = new Command(CommandName.ResetScriptConflictState);
            command.AddParam(new Param("repositoryPath", project.RepositoryPath));
            command.AddParam(new Param("id", scriptId));
            Request request = new Request().Command(command);
            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    if (callback != null)
                    {
                        var r = response.Results[0].GetParam("scriptInfo");
                        if (r == null)
                        {
                            throw new InvalidOperationException("Script not found. Script ID: " + scriptId);
                        }
                        callback(ScriptInfo.Create().Name(r["name"]).Version(r["version"]).Modified(r["modified"]).Info);
                    }
                });
        }

        #endregion

        #region Script Lock

        /// <summary>
        /// Sets IsLocked from the reply. "locked" and "lockedByOthers" both set it true and carry
        /// lockInfo, while "notVersioned" sets it false with no info. A reply of "unlocked" is a
        /// valid status, but it reaches the default branch and throws.
        /// </summary>
        public void LockScript(ScriptModel script, Action<LockStatus, LockInfo> callback)
        {
            var command = new Command(CommandName.LockScript);
            command.AddParam(new Param("repositoryPath", script.Project.RepositoryPath));
            command.AddParam(new Param("id", script.ID));
            Request request = new Request().Command(command);
            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    var statusStr = response.Results[0].GetParam("status").Text;
                    LockStatus status = toLockScriptStatus(statusStr);
                    LockInfo info = null;
                    switch (status)
                    {
                        case LockStatus.LOCKED:
                            script.IsLocked = true;
                            info = LockInfo.LockInfoUtil.ToLockInfo(response.Results[0].GetParam("lockInfo"));
                            break;
                        case LockStatus.LOCKED_BY_OTHERS:
                            script.IsLocked = true;
                            info = LockInfo.LockInfoUtil.ToLockInfo(response.Results[0].GetParam("lockInfo"));
                            break;
                        case LockStatus.NOT_VERSIONED:
                            script.IsLocked = false;
                            info = null;
                            break;
                        default:
                            throw new InvalidOperationException(String.Format("Invalid Staus Value. Value: {0}", statusStr));
                    }

                    if (callback != null)
                    {
                        callback(status, info);
                    }
               });
        }

        /// <summary>
        /// "unlocked" clears IsLocked, and "notVersioned" leaves it as it was. Either locked status
        /// reaches the default branch and throws before the callback runs.
        /// </summary>
        public void UnlockScript(ScriptModel script, Action<LockStatus> callback)
        {
            var command = new Command(CommandName.UnlockScript);
            command.AddParam(new Param("repositoryPath", script.Project.RepositoryPath));
            command.AddParam(new Param("id", script.ID));
            Request request = new Request().Command(command);
            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    var statusStr = response.Results[0].GetParam("status").Text;
                    LockStatus status = toLockScriptStatus(statusStr);
                    switch (status)
                    {
                        case LockStatus.UNLOCKED:
                            script.IsLocked = false;
                            break;
                        case LockStatus.NOT_VERSIONED:
                            break;
                        default:
                            throw new InvalidOperationException(String.Format("Invalid Staus Value. Value: {0}", statusStr));
                    }

                    if (callback != null)
                    {
                        callback(status);
                    }
               });
        }

        /// <summary>
        /// Reads the lock state without changing IsLocked. All four statuses are accepted, and
        /// lockInfo is parsed only for the two locked ones.
        /// </summary>
        public void GetScriptLockInfoAsync(ScriptModel script, Action<LockStatus, LockInfo> callback)
        {
            var command = new Command(CommandName.GetScriptLockInfo);
            command.AddParam(new Param("repositoryPath", script.Project.RepositoryPath));
            command.AddParam(new Param("id", script.ID));
            Request request = new Request().Command(command);
            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    var statusStr = response.Results[0].GetParam("status").Text;
                    LockStatus status = toLockScriptStatus(statusStr);
                    LockInfo info = null;
                    switch (status)
                    {
                        case LockStatus.UNLOCKED:
                            info = null;
                            break;
                        case LockStatus.LOCKED:
                            info = LockInfo.LockInfoUtil.ToLockInfo(response.Results[0].GetParam("lockInfo"));
                            break;
                        case LockStatus.LOCKED_BY_OTHERS:
                            info = LockInfo.LockInfoUtil.ToLockInfo(response.Results[0].GetParam("lockInfo"));
                            break;
                        case LockStatus.NOT_VERSIONED:
                            info = null;
                            break;
                        default:
                            throw new InvalidOperationException(String.Format("Invalid Staus Value. Value: {0}", statusStr));
                    }

                    if (callback != null)
                    {
                        callback(status, info);
                    }
                });
        }

        /// <summary>
        /// Matches exactly and case-sensitively. For example, "Locked" is not recognized and
        /// throws. The default branches in the callers can therefore only see a valid status that
        /// their switch does not handle.
        /// </summary>
        LockStatus toLockScriptStatus(String statusStr)
        {
            switch (statusStr)
            {
                case "unlocked":
                    return LockStatus.UNLOCKED;
                case "locked":
                    return LockStatus.LOCKED;
                case "lockedByOthers":
                    return LockStatus.LOCKED_BY_OTHERS;
                case "notVersioned":
                    return LockStatus.NOT_VERSIONED;
                default:
                    throw new InvalidOperationException(String.Format("Invalid Staus Value. Value: {0}", statusStr));
            }
        }

        #endregion

        #region Results

        public void GetScriptExecutionXml(ScriptExecutionXmlArgs args,
            Action<XDocument> callback)
        {
            Assert.NotNull(args, "ScriptExecutionXmlArgs");

            // EscapeUriString leaves "/" unescaped, unlike the EscapeDataString calls in
            // SendOpenScript. A script path such as "folder/main" therefore keeps its separator.
            // The two flags are written as "True" or "False".
            var requestPath = string.Format("designerService/scriptExecutionXml/{0}/{1}?executionType={2}&typeSwitchEnabled={3}&xmlLogEnabled={4}&logLevel={5}",
                    Uri.EscapeUriString(args.ProjectName),
                    Uri.EscapeUriString(args.ScriptFullPath),
                    Uri.EscapeUriString(args.ExecutionType),
                    args.IsTypeSwitchEnabled,
                    args.IsXmlLogEnabled,
                    Uri.EscapeUriString(args.LogLevel));

            var stringBuilder = new StringBuilder(requestPath);
            // Each input variable is added as another inputVariable query pair, in list order. For
            // example, ["x", "y"] appends "&inputVariable=x&inputVariable=y".
            foreach (string variableName in args.InputVariables)
            {
                stringBuilder.Append("&inputVariable=").Append(Uri.EscapeUriString(variableName));
            }
            CommandUtil.GetXmlResourceAsync(stringBuilder.ToString(), delegate(XDocument doc)
            {
                if (callback != null)
                {
                    callback(doc);
                }
            });
        }

        #endregion

        /// <summary>
        /// Builds the script param that UpdateScriptPropertyAsync sends, using newName in place of
        /// the model's name. The extension holds the created and lastUpdated timestamps, grid size
        /// and test-argument flag from the content fields. It also holds test argument values for
        /// input variables only, keyed by variable name, plus an empty migration flows element.
        /// </summary>
        private static Param SerializeParam(ScriptModel scriptModel, string newName)
        {
            var script = new Param("script")
                .Attr("repositoryPath", scriptModel.Project.RepositoryPath)
                .Attr("id", scriptModel.ID)
                .Attr("name", newName);

            var scriptContent = scriptModel.ScriptContent;

            var extension = new Param(ScriptXml.TagNameExtension)
               .Attr(ScriptXml.AttributeNameType, ScriptXml.TypeValueAttributes);

            extension.AddParam(new Param(ScriptXml.TagNameCreated, scriptContent.Fields[ScriptContent.KeyCreated].Expression));
            extension.AddParam(new Param(ScriptXml.TagNameLastUpdated, scriptContent.Fields[ScriptContent.KeyLastUpdated].Expression));

            var testArgValues = new Param(ScriptXml.TagNameTestArgumentValues)
                .Attr("children", ScriptXml.TagNameProperty)
                .Attr(ScriptXml.AttributeNameType, ScriptXml.TypeValueAttributes);
            foreach (var variableModel in scriptContent.Variables)
            {
                if (variableModel.InputParam)
                {
                    testArgValues.AddParam(new Param(ScriptXml.TagNameProperty,
                        variableModel.TestArgValue)
                        .Attr("key", variableModel.Name));
                }
            }
            extension.AddParam(testArgValues);

            extension.AddParam(new Param(ScriptXml.TagNameMigrationFlows)
                .Attr(ScriptXml.AttributeNameType, ScriptXml.TypeValueAttributes));

            extension.AddParam(new Param(ScriptXml.TagNameTestArgumentValuesEnabled, scriptContent.Fields[ScriptContent.KeyHasTestArgumentValues].Expression));
            extension.AddParam(new Param(ScriptXml.TagNameGridSize, scriptContent.Fields[ScriptContent.KeyGridSize].Expression));

            script.AddParam(extension);

            var option = new Param(ScriptXml.TagNameOption)
                .Attr(ScriptXml.AttributeNameType, ScriptXml.TypeValueAttributes);
            // Options are written only when enabled. A disabled option is omitted rather than sent
            // with a false value.
            if (scriptContent.IsParallelStreaming)
            {
                option.AddParam(new Param(ScriptXml.TagNameParallelStreamProcessing, scriptContent.Fields[ScriptContent.KeyIsParallelStreaming].Expression));
            }
            if (scriptContent.IsSupportsLargeData)
            {
                option.AddParam(new Param(ScriptXml.TagNameSupportsLargeData, scriptContent.Fields[ScriptContent.KeyIsSupportsLargeData].Expression));
            }
            script.AddParam(option);

            script.AddParam(new Param(ScriptXml.TagNameDescription, scriptContent.Comment));
            script.AddParam(new Param(ScriptContent.KeyTransactionAttribute, scriptContent.TransactionAttribute.ToString()));

            return script;
        }

        /// <summary>
        /// The same memento shape is sent for create, update and remove. It carries the ID, name,
        /// initial value, value type, input/output flags as "True" or "False", index and
        /// description.
        /// </summary>
        private static Param SerializeParam(VariableModel variableModel)
        {
            var memento = new Param("memento")
                .Attr("id", variableModel.ID).Attr("type", "Variable");

            memento.AddParam(new Param("name", variableModel.Name));
            var attributes = new Param("base").Attr("type", "attributes");
            attributes.AddParam(new Param("initialValue", variableModel.InitialValue));
            attributes.AddParam(new Param("valueType", variableModel.ValueTypeString));
            attributes.AddParam(new Param("inputParam", variableModel.InputParam.ToString()));
            attributes.AddParam(new Param("outputParam", variableModel.OutputParam.ToString()));
            memento.AddParam(attributes);
            var extension = new Param("extension").Attr("type", "attributes");
            extension.AddParam(new Param("index", variableModel.Index.ToString()));
            memento.AddParam(extension);
            memento.AddParam(new Param("description", variableModel.Comment));

            return memento;
        }

        /// <summary>
        /// Collects the script IDs under the result's modified param and sets IsModified on each
        /// matching script in the project. Flags are only ever set, never cleared, and an empty
        /// list returns without scanning the scripts.
        /// </summary>
        private static void ApplyModified(ProjectModel project, Result result)
        {
            var modifiedScriptIds = new List<string>();
            foreach (Param param in result.GetParam("modified").GetParams("script"))
            {
                modifiedScriptIds.Add(param["id"]);
            }

            if (modifiedScriptIds.Count == 0)
            {
                return;
            }

            foreach (var scriptModel in project.Scripts)
            {
                if (modifiedScriptIds.Contains(scriptModel.ID))
                {
                    scriptModel.IsModified = true;
                }
            }
        }

        /// <summary>
        /// A null or empty newName keeps the current name. The model's Name is not changed here,
        /// even when a new name is sent.
        /// </summary>
        public void UpdateScriptPropertyAsync(ScriptModel scriptModel,
            string newName = null, Action callback = null)
        {
            if (String.IsNullOrEmpty(newName))
            {
                newName = scriptModel.Name;
            }

            var command = new Command(CommandName.UpdateScriptProperty);
            command.AddParam(SerializeParam(scriptModel, newName));
            Request request = new Request().Command(command);

            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    ApplyModified(scriptModel.Project, response.Results[0]);

                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// The server assigns the variable's ID, which is copied onto the model when the reply
        /// includes a variable param. Unlike the update and remove calls, this one does not apply
        /// the modified list.
        /// </summary>
        public void CreateVariableAsync(ScriptModel scriptModel,
            VariableModel variableModel, Action callback = null)
        {
            var command = new Command(CommandName.CreateNewVariable);
            command.AddParam(new Param("repositoryPath", scriptModel.Project.RepositoryPath));
            command.AddParam(new Param("scriptId", scriptModel.ID));
            command.AddParam(SerializeParam(variableModel));
            Request request = new Request().Command(command);

            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    var result = response.Results[0];
                    var varMementoParam = result.GetParam("variable");
                    if (varMementoParam != null)
                    {
                        variableModel.ID = varMementoParam["id"];
                    }

                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// Sends the full variable memento and then marks whatever scripts the server reports as
        /// modified.
        /// </summary>
        public void UpdateVariableAsync(ScriptModel scriptModel,
            VariableModel variableModel, Action callback = null)
        {
            var command = new Command(CommandName.UpdateVariable);
            command.AddParam(new Param("repositoryPath", scriptModel.Project.RepositoryPath));
            command.AddParam(new Param("scriptId", scriptModel.ID));
            command.AddParam(SerializeParam(variableModel));
            Request request = new Request().Command(command);

            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    ApplyModified(scriptModel.Project, response.Results[0]);
                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// Identifies the variable through the same full memento used for create and update, not
        /// just its ID.
        /// </summary>
        public void RemoveVariableAsync(ScriptModel scriptModel,
            VariableModel variableModel, Action callback = null)
        {
            var command = new Command(CommandName.RemoveVariable);
            command.AddParam(new Param("repositoryPath", scriptModel.Project.RepositoryPath));
            command.AddParam(new Param("scriptId", scriptModel.ID));
            command.AddParam(SerializeParam(variableModel));
            Request request = new Request().Command(command);
            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    ApplyModified(scriptModel.Project, response.Results[0]);
                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// The three UpdatePspDataFlowAsync overloads differ only in targetType and in how the
        /// target is identified. A script uses scriptId, a folder uses folderPath, and a project
        /// uses the repository path alone.
        /// </summary>
        public void UpdatePspDataFlowAsync(ScriptModel scriptModel,
            bool enabled, Action callback = null)
        {
            var command = new Command(CommandName.UpdatePspDataFlow);
            command.AddParam(new Param("enabled", enabled.ToString()));
            command.AddParam(new Param("targetType", "script"));
            command.AddParam(new Param("repositoryPath", scriptModel.Project.RepositoryPath));
            command.AddParam(new Param("scriptId", scriptModel.ID));
            Request request = new Request().Command(command);

            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    ApplyModified(scriptModel.Project, response.Results[0]);
                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// A folder-level change can affect several scripts, so the modified list in the reply may
        /// mark more than one script.
        /// </summary>
        public void UpdatePspDataFlowAsync(FolderModel folderModel,
            bool enabled, Action callback = null)
        {
            var command = new Command(CommandName.UpdatePspDataFlow);
            command.AddParam(new Param("enabled", enabled.ToString()));
            command.AddParam(new Param("targetType", "folder"));
            command.AddParam(new Param("repositoryPath", folderModel.Project.RepositoryPath));
            command.AddParam(new Param("folderPath", folderModel.Path));
            Request request = new Request().Command(command);

            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    ApplyModified(folderModel.Project, response.Results[0]);
                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// The project is both the target and the scope for ApplyModified.
        /// </summary>
        public void UpdatePspDataFlowAsync(ProjectModel projectModel,
            bool enabled, Action callback = null)
        {
            var command = new Command(CommandName.UpdatePspDataFlow);
            command.AddParam(new Param("enabled", enabled.ToString()));
            command.AddParam(new Param("targetType", "project"));
            command.AddParam(new Param("repositoryPath", projectModel.RepositoryPath));
            Request request = new Request().Command(command);

            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    ApplyModified(projectModel, response.Results[0]);
                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        #region Custom Logic

        /// <summary>
        /// Adds an input handler to the custom logic definition and marks any scripts the server
        /// reports as modified.
        /// </summary>
        public void AddCustomLogicDefinitionInputHandlerAsync(ProjectModel projectModel,
            string definitionId, Action callback = null)
        {
            var command = new Command(CommandName.AddCustomLogicDefinitionInputHandler);
            command.AddParam(new Param("repositoryPath", projectModel.RepositoryPath));
            command.AddParam(new Param("definitionId", definitionId));
            Request request = new Request().Command(command);

            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    ApplyModified(projectModel, response.Results[0]);

                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// The handler is chosen by its position, sent as handlerIndex. The command name is the
        /// literal "removeCustomLogicDefinitionInputHandler".
        /// </summary>
        public void RemoveCustomLogicDefinitionInputHandlerAsync(ProjectModel projectModel,
            string definitionId, int index, Action callback = null)
        {
            var command = new Command("removeCustomLogicDefinitionInputHandler");
            command.AddParam(new Param("repositoryPath", projectModel.RepositoryPath));
            command.AddParam(new Param("definitionId", definitionId));
            command.AddParam(new Param("handlerIndex", index.ToString()));
            Request request = new Request().Command(command);

            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    ApplyModified(projectModel, response.Results[0]);

                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// Only the definition ID is sent; the server works out which scripts change and reports
        /// them through the modified list.
        /// </summary>
        public void UpdateCustomLogicDefinitionAsync(ProjectModel projectModel,
            string definitionId, Action callback = null)
        {
            var command = new Command(CommandName.UpdateCustomLogicDefinition);
            command.AddParam(new Param("repositoryPath", projectModel.RepositoryPath));
            command.AddParam(new Param("definitionId", definitionId));
            Request request = new Request().Command(command);

            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    ApplyModified(projectModel, response.Results[0]);

                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// Removes the definition by ID and marks the scripts the server reports as modified.
        /// </summary>
        public void RemoveCustomLogicDefinitionAsync(ProjectModel projectModel,
            string definitionId, Action callback = null)
        {
            var command = new Command(CommandName.RemoveCustomLogicDefinition);
            command.AddParam(new Param("repositoryPath", projectModel.RepositoryPath));
            command.AddParam(new Param("definitionId", definitionId));
            Request request = new Request().Command(command);

            this.StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                (response) =>
                {
                    ApplyModified(projectModel, response.Results[0]);

                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        #endregion
    }
}
