/*
 * Keeps all user-defined part definitions of a project as children of a container model, together
 * with two parallel string lists of group names and group comments. Adding a definition hooks its
 * ModifiedChanged event, so each change to modified sends an update through the script service.
 * Removing a definition sends a removal request and unhooks it. These listeners are attached in
 * Initialize and detached in OnDispose. Group operations keep the two lists aligned by index, and
 * renaming or removing a group also moves or removes the definitions that carry that group name.
 */
using System.Linq;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.Framework.DataObjects;
using System;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Designer.Services;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic
{
    /// <summary>
    /// ユーザ定義の部品の定義のすべての定義リスト
    /// </summary>
    public class CustomLogicDefinitions : ContainerModel<CustomLogicDefinition>
    {
        public const string KeyGroups = "groups";
        public const string KeyGroupComments = "groupComments";

        /// <summary>
        /// プロジェクトモデルの参照
        /// </summary>
        private readonly ProjectModel project;

        /// <summary>
        /// ユーザ定義の部品のグループ名一覧
        /// </summary>
        private StringListField groups
        {
            get { return (StringListField)Fields[KeyGroups]; }
        }

        /// <summary>
        /// ユーザ定義の部品のグループのコメント一覧
        /// </summary>
        private StringListField groupComments
        {
            get { return (StringListField)Fields[KeyGroupComments]; }
        }

        /// <summary>
        /// ユーザ定義の部品のグループ名が変更されたときに発行されるイベント
        /// </summary>
        public event ValueChangedEventHandler<string> GroupNameChanged = delegate { };

        /// <summary>
        /// ユーザ定義の部品のグループが追加されたときに発行されるイベント
        /// </summary>
        public event EventHandler<ListFieldValueChangedEventArgs> GroupAdded = delegate { };

        /// <summary>
        /// ユーザ定義の部品のグループが削除されたときに発行されるイベント
        /// </summary>
        public event EventHandler<ListFieldValueChangedEventArgs> GroupRemoved = delegate { };

        /// <summary>
        /// The project is used to look up the script service and is given to each definition
        /// created here.
        /// </summary>
        public CustomLogicDefinitions(ProjectModel project)
        {
            this.project = project;
        }

        /// <summary>
        /// プロジェクトモデルの参照を返す
        /// </summary>
        public ProjectModel Project { get { return project; } }

        protected override void Initialize()
        {
            StringListField groupsField = new StringListField(KeyGroups);
            AddField(groupsField);
            // The list field's Added and Removed events are forwarded as GroupAdded and
            // GroupRemoved; those events start with empty delegates, so raising them needs no null
            // check.
            groupsField.Added += (s, e) => GroupAdded(s, e);
            groupsField.Removed += (s, e) => GroupRemoved(s, e);

            // The comments list has no forwarded events; AddGroup adds to it before adding to
            // groups, so when GroupAdded fires, the comment at that index already exists.
            AddField(new StringListField(KeyGroupComments));

            // WebStudioで作成+変更した場合DBに伝えるためのリスナ
            ChildModelAdded += OnDefinitionAdded;

            // WebStudioで削除した場合DBに伝えるためのリスナ
            ChildModelRemoved += OnDefinitionRemoved;
        }

        public override void OnDispose()
        {
            ChildModelAdded -= OnDefinitionAdded;
            ChildModelRemoved -= OnDefinitionRemoved;
            base.OnDispose();
        }

        #region リスナ
        /// <summary>
        /// ユーザ定義の部品の定義に変更があったときのリスナ
        /// </summary>
        private void OnDefinitionChanged(object sender, ModifiedChangedEventArgs e)
        {
            // Only the change to modified sends an update; null is passed as the last argument of
            // the asynchronous call.
            if (e.IsModified)
            {
                var changedDefinition = (CustomLogicDefinition)sender;
                var scriptService = project.DesignerContext.GetService<IScriptService>();
                scriptService.UpdateCustomLogicDefinitionAsync(changedDefinition.Project, changedDefinition.ID, null);
            }
        }

        /// <summary>
        /// ユーザ定義の部品の定義を追加したときのリスナ
        /// </summary>
        private void OnDefinitionAdded(object sender, ContainerModelEventArgs<CustomLogicDefinition> e)
        {
            // This is the only place OnDefinitionChanged is attached, so only definitions added to
            // this container report changes.
            e.Target.ModifiedChanged += OnDefinitionChanged;
        }

        /// <summary>
        /// ユーザ定義の部品の定義を削除したときのリスナ
        /// </summary>
        private void OnDefinitionRemoved(object sender, ContainerModelEventArgs<CustomLogicDefinition> e)
        {
            var scriptService = project.DesignerContext.GetService<IScriptService>();
            // The removal request is sent before the definition's change listener is detached.
            scriptService.RemoveCustomLogicDefinitionAsync(e.Target.Project, e.Target.ID, null);

            e.Target.ModifiedChanged -= OnDefinitionChanged;
        }
        #endregion

        // ユーザ定義の部品の定義を取得
        public CustomLogicDefinition GetDefinition(string name, string groupName = "")
        {
            // Name and group must both match; when several children match, the first one is
            // returned.
            return Children.FirstOrDefault(child => child.Name == name && child.Group == groupName);
        }

        // ユーザ定義の部品の定義をIDで取得
        public CustomLogicDefinition GetDefinitionByID(string id)
        {
            // Returns null when no child has the ID; CustomLogicConfigurator treats that null as
            // an error.
            return Children.FirstOrDefault(child => child.ID == id);
        }

        /// <summary>
        /// 新しい名前のユーザ定義の部品の定義を作成します
        /// </summary>
        public CustomLogicDefinition CreateDefinition(string name, string comment = "", string groupName = "", string id = null)
        {
            // The new definition belongs to this container's project; a null id is passed on to
            // the definition unchanged.
            var definition = new CustomLogicDefinition(project, name, id)
            {
                Comment = comment,
                Group = groupName
            };

            AddDefinition(definition);

            return definition;
        }

        // ユーザ定義の部品の定義を追加
        private void AddDefinition(CustomLogicDefinition definition)
        {
            Add(definition);
        }

        // ユーザ定義の部品の定義を削除
        public void RemoveDefinition(CustomLogicDefinition definition)
        {
            Remove(definition);
        }

        // ユーザ定義の部品の定義のグループを追加
        public void AddGroup(string groupName, string comment = "")
        {
            // The comment is added first so that the entries at index i of both lists stay paired.
            groupComments.AddEntry(comment);
            groups.AddEntry(groupName);
        }

        // ユーザ定義の部品の定義のグループを削除
        public void RemoveGroup(string groupName)
        {
            // グループに含まれるユーザ定義の部品の削除
            var removedDefinitions = GetDefinitionsByGroup(groupName);
            // GetDefinitionsByGroup returns an array, so removing children inside this loop does
            // not change the collection being enumerated; each removal goes through
            // OnDefinitionRemoved.
            foreach (var definition in removedDefinitions)
            {
                RemoveDefinition(definition);
            }

            // 名前の配列から削除
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i] == groupName)
                {
                    // The comment is removed at the same index before the name, so the two lists
                    // stay paired.
                    groupComments.RemoveAt(i);
                    groups.RemoveAt(i);
                }
            }
        }

        // ユーザ定義の部品の定義のグループ
        public CustomLogicDefinition[] GetDefinitionsByGroup(string group = "")
        {
            // Returns a snapshot array rather than a live query.
            return Children.Where(child => child.Group == group).ToArray();
        }

        // ユーザ定義の部品の定義のグループ名前の改名
        public void RenameGroup(string orgName, string newName, string comment = null)
        {
            // Only the first entry with this name is renamed; an unknown name returns with nothing
            // changed.
            var index = groups.IndexOf(orgName);
            if (index < 0)
            {
                return;
            }

            groups[index] = newName;

            // A null comment keeps the existing comment, while any other value, including an empty
            // string, replaces it.
            if (comment != null)
            {
                groupComments[index] = comment;
            }

            // When the name is unchanged, only the comment may have been updated; no definition is
            // touched and GroupNameChanged is not raised.
            if (orgName == newName)
            {
                return;
            }
            foreach (var definition in GetDefinitionsByGroup(orgName))
            {
                definition.Group = newName;
            }
            // Raised after the definitions are moved; for example, renaming "A" to "B" first sets
            // every definition in group "A" to "B", then raises the event with "A" and "B".
            GroupNameChanged(this, new ValueChangedEventArgs<string>(orgName, newName));
        }

        // ユーザ定義の部品の定義のグループ情報を返す
        public GroupDefinition[] Groups
        {
            get
            {
                // Built anew on each read by pairing the two lists by index; changing the returned
                // objects does not change the stored lists.
                var members = new GroupDefinition[groups.Count];
                for (int i = 0; i < members.Length; i++)
                {
                    members[i] = new GroupDefinition(groups[i], groupComments[i]);
                }
                return members;
            }
        }

        /// <summary>
        /// 定義および名前リストをクリアする。
        /// </summary>
        public void ClearDefinitionsAndGroups()
        {
            // The definitions are cleared first, then the group names and comments.
            base.Clear();
            groups.Clear();
            groupComments.Clear();
        }
    }


    /// <summary>
    /// ユーザ定義の部品のグループ名とコメントの組です。
    /// </summary>
    public class GroupDefinition : NamedObject
    {
        /// <summary>
        /// A plain holder of a group name and its comment, as returned by
        /// CustomLogicDefinitions.Groups.
        /// </summary>
        private string name;
        private string comment;

        public GroupDefinition(string name, string comment)
        {
            this.name = name;
            this.comment = comment;
        }

        /// <summary>
        /// グループ名を取得・設定します
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// コメントを取得・設定します
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }
    }

}
