/*
 * Builds and maintains the icon model for a user-defined part placed in a mapping.
 * CreateLogicModel gives the icon a single definitionId property and registers a listener on it,
 * so that ConfigureInputTypes runs each time that value changes. ConfigureInputTypes looks the ID
 * up in the project's CustomLogicDefinitions, sets the error flag, display name and String input
 * types, and subscribes to the found definition's input handlers and modification state. A
 * ConditionalWeakTable keyed by icon keeps a detach action, so that each run first removes the
 * previous run's subscriptions. GetDefinitionId and SetDefinitionId read and write the same
 * property the listener watches.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic
{
    /// <summary>
    /// ユーザ定義の部品のアイコンを作成・構成する Configurator
    /// </summary>
    public class CustomLogicConfigurator : LogicConfigurator
    {
        /// <summary>
        /// ユーザ定義の部品のアイコン画像
        /// </summary>
        public static readonly Uri CustomLogicIconImageUri = new Uri("/WebStudio.Mapper;component/Images/UserDefinedIcon.png", UriKind.Relative);

        /// <summary>
        /// ユーザ定義の部品のクラス名
        /// </summary>
        public static readonly string CustomLogicClassName = "com.sollador.ds.mapper.model.CustomLogicIcon";

        /// <summary>
        /// Key of the only property each icon carries; its value is the ID of the definition the
        /// icon refers to.
        /// </summary>
        public const string KeyDefinitionId = "definitionId";

        /// <summary>
        /// Detaches, for each icon, the handlers that its last ConfigureInputTypes attached.
        /// </summary>
        private static readonly ConditionalWeakTable<LogicModel, Action> detachHandlers = new ConditionalWeakTable<LogicModel, Action>();

        /// <summary>
        /// A null id uses the LogicModel constructor without an id; otherwise the given id is
        /// passed on.
        /// </summary>
        public LogicModel CreateLogicModel(MappingDocumentModel mapping, string id)
        {
            // Custom logic cannot be placed in a custom logic mapping, so creation fails with
            // ArgumentException before any model is built.
            if (mapping.MappingType == Designer.Models.Script.MappingType.CustomLogic)
            {
                throw new ArgumentException(Resources.Mapper.CustomLogicStrings.ConfiguratorCantPutCustomLogicError);
            }

            // デフォルトのLogicModel設定
            LogicModel logicModel = (id == null) ? new LogicModel(mapping, false) : new LogicModel(mapping, id, false);

            logicModel.ImageUri = CustomLogicIconImageUri;
            logicModel.DisplayName = Resources.Mapper.CustomLogicStrings.ConfiguratorDisplayName;
            logicModel.Description = Resources.Mapper.CustomLogicStrings.ConfiguratorDesciption;
            logicModel.ClassName = CustomLogicClassName;
            // The icon starts with no inputs; they are filled in only when ConfigureInputTypes
            // finds a definition.
            logicModel.InputTypes = new HandlerType[] { };
            logicModel.OutputType = HandlerType.String;

            // アイコンの詳細プロパティを定義
            SimpleProperty definitionIdLogicProperty = new SimpleProperty(KeyDefinitionId, "");
            logicModel.Properties = new Property[] { definitionIdLogicProperty };

            // 変更通知リスナーを登録
            definitionIdLogicProperty.PropertyValueChanged += (s, e) => ConfigureInputTypes(logicModel);

            // The listener captures this logicModel, so every later change of the definitionId
            // value reconfigures this icon; nothing is configured here, so InputTypes stays empty
            // until that first change.
            return logicModel;
        }

        /// <summary>
        /// Returns the same static URI that CreateLogicModel assigns to each icon.
        /// </summary>
        public System.Uri ImageUri
        {
            get { return CustomLogicIconImageUri; }
        }

        /// <summary>
        /// Returns the same class name that CreateLogicModel assigns and IsCustomLogic compares
        /// against.
        /// </summary>
        public string ClassName
        {
            get { return CustomLogicClassName; }
        }

        /// <summary>
        /// 初期化動作がある場合trueを返す、なければfalse
        /// </summary>
        public bool IsLoading { get { return false; } }

        /// <summary>
        /// 初期化動作を行う場合に放つイベント
        /// </summary>
        public event EventHandler Loaded;

        /// <summary>
        /// Runs each time the definitionId property changes; the handlers the previous run attached
        /// to the definition and its container are detached first.
        /// </summary>
        public void ConfigureInputTypes(LogicModel logicModel)
        {
            // Same guard as in CreateLogicModel, repeated here because this method also runs from
            // the change listener.
            if (logicModel.MappingDocumentModel.MappingType == Designer.Models.Script.MappingType.CustomLogic)
            {
                throw new ArgumentException(Resources.Mapper.CustomLogicStrings.ConfiguratorCantConfigureCustomLogicError);
            }

            // The cast throws InvalidCastException if the project's definitions container is of
            // another type.
            var definitions = (CustomLogicDefinitions)logicModel.MappingDocumentModel.Project.CustomLogicDefinitions;
            // GetDefinitionByID returns null when no definition has this ID, which leads to the
            // error branch below.
            var definition = definitions.GetDefinitionByID(GetDefinitionId(logicModel));
            Action detach;
            // Without this step, each ID change would leave the old handlers on the previously
            // referenced definition, and edits to that definition would still change this icon.
            if (detachHandlers.TryGetValue(logicModel, out detach))
            {
                detach();
            }
            // Declared here as null so the detach closure can unsubscribe them; in the error
            // branch they stay null and the detach action skips them because definition is null.
            ContainerModelHandler<CustomLogicHandlerModel> handlerAdded = null, handlerRemoved = null;
            EventHandler<ModifiedChangedEventArgs> modifiedChanged = null;

            // CastomLogicDefinitionがある場合
            if (definition != null)
            {
                logicModel.HasError = false;
                // Example: a definition comment "Sum" yields the base display name followed by
                // "(Sum)"; a null or empty comment leaves only the base name.
                logicModel.DisplayName = Resources.Mapper.CustomLogicStrings.ConfiguratorDisplayName + (string.IsNullOrEmpty(definition.Comment) ? "" : "(" + definition.Comment + ")");
                // One String input per input handler of the definition's mapping; for example,
                // three handlers give three String inputs.
                logicModel.InputTypes = definition.Mapping.InputHandlers.Children.Convert(handler => HandlerType.String);

                // 入力マッピングに変更があった場合、デザインを更新
                // NOTE: 実装を見ると最もシンプルだったので、現状 definition.Mapping.InputHandlers で更新を見ている
                //       しかしデザイナ/ロジックの更新指針を統一させる場合には、見なおした方がよいだろう
                definition.Mapping.InputHandlers.ChildModelAdded += handlerAdded = (s, e) => logicModel.InputTypes = definition.Mapping.InputHandlers.Children.Convert(handler => HandlerType.String);
                // An added handler rebuilds the whole input list, while a removal drops only the
                // input at e.Index through RemoveInputHandler.
                definition.Mapping.InputHandlers.ChildModelRemoved += handlerRemoved = (s, e) => logicModel.RemoveInputHandler(e.Index);
                // Only a change to modified is passed on; when the definition becomes unmodified,
                // the icon's flag is left as it is.
                definition.ModifiedChanged += modifiedChanged = (s, e) =>
                {
                    if (e.IsModified)
                    {
                        logicModel.IsModified = true;
                    }
                };

            // CastomLogicDefinitionがない場合
            }
            else
            {
                // Display name and input types keep whatever values they held before; only the
                // error flag is set.
                logicModel.HasError = true;
            }

            // モデルの削除を検知したらアイコンに HasError を立てる
            ContainerModelHandler<CustomLogicDefinition> definitionRemoved = (s, e) =>
            {
                // Compared with the ID the icon holds when the definition goes, so a definition
                // the icon has since left does not mark it.
                if (e.Target.ID == GetDefinitionId(logicModel))
                {
                    logicModel.HasError = true;
                    logicModel.IsModified = true;
                }
            };
            // Subscribed in both branches, so an icon whose definition was found is flagged once
            // that definition is later removed.
            definitions.ChildModelRemoved += definitionRemoved;
            // AddOrUpdate replaces this icon's previous detach action, which the next run or ID
            // change will call.
            detachHandlers.AddOrUpdate(logicModel, () =>
            {
                definitions.ChildModelRemoved -= definitionRemoved;
                if (definition != null)
                {
                    definition.Mapping.InputHandlers.ChildModelAdded -= handlerAdded;
                    definition.Mapping.InputHandlers.ChildModelRemoved -= handlerRemoved;
                    definition.ModifiedChanged -= modifiedChanged;
                }
            });
        }

        /// <summary>
        /// ユーザ定義の部品ID取得
        /// </summary>
        /// <param name="logicModel"></param>
        /// <returns>ユーザ定義の部品ID</returns>
        public static string GetDefinitionId(LogicModel logicModel)
        {
            // Asserts that the property exists and is a SimpleProperty, which is the shape
            // CreateLogicModel gives.
            var logic_property = logicModel.GetProperty(KeyDefinitionId);
            Assert.NotNull(logic_property, "LogicModel.Fields[\"definitionId\"]");
            Assert.IsTrue(logic_property is SimpleProperty, "definitionIdis SimpleProperty");
            return ((SimpleProperty)logic_property).Value;
        }

        /// <summary>
        /// ユーザ定義の部品ID設定
        /// </summary>
        /// <param name="logicModel"></param>
        /// <param name="definitionId">ユーザ定義の部品ID</param>
        public static void SetDefinitionId(LogicModel logicModel, string definitionId)
        {
            // Same assertions as GetDefinitionId; the value written here is the one the change
            // listener from CreateLogicModel watches.
            var logic_property = logicModel.GetProperty(KeyDefinitionId);
            Assert.NotNull(logic_property, "LogicModel.Fields[\"definitionId\"]");
            Assert.IsTrue(logic_property is SimpleProperty, "definitionIdis SimpleProperty");
            ((SimpleProperty)logic_property).Value = definitionId;
        }

        /// <summary>
        /// 渡されたモデルがCustomLogicか
        /// </summary>
        public static bool IsCustomLogic(LogicModel logicModel)
        {
            // Identification is by class name alone, so any LogicModel carrying this ClassName
            // counts as custom logic.
            return logicModel.ClassName == CustomLogicClassName;
        }
    }
}
