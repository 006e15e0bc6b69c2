/*
 * Builds and recognises the FieldConstraint descriptions that drive property editor widgets. Each
 * Create method constructs a constraint tagged with a Java class name constant and fills in common
 * defaults through SetupPropertyConstraint. It then adds the values specific to its kind,
 * sometimes through a Setup helper that layers on top of those defaults. The Is methods classify
 * an existing constraint by comparing its JavaClassName, and for comboboxes also its style,
 * against the same constants. A constraint built here is therefore recognised by the matching Is
 * method only while both sides use identical strings.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
	public static class FieldConstraintUtil
	{
		/// <summary>
		/// Class-name tags that identify each constraint kind; String.Equals compares them
		/// ordinally and case-sensitively, so any difference in spelling or case makes the Is
		/// methods miss a constraint built elsewhere.
		/// </summary>
		private const String FILLIN_CLASS = "com.sollador.ds.common.spi.constraint.Fillin";
		private const String MULTIPLELINE_FILLIN_CLASS = "com.sollador.ds.common.spi.constraint.MultipleLineFillin";
		private const String MULTI_CLASS = "com.sollador.ds.common.spi.constraint.Multi";
        private const String FILLIN_MULTI_CLASS = "com.sollador.ds.common.spi.constraint.FillinMulti";
		private const String CHECKBOX_CLASS = "com.sollador.ds.common.spi.constraint.CheckBox";
		private const String TABLE_CLASS = "com.sollador.ds.common.spi.constraint.TableConstraint";
        private const String ACTION_CLASS = "com.sollador.ds.common.spi.constraint.ActionConstraint";
        private const String TEXT_PREVIEWER_CLASS = "com.sollador.ds.common.spi.constraint.internal.TextPreviewerConstraint";
        private const String XMLSCHEMA_PREVIEWER_CLASS = "com.sollador.ds.common.spi.constraint.internal.XMLSchemaPreviewerConstraint";
        private const String TABLE_BROWSER_CLASS = "com.sollador.ds.common.spi.constraint.internal.TableBrowserConstraint";
        private const String TABLE_PREVIEWER_CLASS = "com.sollador.ds.common.spi.constraint.internal.TablePreviewerConstraint";
        private const String FILE_SELECTION_ACTION_CLASS = "com.sollador.ds.common.spi.constraint.internal.FileSelectionAction";
        private const String ACTIVE_DIRECTORY_CLASS = "com.sollador.ds.common.spi.constraint.internal.ActiveDirectoryConstraint";
        private const String RESOURCE_CLASS = "com.sollador.ds.common.spi.constraint.ResourceConstraint";
        private const String INFORMATION_CLASS = "com.sollador.ds.common.spi.constraint.InformationConstraint";
        private const String LABEL_CLASS = "com.sollador.ds.common.spi.constraint.Label";
		private const String FILE_INPUT_FILLIN_CLASS = "com.sollador.ds.common.spi.constraint.FileInputFillin";
        private const String OAUTH_ACTION_CLASS = "com.sollador.ds.dp.oauth2.common.OAuth2ActionConstraint";
        private const String GLOBAL_SCHEMA_SELECTION_ACTION_CLASS = "com.sollador.ds.common.spi.constraint.internal.GlobalSchemaSelectionAction";
        private const String VALIDATE_CLASS = "com.sollador.ds.kernel.modules.relayserver.constraint.ValidateConstraint";

        /// <summary>
        /// A label carries only the common defaults, with the given text stored under "label".
        /// </summary>
        public static FieldConstraint CreateLabel(String key, String groupKey, String label)
        {
            FieldConstraint constraint = new FieldConstraint(key, groupKey, LABEL_CLASS);
            SetupPropertyConstraint(constraint, label);
            return constraint;
        }

        /// <summary>
        /// Information constraints add a title and a message, both stored as strings, next to the
        /// common defaults and label.
        /// </summary>
        public static FieldConstraint CreateInformation(String key, String groupKey, String label, String title, String message)
        {
            FieldConstraint constraint = new FieldConstraint(key, groupKey, INFORMATION_CLASS);
            SetupPropertyConstraint(constraint, label);
            constraint.SetConstraintValue("title", new ConstraintValue(typeof(System.String), title));
            constraint.SetConstraintValue("message", new ConstraintValue(typeof(System.String), message));
            return constraint;
        }

        /// <summary>
        /// A plain fillin gets the common defaults only; its initial value is the empty string
        /// written by SetupPropertyConstraint.
        /// </summary>
        public static FieldConstraint CreateFillin(String key, String groupKey, String label)
		{
            FieldConstraint constraint = new FieldConstraint(key, groupKey, FILLIN_CLASS);
			SetupPropertyConstraint(constraint, label);
			return constraint;
		}

		/// <summary>
		/// The multi-line fillin always starts with a height of 6 rows, stored as an Int32.
		/// </summary>
		public static FieldConstraint CreateMultipleLineFillin(String key, String groupKey, String label)
		{
			FieldConstraint constraint = new FieldConstraint(key, groupKey, MULTIPLELINE_FILLIN_CLASS);
			SetupPropertyConstraint(constraint, label);
			constraint.SetConstraintValue("rows", new ConstraintValue(typeof(System.Int32), 6));
			return constraint;
		}

        /// <summary>
        /// FileInputFillinEditor.SetConstraint later casts "fileExtensions" to String[],
        /// "fileDescription" to String and "localFile" to Boolean, and parses "fileSelectionMode"
        /// from its string form. The declared types here must stay in step with those casts.
        /// </summary>
        public static FieldConstraint CreateFileInputFillin(String key, String groupKey, String label, Boolean localFile, String currentDirectory, String[] fileExtensions, String fileDescription, FileSelectionMode fileSelectionMode)
		{
			FieldConstraint constraint = new FieldConstraint(key, groupKey, FILE_INPUT_FILLIN_CLASS);
			SetupPropertyConstraint(constraint, label);
            constraint.SetConstraintValue("localFile", new ConstraintValue(typeof(System.Boolean), localFile));
            constraint.SetConstraintValue("currentDirectory", new ConstraintValue(typeof(System.String), currentDirectory));
            constraint.SetConstraintValue("fileExtensions", new ConstraintValue(typeof(System.String[]), fileExtensions));
            constraint.SetConstraintValue("fileDescription", new ConstraintValue(typeof(System.String), fileDescription));
			constraint.SetConstraintValue("fileSelectionMode", new ConstraintValue(typeof(FileSelectionMode), fileSelectionMode));
            return constraint;
		}

        /// <summary>
        /// A combobox is a Multi constraint whose style is "COMBOBOX"; IsComboBox recognises
        /// exactly this pairing of class and style.
        /// </summary>
        public static FieldConstraint CreateCombobox(String key, String groupKey, String label, Item[] items)
		{
            FieldConstraint constraint = new FieldConstraint(key, groupKey, MULTI_CLASS);
			SetupMulti(constraint, label, items);
            constraint.SetConstraintValue("style", new ConstraintValue(typeof(System.String), "COMBOBOX"));
			return constraint;
		}

        /// <summary>
        /// SetupMulti writes "labelPosition" as "default" first, and this method then writes "top"
        /// under the same key, so the label sits above the vertical radio buttons.
        /// </summary>
        public static FieldConstraint CreateVirtilacalRadiobuttonMulti(String key, String groupKey, String label, Item[] items)
        {
            FieldConstraint constraint = new FieldConstraint(key, groupKey, MULTI_CLASS);
            SetupMulti(constraint, label, items);
            constraint.SetConstraintValue("style", new ConstraintValue(typeof(System.String), "VIRTICAL_RADIOBUTTON"));
            constraint.SetConstraintValue("labelPosition", new ConstraintValue(typeof(System.String), "top"));
            return constraint;
        }

        /// <summary>
        /// Uses the same "COMBOBOX" style as CreateCombobox but a different class name, so
        /// IsComboBox returns false for it.
        /// </summary>
        public static FieldConstraint CreateFillinMulti(String key, String groupKey, String label, Item[] items)
        {
            FieldConstraint constraint = new FieldConstraint(key, groupKey, FILLIN_MULTI_CLASS);
            SetupMulti(constraint, label, items);
            constraint.SetConstraintValue("style", new ConstraintValue(typeof(System.String), "COMBOBOX"));
            return constraint;
        }

        /// <summary>
        /// Check boxes start unchecked, because SetupCheckBox stores "isChecked" as false.
        /// </summary>
        public static FieldConstraint CreateCheckBox(String key, String groupKey, String label)
		{
            FieldConstraint constraint = new FieldConstraint(key, groupKey, CHECKBOX_CLASS);
			SetupCheckBox(constraint, label);
			return constraint;
		}

        /// <summary>
        /// Shortest overload: it passes displayEditButtons as false to the next overload. That
        /// overload turns on the up/down and add/delete buttons, so a call with no flags gives a
        /// table with row move, add and delete buttons but no edit buttons.
        /// </summary>
        public static FieldConstraint CreateTable(String key, String groupKey, String label, params FieldConstraint[] columns)
		{
            return FieldConstraintUtil.CreateTable(key, groupKey, label, false, columns);
		}

        /// <summary>
        /// Up/down and add/delete buttons are always on here; use the overload with three flags to
        /// hide them.
        /// </summary>
        public static FieldConstraint CreateTable(String key, String groupKey, String label, Boolean displayEditButtons, params FieldConstraint[] columns)
		{
            FieldConstraint constraint = new FieldConstraint(key, groupKey, TABLE_CLASS);
            FieldConstraintUtil.SetupTable(constraint, label, displayEditButtons, true, true, columns);
            return constraint;
		}

		/// <summary>
		/// Every button flag is given explicitly, and the columns array is stored exactly as
		/// passed.
		/// </summary>
		public static FieldConstraint CreateTable( String key, String groupKey, String label, Boolean displayEditButtons, Boolean displayUpDownButtons, Boolean displayAddDeleteButtons, params FieldConstraint[] columns )
		{
			FieldConstraint constraint = new FieldConstraint(key, groupKey, TABLE_CLASS);
			FieldConstraintUtil.SetupTable(constraint, label, displayEditButtons, displayUpDownButtons, displayAddDeleteButtons, columns);
			return constraint;
		}

		/// <summary>
		/// Only the plain fillin class matches here; multi-line and file-input fillins carry
		/// different class names and return false.
		/// </summary>
		public static Boolean IsFillin(FieldConstraint constraint) {
			return constraint.JavaClassName.Equals(FILLIN_CLASS);
		}

		public static Boolean IsComboBox(FieldConstraint constraint)
		{
            // The && short-circuits, so the "style" entry is read only for constraints whose class
            // is Multi.
            return constraint.JavaClassName.Equals(MULTI_CLASS) && constraint["style"].Equals("COMBOBOX");
		}

        public static Boolean IsAction(FieldConstraint constraint)
        {
            // Groups the generic action class with the previewer, browser and selection
            // constraints, including one class name written inline rather than as a constant.
            // Editors can then treat all of these as one kind.
            return constraint.JavaClassName.Equals(ACTION_CLASS) || constraint.JavaClassName.Equals(TEXT_PREVIEWER_CLASS) || constraint.JavaClassName.Equals(XMLSCHEMA_PREVIEWER_CLASS) || constraint.JavaClassName.Equals(TABLE_BROWSER_CLASS) || constraint.JavaClassName.Equals(TABLE_PREVIEWER_CLASS) || constraint.JavaClassName.Equals(FILE_SELECTION_ACTION_CLASS) || constraint.JavaClassName.Equals("com.sollador.ds.common.spi.constraint.internal.SalesforceConstraint") || constraint.JavaClassName.Equals(ACTIVE_DIRECTORY_CLASS) || constraint.JavaClassName.Equals(OAUTH_ACTION_CLASS) || constraint.JavaClassName.Equals(GLOBAL_SCHEMA_SELECTION_ACTION_CLASS);
        }

        public static Boolean IsResource(FieldConstraint constraint)
        {
            return constraint.JavaClassName.Equals(RESOURCE_CLASS);
        }

		public static Boolean IsTable(FieldConstraint constraint) {
			return constraint.JavaClassName.Equals(TABLE_CLASS);
		}

        public static Boolean IsInformation(FieldConstraint constraint) {
            return constraint.JavaClassName.Equals(INFORMATION_CLASS);
        }
        
        public static Boolean IsValidate(FieldConstraint constraint) {
            return constraint.JavaClassName.Equals(VALIDATE_CLASS);
        }

        /// <summary>
        /// Writes the defaults shared by every Create method: an empty-string initial value, not
        /// selective, visible, enabled and editable, the given label, the "default" label position
        /// and an indent depth of 0. Callers write kind-specific values afterwards, so those later
        /// writes supply the final value for any key listed here.
        /// </summary>
        private static void SetupPropertyConstraint(FieldConstraint constraint, String label)
        {
            constraint.SetConstraintValue("initialValue", new ConstraintValue(typeof(System.String), ""));
            constraint.SetConstraintValue("selective", new ConstraintValue(typeof(System.Boolean), false));
            constraint.SetConstraintValue("visible", new ConstraintValue(typeof(System.Boolean), true));
            constraint.SetConstraintValue("enabled", new ConstraintValue(typeof(System.Boolean), true));
            constraint.SetConstraintValue("editable", new ConstraintValue(typeof(System.Boolean), true));
            constraint.SetConstraintValue("label", new ConstraintValue(typeof(System.String), label));
            constraint.SetConstraintValue("labelPosition", new ConstraintValue(typeof(System.String), "default"));
            constraint.SetConstraintValue("indentDepth", new ConstraintValue(typeof(System.Int32), 0));
        }

        private static void SetupFillin(FieldConstraint constraint, String label) {
            SetupPropertyConstraint(constraint, label);
            constraint.SetConstraintValue("length", new ConstraintValue(typeof(System.Int32), 0));
        }

        /// <summary>
        /// The items array is stored as given under "items", typed as Item[].
        /// </summary>
        private static void SetupMulti(FieldConstraint constraint, String label, Item[] items)
		{            
            SetupPropertyConstraint(constraint, label);
            constraint.SetConstraintValue("items", new ConstraintValue(typeof(Item[]), items));
		}
		
		/// <summary>
		/// Adds "isChecked" as false on top of the common defaults.
		/// </summary>
		private static void SetupCheckBox(FieldConstraint constraint, String label)
		{
            SetupPropertyConstraint(constraint, label);
			constraint.SetConstraintValue("isChecked", new ConstraintValue(typeof(System.Boolean), false));
		}

		/// <summary>
		/// SetupPropertyConstraint first writes "initialValue" as an empty string. This method then
		/// writes it again as an empty String[][], so a new table starts with zero rows, and the
		/// value has the type a table expects.
		/// </summary>
		private static void SetupTable(FieldConstraint constraint, String label, Boolean displayEditButtons, Boolean displayUpDownButtons, Boolean displayAddDeleteButtons, FieldConstraint[] columns)
		{
			SetupPropertyConstraint(constraint, label);
            constraint.SetConstraintValue("initialValue", new ConstraintValue(typeof(System.String[][]), new String[0][]));
            constraint.SetConstraintValue("columns", new ConstraintValue(typeof(FieldConstraint[]), columns));
            constraint.SetConstraintValue("displayEditButtons", new ConstraintValue(typeof(System.Boolean), displayEditButtons));
            constraint.SetConstraintValue("displayUpDownButtons", new ConstraintValue(typeof(System.Boolean), displayUpDownButtons));
            constraint.SetConstraintValue("displayAddDeleteButtons", new ConstraintValue(typeof(System.Boolean), displayAddDeleteButtons));	
		}
	}
}
