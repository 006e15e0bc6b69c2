/*
 * Holds one script's metadata as named fields of the base data model: name, version, commit and
 * conflict flags, and last-modified time. It also keeps in-memory status flags (loading, editing,
 * locked, error, index) that raise an event when set. NewScript builds the ScriptContent and links
 * its modified and error state back to this model. A rename made after loading, while attached to
 * a project, is broadcast to every loaded script content in that project. Unless the old name was
 * empty, the new name is then sent to the script service.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class ScriptModel : DataModel, NamedObject
    {
        #region [ field ]

        private readonly DesignerContext context;
        private ProjectModel project;
        /// <summary>
        /// The index starts at this value until a caller assigns one.
        /// </summary>
        public static readonly int IndexDefaultValue = -1;
        public static readonly string VersionDefaultValue = "";
        /// <summary>
        /// Keys register the fields in Initialize and look them up in the property accessors, which
        /// cast by key, so each key's field type must match its cast.
        /// </summary>
        public static readonly string KeyName = "Name";
        public static readonly string KeyIndex = "Index";
        public static readonly string KeyVersion = "Version";
        public static readonly string KeyIsNotCommitted = "IsNotCommitted";
        public static readonly string KeyIsConflicting = "IsConflicting";
        public static readonly string KeyLastModified = "LastModified";

        private int index = IndexDefaultValue;
        /// <summary>
        /// Starts true, so the name handler ignores every rename until something sets IsLoading to
        /// false.
        /// </summary>
        private bool isLoading = true;
        private bool isLocked = false;
        private bool hasError = false;
        private bool isEditing = false;
        private ScriptContent scriptContent;

        #endregion

        #region [ event ]

        /// <summary>
        /// Empty delegates let every Invoke below run without a null check; OnDispose resets them
        /// the same way to drop subscribers.
        /// </summary>
        public event EventHandler<EventArgs<ScriptContent>> ScriptCreated = delegate { };
        public event EventHandler LoadingStatusChanged = delegate { };
        public event EventHandler EditingStatusChanged = delegate { };
        public event EventHandler LockStatusChanged = delegate { };
        public event EventHandler IndexChanged = delegate { };
        public event EventHandler<EventArgs<bool>> HasErrorChanged = delegate { };

        #endregion

        public ScriptModel(DesignerContext context)
            : this(context, null)
        {
        }

        /// <summary>
        /// The one-argument constructor passes a null id to the base.
        /// </summary>
        public ScriptModel(DesignerContext context, string id)
            : base(id)
        {
            Assert.NotNull(context, "DesignerContext");
            this.context = context;
        }

        protected override void Initialize()
        {
            AddField(new StringField(KeyName, ""));
            AddField(new StringField(KeyVersion, VersionDefaultValue));
            AddField(new BooleanField(KeyIsNotCommitted, false));
            AddField(new BooleanField(KeyIsConflicting, false));
            AddField(new DateTimeField(KeyLastModified, 0));

            // Pushes the model's modified flag into the content; the handler attached in NewScript
            // pushes the other way, so the two flags follow each other.
            ModifiedChanged += delegate(object s, ModifiedChangedEventArgs e)
            {
                if (scriptContent != null)
                {
                    scriptContent.IsModified = e.IsModified;
                }
            };

            //Name
            Fields[KeyName].FieldValueChanged += delegate(IField s, FieldValueChangedEventArgs e)
            {
                // Renames made during loading, or while no project is attached, are neither
                // broadcast nor saved.
                if (IsLoading) return;
                if (Project == null) return;

                // Every script in the project, including this one, is notified, but only if its
                // content exists and has loaded its container models. For a rename from A to B,
                // each qualifying content receives this script's content with old name A and new
                // name B.
                foreach (var script in Project.Scripts)
                {
                    if (script.ScriptContent != null && script.ScriptContent.ContainerModelsLoaded)
                    {
                        script.ScriptContent.OnDesignerEvent(this, new ScriptNameChangeEventArgs(ScriptContent, (string)e.OldValue, (string)e.NewValue));
                    }
                }

                // An empty old name means the name is being set for the first time, so only the
                // broadcast above happens and the service is not called.
                if (string.IsNullOrEmpty((string)e.OldValue))
                {
                    return;
                }
                // Sends the new name, with null as the third argument, to the script service for
                // this script.
                context.GetService<IScriptService>().UpdateScriptPropertyAsync(this, (string)e.NewValue, null);
            };
        }

        public override void OnDispose()
        {
            base.OnDispose();

            ScriptCreated = delegate { };
            LoadingStatusChanged = delegate { };
            EditingStatusChanged = delegate { };
            LockStatusChanged = delegate { };
            IndexChanged = delegate { };
            HasErrorChanged = delegate { };
            // Content created by NewScript is disposed with the model.
            if (scriptContent != null) scriptContent.Dispose();
            GC.SuppressFinalize(this);
        }

        public string Name
        {
            get { return ((StringField)Fields[KeyName]).TypedValue; }
            set { Fields[KeyName].Value = value; }
        }

        public int Index
        {
            get { return index; }
            set 
            { 
                // IndexChanged is raised only on a real change; setting 3 when the index is
                // already 3 raises nothing.
                int oldValue = index;
                index = value;

                if (oldValue != value)
                {
                    IndexChanged.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public ProjectModel Project
        {
            get { return project; }
            set { project = value; }
        }

        public string Version
        {
            get { return ((StringField)Fields[KeyVersion]).TypedValue; }
            set { Fields[KeyVersion].Value = value; }
        }

        public bool IsNotCommitted
        {
            get { return ((BooleanField)Fields[KeyIsNotCommitted]).TypedValue; }
            set { Fields[KeyIsNotCommitted].Value = value; }
        }

        public bool IsConflicting
        {
            get { return ((BooleanField)Fields[KeyIsConflicting]).TypedValue; }
            set { Fields[KeyIsConflicting].Value = value; }
        }


        public bool IsLocked
        {
            get { return isLocked; }
            set 
            { 
                // Unlike Index, this setter and those of HasError, IsLoading and IsEditing raise
                // their event on every set, even when the value is unchanged.
                isLocked = value;
                LockStatusChanged.Invoke(this, EventArgs.Empty);
            }
        }

        public bool HasError
        {
            get { return hasError; }
            set
            {
                hasError = value;
                // The event argument carries the new flag value, so handlers need not read it
                // back.
                HasErrorChanged.Invoke(this, new EventArgs<bool>(value));
            }
        }

        public DateTime LastModified
        {
            get { return ((DateTimeField)Fields[KeyLastModified]).TypedValue; }
            set { Fields[KeyLastModified].Value = value; }
        }

        public ScriptContent ScriptContent
        {
            // Stays null until NewScript is called.
            get { return scriptContent; }
        }

        public string ContentXml { get; set; }

        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                LoadingStatusChanged.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsEditing
        {
            get { return isEditing; }
            set
            {
                isEditing = value;
                EditingStatusChanged.Invoke(this, EventArgs.Empty);
            }
        }

        public LockInfo LockInfo { get; set; }

        public override string ToString()
        {
            return Name;
        }

        public bool IsNew
        {
            // True while Version still equals its default, which is the value Initialize gives it.
            get { return Version == VersionDefaultValue; }
        }

        #region [ public method ]

        public ScriptContent NewScript()
        {
            // Each call builds a fresh content bound to this model and replaces the field's
            // reference.
            scriptContent = new ScriptContent(context, this);
            scriptContent.ModifiedChanged += delegate(object s, ModifiedChangedEventArgs e)
            {
                IsModified = e.IsModified;
            };
            scriptContent.HasErrorChanged += delegate(object s, EventArgs<bool> e)
            {
                HasError = e.Arg;
            };
            // Raised only after both handlers are attached, so subscribers receive content that is
            // already linked to this model.
            ScriptCreated.Invoke(this, new EventArgs<ScriptContent>(scriptContent));
            return scriptContent;
        }
        #endregion
    }
}
