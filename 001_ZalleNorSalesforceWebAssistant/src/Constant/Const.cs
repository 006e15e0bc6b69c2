/*
 * Holds the keys used to read entries from a field's constraint map and the identifier strings
 * that the editor factory compares to choose a dialog. It also holds the string values used for
 * checkbox states.
 */
using System;

namespace ZalleNor.SalesforceWebAssistant.Constant
{
    public class Const
    {
        /********************************
         * FieldConstraintEditor Property Define
         *********************************/
        public static readonly String KEY_WIZARD_FQN = "wizardFQN";
        /// <summary>
        /// The factory casts this entry to string[] and the two that follow to string, so the
        /// constraint map must store those types.
        /// </summary>
        public static readonly String KEY_CURRENT_API_FIELDS = "currentApiFields";
        public static readonly String KEY_SOBJECT_STRUCTURE_SERIALIZE_STRING = "sObjectStructureSerializeString";
        public static readonly String KEY_SOBJECTS_MAP_SERIALIZE_STRING = "sObjectsMapSerializeString";
		/// <summary>
		/// Each of the five WIZARD_FQN values is compared with Equals against the wizardFQN entry
		/// in SalesforceConstraintEditorFactory, and each one selects a different dialog.
		/// </summary>
		public static readonly String WIZARD_FQN_SCHEMA_CREATE = "jp.co.galridex.salesforce.adapter.ui.SchemaCreateAssistant";
        /// <summary>
        /// Unlike the other identifiers, this one is not readonly and can be reassigned at run
        /// time, which changes which value selects the SQL create dialog.
        /// </summary>
        public static String WIZARD_FQN_SQL_CREATE = "jp.co.galridex.salesforce.adapter.ui.SQLCreateAssistant";
        public static readonly String WIZARD_FQN_TABLE_INFO = "jp.co.galridex.salesforce.adapter.ui.TableInfoDialog";
        public static readonly String WIZARD_FQN_SCHEMA_CREATE_C2P = "jp.co.galridex.salesforce.adapter.ui.SchemaCreateC2PAssistant";
        public static readonly String WIZARD_FQN_SQL_CREATE_C2P = "jp.co.galridex.salesforce.adapter.ui.SQLCreateC2PAssistant";


        /*** チェックボックスの値 ***/
        public static readonly string CHECK_BOX_FLG_CHECK = "TRUE";
        public static readonly string CHECK_BOX_FLG_UNCHECK = "FALSE";
        /// <summary>
        /// A single space, distinct from both the checked and the unchecked value.
        /// </summary>
        public static readonly string CHECK_BOX_FLG_EMPTY = " ";
    }
}
