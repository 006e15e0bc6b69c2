/*
 * Static helpers for script designer models. They convert between RelationType and its names,
 * expose the standard input and output constraints, run a component's configurator, match and
 * rename "name" or "name:..." identifiers, extract variable names and build condition arguments
 * before an asynchronous compile. Most of the class walks the component graph along structure
 * links. GetComponentsBetween joins a forward walk from start with a backward walk from end, steps
 * over each bracket as a start/end pair and drops both endpoints. The "All" variants then expand
 * every bracket found into its inner components, recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Text.RegularExpressions;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional;
using Condition = Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional.Condition;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public static class ComponentModelUtil
    {
        /// <summary>
        /// Each enum member maps to its identifier text. Any value not listed falls out of the
        /// switch and throws ArgumentException.
        /// </summary>
        public static string ToRelationTypeString(RelationType type)
        {
            switch (type)
            {
                case RelationType.ProcessFlow:
                    return "ProcessFlow";
                case RelationType.DataFlow:
                    return "DataFlow";
                case RelationType.TryFlow:
                    return "TryFlow";
                case RelationType.CatchFlow:
                    return "CatchFlow";
                case RelationType.BranchFlow:
                    return "BranchFlow";
                case RelationType.ElseFlow:
                    return "ElseFlow";
                case RelationType.ConcurrentFlow:
                    return "ConcurrentFlow";
                case RelationType.SubprocedureFlow:
                    return "SubprocedureFlow";
                case RelationType.LoopFlow:
                    return "LoopFlow";
                case RelationType.ConditionalLoopFlow:
                    return "ConditionalLoopFlow";
                case RelationType.BracketLink:
                    return "BracketLink";
            }
            throw new ArgumentException(string.Format("Unknown RelationType: {0}", type));
        }

        /// <summary>
        /// Exact, case-sensitive inverse of ToRelationTypeString. Null or any other text throws
        /// ArgumentException.
        /// </summary>
        public static RelationType ToRelationType(string typeString)
        {
            switch (typeString)
            {
                case "ProcessFlow":
                    return RelationType.ProcessFlow;
                case "DataFlow":
                    return RelationType.DataFlow;
                case "TryFlow":
                    return RelationType.TryFlow;
                case "CatchFlow":
                    return RelationType.CatchFlow;
                case "BranchFlow":
                    return RelationType.BranchFlow;
                case "ElseFlow":
                    return RelationType.ElseFlow;
                case "ConcurrentFlow":
                    return RelationType.ConcurrentFlow;
                case "SubprocedureFlow":
                    return RelationType.SubprocedureFlow;
                case "LoopFlow":
                    return RelationType.LoopFlow;
                case "ConditionalLoopFlow":
                    return RelationType.ConditionalLoopFlow;
                case "BracketLink":
                    return RelationType.BracketLink;
            }
            throw new ArgumentException(string.Format("Unknown value: {0}", typeString));
        }

        /// <summary>
        /// 標準処理開始エレメントの受け取る入力制約を返却します。
        /// 標準処理開始エレメントの入力制約は、スクリプトエクスプローラから参照できるようにすることを想定しています。
        /// 標準処理で設定した任意入力パラメータを返却します。
        /// 標準処理で設定した任意パラメータはスクリプトの入力パラメータとして外部から入力できるようにしてきます。
        /// </summary>
        public static IOValueConstraint[] StandardInputConstraints
        {
            get
            {
                // Clones the array so callers cannot change the shared static one. The clone is
                // shallow, so the constraint objects themselves are shared. The input array is
                // empty, so this returns a zero-length array.
                return (IOValueConstraint[])StandardInputConstraintsArray.Clone();
            }
        }
        private readonly static IOValueConstraint[] StandardInputConstraintsArray = new IOValueConstraint[]
        {
        };

        /// <summary>
        /// 標準処理終了エレメントの出力制約を返却します。
        /// </summary>
        public static IOValueConstraint[] StandardOutputConstraints
        {
            get
            {
                return (IOValueConstraint[])StandardOutputConstraintsArray.Clone();
            }
        }
        private readonly static IOValueConstraint[] StandardOutputConstraintsArray = new IOValueConstraint[]
        {
            new IOValueConstraint("message_category"),
            new IOValueConstraint("message_code"),
            new IOValueConstraint("message_level"),
            new IOValueConstraint("error_type"),
            new IOValueConstraint("error_message"),
            new IOValueConstraint("error_trace")
        };

        /// <summary>
        /// 指定したコンポーネントモデルを設定（Config）します。
        /// </summary>
        /// <param name="component">コンポーネントモデル。</param>
        /// <param name="validate">正当性をチェックする場合はtrue。</param>
        public static void ConfigureComponentModel(ComponentModel component, bool validate)
        {
            // Throws when no configurator is registered for the component name. For components
            // without property configurator support, the lookup is the only effect. Otherwise the
            // steps run in a fixed order: load the properties, build the constraints, apply them
            // synchronously (validating if asked), then release the configurator.
            DesignerContext context = component.DesignerContext;
            IComponentConfiguratorService service = context.GetService<IComponentConfiguratorService>();

            ComponentConfigurator config = service.GetComponentConfig(component.ComponentName);
            if (config == null)
            {
                throw new InvalidOperationException("ComponentConfigurator not found. ComponentName=" + component.ComponentName);
            }

            if (component.SupportsPropertyConfigurator)
            {
                OperationPropertyConfigurator propertyConfigurator = config.CreatePropertyConfigurator(component, false);
                propertyConfigurator.SetProperties(component.Properties);
                propertyConfigurator.CreateConstraints();

                propertyConfigurator.ApplyConfigSync(component, validate);

                propertyConfigurator.Release(null);
            }
        }

        /// <summary>
        /// With name "db": "db" and "db:table" match, while "dbx", "" and null do not. The colon
        /// keeps longer names that merely start with the same letters from matching.
        /// </summary>
        public static bool IsIdentifiableName(string value, string name)
        {
            // 空文字列は変更しない
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // 完全一致
            if (value == name)
            {
                return true;
            }

            // プレフィックス+:
            if (value.StartsWith(name + ":"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Once the value is recognised, only the leading oldName is replaced. For example
        /// "db:db2" with db renamed to x gives "x:db2".
        /// </summary>
        public static string ReplaceIdentifiableName(string value, string oldName, string newName)
        {
            // プロバイダー名以外もしくは空文字列は変更しない
            if (!IsIdentifiableName(value, oldName))
            {
                // Non-matching values, including null and empty, come back unchanged. A match
                // keeps everything after the old name, including the colon part.
                return value;
            }

            // リネームする
            return newName + value.Substring(oldName.Length);
        }
        
        public static string[] GetIncludedVariableNames(string value)
        {
            // Returns a new empty array when the value has no variable. Otherwise one handler
            // collects from two passes, so names marked with '$' come first, then those marked
            // with '%'. Duplicates are kept.
            if (!VariableUtil.IsVariableIncluded(value))
            {
                return new string[] { };
            }

            VariableParserHandler variableHandler = new VariableParserHandler();

            new VariableParser(value, '$').Parse(variableHandler);

            // %価変数のパース
            new VariableParser(value, '%').Parse(variableHandler);

            return variableHandler.VariableNames;
        }

        public static void InstallComponentDefaultFields(DefaultComponentConfigurator configurator)
        {
            // 属性フィールド
            configurator.AddAttribute(new Framework.DataObjects.StringField(ComponentModel.KeyName, string.Empty));
            // Name and description are plain attributes defaulting to empty. Location X/Y and
            // index default to 0 and breakpoint to false, as extension attributes.
            configurator.AddAttribute(new Framework.DataObjects.StringField(ComponentModel.KeyDescription, string.Empty));

            // 拡張属性フィールド
            configurator.AddExtensionAttribute(new Framework.DataObjects.IntField(ComponentModel.KeyLocationX, 0));
            configurator.AddExtensionAttribute(new Framework.DataObjects.IntField(ComponentModel.KeyLocationY, 0));
            configurator.AddExtensionAttribute(new Framework.DataObjects.IntField(ComponentModel.KeyIndex, 0));
            configurator.AddExtensionAttribute(new Framework.DataObjects.BooleanField(ComponentModel.KeyBreakpoint, false));
        }

        public static Point GetIconLocation(ScriptContent script, double x, double y, double incrementX, double incrementY)
        {
            // Steps both coordinates by their increments until the script has no icon at that
            // point. For example, start (100,100), step (20,20), with (100,100) and (120,120)
            // taken, gives (140,140).
            double locationX = x;
            double locationY = y;

            while (script.IsDefinedLocation(locationX, locationY))
            {
                locationX += incrementX;
                locationY += incrementY;
            }

            return new Point(locationX, locationY);
        }

        public static void CompileCondition(
            ComponentModel model,
            Condition condition,
            string modelKey,
            string implementationKey,
            string argKey,
            string argValueKey,
            Action callback = null
        )
        {
            // A null condition changes nothing, and the callback is not invoked.
            if (condition == null)
            {
                return;
            }

            List<string> args = new List<string>();
            List<string> argValues = new List<string>();

            // Argument i is always "target" + i. "compareTo" + i follows it only when
            // sub-condition i compares with a variable. For two sub-conditions where only the
            // second compares with a variable, this gives args [target0, target1, compareTo1] and
            // the matching values.
            for (int i = 0, size = condition.SubConditions.Count; i < size; i++)
            {
                SubCondition subCondition = condition.SubConditions[i];
                args.Add("target" + i);
                argValues.Add(subCondition.Target);

                if (subCondition.Method == Condition.CompareWithVariable)
                {
                    args.Add("compareTo" + i);
                    argValues.Add(subCondition.CompareTo);
                }
            }

            // The argument lists are written at once. The implementation and model fields, and
            // then the optional callback, are set only when the compile service calls back.
            model.Fields[argKey].Value = args;
            model.Fields[argValueKey].Value = argValues;

            IScriptService scriptService = model.DesignerContext.GetService<IScriptService>();

            scriptService.CompileConditinal(condition, (compileResult, serializeResult) =>
            {
                model.Fields[implementationKey].Value = compileResult;
                model.Fields[modelKey].Value = serializeResult;

                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// <paramref name="start"/> から <paramref name="end"/> の間のコンポーネントをドキュメント順序で取得します。
        /// </summary>
        /// <param name="start">始点。</param>
        /// <param name="end">終点。</param>
        /// <returns><paramref name="start"/> から <paramref name="end"/> の間のコンポーネント。</returns>
        public static ComponentModel[] GetComponentsBetween(ComponentModel start, ComponentModel end)
        {
            // Either endpoint may be null: a null start leaves only the backward walk (everything
            // before end), and a null end leaves only the forward walk. The endpoints are added
            // first and removed last, so they are never returned even if a walk reaches them. For
            // A→B→C with start A and end C, both walks find B and the result is {B}.
            var relatedComponentSet = new HashSet<ComponentModel>();

            if (start != null)
            {
                relatedComponentSet.Add(start);
            }
            if (end != null)
            {
                relatedComponentSet.Add(end);
            }

            foreach (ComponentModel component in GetComponentsBetween_forward(start, end))
            {
                relatedComponentSet.Add(component);
            }

            foreach (ComponentModel component in GetComponentsBetween_backward(start, end))
            {
                relatedComponentSet.Add(component);
            }

            if (relatedComponentSet.Contains(start)) relatedComponentSet.Remove(start);
            if (relatedComponentSet.Contains(end)) relatedComponentSet.Remove(end);

            return relatedComponentSet.ToArray();
        }

        public static ComponentModel[] GetAllComponentsBetweenOneWay(ComponentModel start, ComponentModel end)
        {
            // Uses only the forward walk. Brackets found on it are then expanded with the two-way
            // GetAllComponentsBetween. The endpoints are seeded into the set so they are not
            // expanded themselves.
            var relatedComponentSet = new HashSet<ComponentModel>();

            if (start != null)
            {
                relatedComponentSet.Add(start);
            }

            if (end != null)
            {
                relatedComponentSet.Add(end);
            }

            foreach (ComponentModel component in GetAllComponentsBetweenOneWay(start, end, relatedComponentSet))
            {
                relatedComponentSet.Add(component);
            }

            if (start != null) relatedComponentSet.Remove(start);
            if (end != null) relatedComponentSet.Remove(end);

            return relatedComponentSet.ToArray();
        }

        public static ComponentModel[] GetComponentsBetweenOneWay(ComponentModel start, ComponentModel end)
        {
            // Same as GetComponentsBetween without the backward walk, so a null start yields an
            // empty array.
            var relatedComponentSet = new HashSet<ComponentModel>();

            if (start != null)
            {
                relatedComponentSet.Add(start);
            }
            if (end != null)
            {
                relatedComponentSet.Add(end);
            }

            foreach (ComponentModel component in GetComponentsBetween_forward(start, end))
            {
                relatedComponentSet.Add(component);
            }

            if (start != null) relatedComponentSet.Remove(start);
            if (end != null) relatedComponentSet.Remove(end);

            return relatedComponentSet.ToArray();
        }

        public static ComponentModel GetAlternativeLinkPoint(ComponentModel comp)
        {
            //If the relationship is BracketEnd
            //It is assumed that only the Start locations can be displayed.
            //Forward those to their BracketStart Component.
            if (comp is BracketEndModel)
            {
                BracketEndModel end = (BracketEndModel)comp;
                BracketComponentModel start = end.StartModel;
                if (start.IsVisible)
                {
                    return start;
                }
            }

            //If the relate point is a point that cannot be displayed.
            //It reviews all comfornents from the bottom.
            //Returns Start if it is Bracket Start.
            foreach (ComponentModel model in GetComponentsBefore(comp))
            {
                if ((model is BracketComponentModel) && model.IsVisible)
                {
                    return model;
                }
            }

            return null;
        }

        public static ComponentModel[] GetAllComponentsAfter(ComponentModel start)
        {
            // Like GetComponentsAfter, but each bracket reached is expanded into its inner
            // components.
            return GetAllComponentsBetween(start, null);
        }

        private static ComponentModel[] GetComponentsBetween_forward(ComponentModel start, ComponentModel end)
        {
            // Each walk starts from a fresh visited set, so the forward and backward results are
            // gathered independently.
            return GetComponentsBetween(true, start, end, new HashSet<ComponentModel>());
        }

        private static ComponentModel[] GetComponentsBetween_backward(ComponentModel start, ComponentModel end)
        {
            return GetComponentsBetween(false, start, end, new HashSet<ComponentModel>());
        }

        private static ComponentModel[] GetComponentsBetween(bool forward, ComponentModel start, ComponentModel end,
            HashSet<ComponentModel> relatedComponentSet)
        {
            // The walk needs the endpoint it starts from; without one it returns an empty array.
            if (forward && start == null) return new ComponentModel[] { };
            if (!forward && end == null) return new ComponentModel[] { };

            foreach (var rm in forward ? start.OutputFlows : end.InputFlows)
            {
                // Only structure links are followed; other relation kinds do not define the order
                // of components.
                if (!rm.IsStructureLink) continue;

                var next = forward ? rm.ToModel : rm.FromModel;
                // Endpoints, dangling links and already visited components end this branch. The
                // visited set is what stops cycles.
                if (next == start || next == end || next == null || relatedComponentSet.Contains(next)) continue;

                // Forward, a bracket start is taken together with its end, and the walk continues
                // from the end. The bracket's interior is therefore not entered here; the "All"
                // variants add it later.
                if (forward && next is BracketComponentModel)
                {
                    var nextBracketStart = (BracketComponentModel)next;
                    relatedComponentSet.Add(nextBracketStart);

                    var nextBracketEnd = nextBracketStart.EndModel;
                    relatedComponentSet.Add(nextBracketEnd);

                    // The recursion gets a copy of the visited set, including the pair, so it
                    // cannot revisit them. Its results are merged back into this set.
                    var ignoreSet = new HashSet<ComponentModel>(relatedComponentSet);
                    ignoreSet.Add(nextBracketStart);
                    ignoreSet.Add(nextBracketEnd);

                    foreach (var component in GetComponentsBetween(forward, nextBracketEnd, end, ignoreSet))
                    {
                        relatedComponentSet.Add(component);
                    }
                }
                else if (!forward && next is BracketEndModel)
                {
                    var nextBracketEnd = (BracketEndModel)next;
                    relatedComponentSet.Add(nextBracketEnd);

                    var nextBracketStart = nextBracketEnd.StartModel;
                    relatedComponentSet.Add(nextBracketStart);

                    var ignoreSet = new HashSet<ComponentModel>(relatedComponentSet);
                    ignoreSet.Add(nextBracketStart);
                    ignoreSet.Add(nextBracketEnd);

                    foreach (var component in GetComponentsBetween(forward, start, nextBracketStart, ignoreSet))
                    {
                        relatedComponentSet.Add(component);
                    }
                }
                else
                {
                    var cantGoFurther = false;
                    // A component that lies past end (forward) or before start (backward) is
                    // outside the range, and that branch stops. The list is recomputed for each
                    // such link.
                    foreach (var link in forward ? GetComponentsAfter(end) : GetComponentsBefore(start))
                    {
                        if (next != link) continue;
                        cantGoFurther = true;
                        break;
                    }
                    if (cantGoFurther) continue;

                    relatedComponentSet.Add(next);

                    var ignoreSet = new HashSet<ComponentModel>(relatedComponentSet);
                    // Forward recursion continues from next toward end. Backward recursion
                    // continues from start toward next, whose input links are the ones walked.
                    foreach (var component in (forward
                        ? GetComponentsBetween(forward, next, end, ignoreSet)
                        : GetComponentsBetween(forward, start, next, ignoreSet)))
                    {
                        relatedComponentSet.Add(component);
                    }
                }
            }
            return relatedComponentSet.ToArray();
        }

        /// <summary>
        /// <paramref name="start"/> から終点までのコンポーネントをドキュメント順序で取得します。
        /// </summary>
        /// <param name="start">始点。</param>
        /// <returns><paramref name="start"/> からスクリプトの終点までのコンポーネント。</returns>
        public static ComponentModel[] GetComponentsAfter(ComponentModel start)
        {
            // With end null, the backward walk is empty, so this is everything reachable forward
            // from start, without start.
            return GetComponentsBetween(start, null);
        }

        public static ComponentModel[] GetComponentsBefore(ComponentModel start)
        {
            // The parameter is used as the end point: this returns everything reachable backward
            // from it.
            return GetComponentsBetween(null, start);
        }

        public static ComponentModel[] GetAllComponentsBetween(ComponentModel start, ComponentModel end)
        {
            // Same endpoint seeding and removal as GetComponentsBetween. Seeding also stops the
            // endpoints from being expanded as brackets.
            var relatedComponentSet = new HashSet<ComponentModel>();

            if (start != null)
            {
                relatedComponentSet.Add(start);
            }
            if (end != null)
            {
                relatedComponentSet.Add(end);
            }

            foreach (ComponentModel component in GetAllComponentsBetween(start, end, relatedComponentSet))
            {
                relatedComponentSet.Add(component);
            }

            if (start != null) relatedComponentSet.Remove(start);
            if (end != null) relatedComponentSet.Remove(end);

            return relatedComponentSet.ToArray();
        }

        /// <summary>
        /// <paramref name="components"/>の範囲内にある要素同士を結んでいるリレーションを抽出します。
        /// </summary>
        /// <param name="components">リレーションの抽出条件となる要素群。</param>
        public static RelationModel[] GetEnclosingLinks(ComponentModel[] components)
        {
            // A relation is kept when both of its ends are in components, and the HashSet drops
            // duplicates. For a bracket start, links into its end model from listed components are
            // also kept, even if the end model is not listed. For a memo, all of its output flows
            // are kept when the component with its AssociatedComponentId is listed.
            var relationSet = new HashSet<RelationModel>();

            foreach (var component in components)
            {
                foreach (var relation in component.OutputFlows)
                {
                    foreach (var c in components)
                    {
                        if (relation.ToModel == c)
                        {
                            relationSet.Add(relation);
                        }
                    }
                }
                if (component is BracketComponentModel)
                {
                    var bracket = (BracketComponentModel)component;
                    var bracketEnd = bracket.EndModel;
                    foreach (var relation in bracketEnd.InputFlows)
                    {
                        foreach (var c in components)
                        {
                            if (relation.FromModel == c)
                            {
                                relationSet.Add(relation);
                            }
                        }
                    }
                }
                if (component is MemoModel)
                {
                    var memo = (MemoModel)component;
                    var id = memo.AssociatedComponentId;
                    foreach (var relation in memo.OutputFlows)
                    {
                        foreach (var c in components)
                        {
                            if (c.ID == id)
                            {
                                relationSet.Add(relation);
                            }
                        }
                    }
                }
            }

            return relationSet.ToArray();
        }

        public static bool IsHtmlAdapter(DataProcessingCallComponentModel model)
        {
            // Exact, case-sensitive comparison of the module name.
            return model.ModuleName == "html_adapter";
        }

        public static bool IsSalesforceAdapter(DataProcessingCallComponentModel model)
        {
            // The pattern is not anchored, so it matches anywhere in the name; for example
            // "x_salesforce_bulk_adapter" matches. The match is case-sensitive.
            return Regex.IsMatch(model.ModuleName, "salesforce.*adapter");
        }

        public static string[] GetInputDataKeys(this ComponentModel component)
        {
            // Returns the ToName of each data flow that ends at this component, in relation order.
            // Requires the component to have a script.
            return component.Script.Relations.Children
                .Where(rel => rel.RelationType == RelationType.DataFlow && rel.ToID == component.ID)
                .Select(rel => rel.ToName).ToArray();
        }

        /// <summary>
        /// 構造を考慮し、循環参照が起きているかチェックする。
        /// </summary>
        /// <param name="parent">親となるComponentModel</param>
        /// <param name="child">子としてする配下のComponentModel</param>
        /// <returns>trueの場合循環参照が起きる</returns>
        public static bool IsInifiniteCirculation(ComponentModel parent, ComponentModel child)
        {
            // Only a bracket can enclose other components, so any other child cannot close a loop.
            // For a bracket child, the result is true when the parent already lies between the
            // child's start and end, meaning the parent would end up inside itself.
            if (!(child is BracketComponentModel))
            {
                return false;
            }

            var childBracketStart = (BracketComponentModel)child;
            var relatedComponentSet = GetComponentsBetween(childBracketStart, childBracketStart.EndModel);
            foreach (var component in relatedComponentSet)
            {
                if (component == parent)
                {
                    return true;
                }
            }

            return false;
        }

        private static ComponentModel[] GetAllComponentsBetweenOneWay(ComponentModel start, ComponentModel end,
            HashSet<ComponentModel> relatedComponentSet)
        {
            // Takes the forward-only components as templates, then expands the brackets among them
            // into the shared set.
            var templateComponents = GetComponentsBetweenOneWay(start, end);
            return GetComponentsBetweenRecursive(templateComponents, start, end, relatedComponentSet);
        }

        private static ComponentModel[] GetAllComponentsBetweenRecursive(ComponentModel[] models,
            ComponentModel start, ComponentModel end, HashSet<ComponentModel> relatedComponentSet)
        {
            foreach (ComponentModel component in models)
            {
                if (component is BracketComponentModel && !relatedComponentSet.Contains(component))
                {
                    var bracket = (BracketComponentModel)component;
                    var bracketEnd = bracket.EndModel;

                    var ignoreSet = new HashSet<ComponentModel>(relatedComponentSet);
                    ignoreSet.Add(bracket);
                    ignoreSet.Add(bracketEnd);

                    foreach (ComponentModel innerComponent in GetAllComponentsBetween(bracket, bracketEnd, ignoreSet))
                    {
                        relatedComponentSet.Add(innerComponent);
                    }
                }

                relatedComponentSet.Add(component);
            }

            return relatedComponentSet.ToArray();
        }

        private static ComponentModel[] GetAllComponentsBetween(ComponentModel start, ComponentModel end,
            HashSet<ComponentModel> relatedComponentSet)
        {
            // Takes the two-way components as templates, then expands the brackets among them into
            // the shared set.
            var templateComponents = GetComponentsBetween(start, end);
            return GetComponentsBetweenRecursive(templateComponents, start, end, relatedComponentSet);
        }

        private static ComponentModel[] GetComponentsBetweenRecursive(ComponentModel[] models,
            ComponentModel start, ComponentModel end, HashSet<ComponentModel> relatedComponentSet)
        {
            // The caller's set is changed in place and also returned. A bracket start not yet in
            // the set has its interior collected through GetAllComponentsBetween, which expands
            // nested brackets in turn. It gets a copy of the set that also holds the bracket pair,
            // so the pair is not expanded again.
            foreach (ComponentModel component in models)
            {
                if (component is BracketComponentModel && !relatedComponentSet.Contains(component))
                {
                    var bracket = (BracketComponentModel)component;
                    var bracketEnd = bracket.EndModel;

                    var ignoreSet = new HashSet<ComponentModel>(relatedComponentSet);
                    ignoreSet.Add(bracket);
                    ignoreSet.Add(bracketEnd);

                    foreach (ComponentModel innerComponent in GetAllComponentsBetween(bracket, bracketEnd, ignoreSet))
                    {
                        relatedComponentSet.Add(innerComponent);
                    }
                }

                relatedComponentSet.Add(component);
            }

            return relatedComponentSet.ToArray();
        }

        /// <summary>
        /// Receives each variable name from the parser, in the order reported. VariableNames
        /// returns a copy of the list.
        /// </summary>
        private class VariableParserHandler : VariableParser.HandlerAdapter
        {
            private readonly List<string> variableNameList = new List<string>();

            public string[] VariableNames
            {
                get { return this.variableNameList.ToArray(); }
            }

            public override void Variable(string name)
            {
                this.variableNameList.Add(name);
            }
        }
    }
}
