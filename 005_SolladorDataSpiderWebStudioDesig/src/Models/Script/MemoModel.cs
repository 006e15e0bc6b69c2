/*
 * Represents a memo note on the script canvas. Its size, text, minimized state, ARGB colours and
 * the id of one linked component are stored as named fields. It opts out of input process flows,
 * property configuration, property constraints, new-item dialogs, breakpoints and incoming memo
 * links. The link is tracked through relations: adding an output relation records its target id,
 * and removing one clears it. After a script loads, the recorded id is used to restore the link.
 * Removal is announced through the Removed event.
 */
using System;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class MemoModel : ComponentModel {
        public static readonly string KeyWidth = "width";
        public static readonly string KeyHeight = "height";
        public static readonly string KeyText = "text";
        public static readonly string KeyMinimized = "minimized";

        public static readonly string KeyForegroundA = "foregroundA";
        public static readonly string KeyForegroundR = "foregroundR";
        public static readonly string KeyForegroundG = "foregroundG";
        public static readonly string KeyForegroundB = "foregroundB";

        public static readonly string KeyBackgroundA = "backgroundA";
        public static readonly string KeyBackgroundR = "backgroundR";
        public static readonly string KeyBackgroundG = "backgroundG";
        public static readonly string KeyBackgroundB = "backgroundB";

        public static readonly string KeyAssociatedComponent = "associatedComponent";

        /// <summary>
        /// Starts with an empty delegate so OnRemoved can raise it without a null check when nobody
        /// has subscribed.
        /// </summary>
        public event EventHandler Removed = delegate { };

        public MemoModel(DesignerContext context, ScriptContent script, string id) : base(context, script, id) {
            // Assigned after the base constructor runs, so this name wins over any name the base
            // set.
            ComponentName = "CommentComponent";
        }

        public override bool SupportsInputProcessFlow {
            get {
                return false;
            }
        }

        public override bool SupportsPropertyConfigurator {
            get {
                return false;
            }
        }

        public override bool HasPropertyConstraints {
            get {
                return false;
            }
        }

        public override bool SupportsNewDialogConfiguration {
            get {
                return false;
            }
        }

        public override bool SupportsBreakpoint {
            get {
                return false;
            }
        }

        public override bool SupportsInputMemoLink {
            get {
                return false;
            }
        }

        public override string HelpContentId {
            get { return "adapter.basic.memo"; }
        }

        /// <summary>
        /// Stored as int: the setter truncates toward zero, so 130.7 is saved as 130, and the
        /// getter returns 130.0.
        /// </summary>
        public double Width {
            get {
                return (int)Fields[KeyWidth].Value;
            }

            set {
                Fields[KeyWidth].Value = (int)value;
            }
        }

        public double Height {
            get {
                return (int)Fields[KeyHeight].Value;
            }

            set {
                Fields[KeyHeight].Value = (int)value;
            }
        }

        public string Text {
            get {
                return (string)Fields[KeyText].Value;
            }

            set {
                Fields[KeyText].Value = value;
            }
        }

        public bool IsMinimized {
            get {
                return (bool)Fields[KeyMinimized].Value;
            }

            set {
                Fields[KeyMinimized].Value = value;
            }
        }

        /// <summary>
        /// Colour channels are stored as int. The byte cast keeps only the low 8 bits in an
        /// unchecked context, so a stored 256 would read back as 0.
        /// </summary>
        public byte ForegroundA {
            get {
                return (byte)(int)Fields[KeyForegroundA].Value;
            }

            set {
                Fields[KeyForegroundA].Value = (int)value;
            }
        }

        public byte ForegroundR {
            get {
                return (byte)(int)Fields[KeyForegroundR].Value;
            }

            set {
                Fields[KeyForegroundR].Value = (int)value;
            }
        }

        public byte ForegroundG {
            get {
                return (byte)(int)Fields[KeyForegroundG].Value;
            }

            set {
                Fields[KeyForegroundG].Value = (int)value;
            }
        }

        public byte ForegroundB {
            get {
                return (byte)(int)Fields[KeyForegroundB].Value;
            }

            set {
                Fields[KeyForegroundB].Value = (int)value;
            }
        }

        public byte BackgroundA {
            get {
                return (byte)(int)Fields[KeyBackgroundA].Value;
            }

            set {
                Fields[KeyBackgroundA].Value = (int)value;
            }
        }

        public byte BackgroundR {
            get {
                return (byte)(int)Fields[KeyBackgroundR].Value;
            }

            set {
                Fields[KeyBackgroundR].Value = (int)value;
            }
        }

        public byte BackgroundG {
            get {
                return (byte)(int)Fields[KeyBackgroundG].Value;
            }

            set {
                Fields[KeyBackgroundG].Value = (int)value;
            }
        }

        public byte BackgroundB {
            get {
                return (byte)(int)Fields[KeyBackgroundB].Value;
            }

            set {
                Fields[KeyBackgroundB].Value = (int)value;
            }
        }

        public string AssociatedComponentId {
            get { return (string)Fields[KeyAssociatedComponent].Value; }
            set { Fields[KeyAssociatedComponent].Value = value; }
        }

        /// <summary>
        /// Defaults give a 125 by 125 memo with empty text and no associated component. It is not
        /// minimized, and both colours have alpha 255, with foreground 0,0,0 and background
        /// 255,255,255.
        /// </summary>
        protected override void Initialize() {
            base.Initialize();
            AddField(new IntField(KeyWidth, 125));
            AddField(new IntField(KeyHeight, 125));
            AddField(new StringField(KeyText, string.Empty));
            AddField(new BooleanField(KeyMinimized, false));
            AddField(new IntField(KeyForegroundA, 255));
            AddField(new IntField(KeyForegroundR, 0));
            AddField(new IntField(KeyForegroundG, 0));
            AddField(new IntField(KeyForegroundB, 0));
            AddField(new IntField(KeyBackgroundA, 255));
            AddField(new IntField(KeyBackgroundR, 255));
            AddField(new IntField(KeyBackgroundG, 255));
            AddField(new IntField(KeyBackgroundB, 255));
            AddField(new StringField(KeyAssociatedComponent, string.Empty));
        }

        public override ComponentModel Copy(ScriptContent script) {
            ComponentModel clone = base.Copy(script);
            MemoModel memoModel = (MemoModel)clone;
            // The clone's Removed handlers are replaced with an empty one, so removing the copy
            // notifies only listeners attached to the copy.
            memoModel.Removed = delegate { };

            return clone;
        }

        /// <summary>
        /// Does not call the base; it only raises Removed with empty event args.
        /// </summary>
        public override void OnRemoved(ScriptContent parentScript) {
            Removed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Looks up the component whose ID equals the stored AssociatedComponentId and re-creates
        /// the memo link. When the id is empty or matches no component, FirstOrDefault yields null
        /// and no link is made.
        /// </summary>
        public override void PostProcessScriptLoading() {
            base.PostProcessScriptLoading();

            // Restores associated relation
            ComponentModel component = Script.Components.Children.FirstOrDefault(aComponent => aComponent.ID == AssociatedComponentId);

            if(component != null) {
                Script.AddMemoLink(this, component);
            }
        }

        public override void OnOutputRelationAdded(ScriptContent parentScript, RelationModel relation) {
            base.OnOutputRelationAdded(parentScript, relation);

            // Only one association is kept: a later output relation overwrites the id with its own
            // ToID.
            AssociatedComponentId = relation.ToID;
        }

        public override void OnOutputRelationRemoved(ScriptContent parentScript, RelationModel relation) {
            base.OnOutputRelationRemoved(parentScript, relation);

            // Clears the id whichever relation was removed.
            AssociatedComponentId = string.Empty;
        }
    }
}
