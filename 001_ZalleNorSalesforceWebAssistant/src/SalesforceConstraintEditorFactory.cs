/*
 * Supplies the editor for a property field as a link button. Each click reads the constraint
 * entries, deserializes the object structure and the object list from JSON, and opens the dialog
 * whose identifier matches the wizardFQN entry. For every dialog except the table-info one, a
 * Closed handler passes the dialog's result string to field.OnActionPerformed, but only when the
 * dialog closed with a true result. The parsed values are kept in instance fields that each click
 * overwrites, so every button this factory instance creates shares them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using ZalleNor.SalesforceWebAssistant.Ui;
using ZalleNor.SalesforceWebAssistant.Constant;
using ZalleNor.SalesforceWebAssistant.Common;

namespace ZalleNor.SalesforceWebAssistant
{
    /// <summary>
    /// The MEF Export attribute lets this class be discovered and imported as a
    /// FieldConstraintEditorFactory.
    /// </summary>
    [Export(typeof(FieldConstraintEditorFactory))]
    public class SalesforceConstraintEditorFactory : FieldConstraintEditorFactory
    {
        /// <summary>
        /// These fields are reassigned on every click of any button this instance created, so they
        /// hold whatever the most recent click read.
        /// </summary>
        private string wizardFQN;
        private string[] currentApiFields;
        private string sObjectStructureSerializeString;
        private string sObjectsMapSerializeString;
        private string currentApiFieldsString;
        private SObjectStructureWrapper sObjectStructureWrapper;
        private List<SObjectStructureWrapper> sObjectStructureWrapperList;

        /// <summary>
        /// Nothing is read from the constraint map here. All reads happen inside the click handler,
        /// so every click sees the field's current constraint values.
        /// </summary>
        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            LinkActionButton btn = new LinkActionButton(field.Property, context);
            btn.ActionPerformed += delegate(object sender, EventArgs e)
            {
                wizardFQN = (string)field.FieldConstraint[Const.KEY_WIZARD_FQN];
                currentApiFields = (string[])field.FieldConstraint[Const.KEY_CURRENT_API_FIELDS];
                // Reset before joining so that a second click does not append to the previous
                // result. For {"Id","Name"} the loop gives "Id,Name". An empty array leaves it
                // null.
                currentApiFieldsString = null;
                for (int i = 0; i < currentApiFields.Length; i++)
                {
                    if ((i + 1) == currentApiFields.Length)
                    {
                        currentApiFieldsString += currentApiFields[i];
                    }
                    else
                    {
                        currentApiFieldsString += currentApiFields[i] + ",";
                    }
                }
                sObjectStructureSerializeString = (string)field.FieldConstraint[Const.KEY_SOBJECT_STRUCTURE_SERIALIZE_STRING];
                sObjectsMapSerializeString = (string)field.FieldConstraint[Const.KEY_SOBJECTS_MAP_SERIALIZE_STRING];
                // The first JSON string describes a single object; the second describes the list
                // of objects that the table-info and C2P dialogs receive.
                sObjectStructureWrapper = (SObjectStructureWrapper)JsonSerializer.getDesirializeObject<SObjectStructureWrapper>(sObjectStructureSerializeString);
                sObjectStructureWrapperList = (List<SObjectStructureWrapper>)JsonSerializer.getDesirializeObject<List<SObjectStructureWrapper>>(sObjectsMapSerializeString);

                // Equals is called on the constant, so a null wizardFQN gives false. When no
                // branch matches, the click opens nothing.
                if (Const.WIZARD_FQN_SCHEMA_CREATE.Equals(wizardFQN))
                {
                    // Schema Create用ダイアログを開く
                    SchemaCreateNormalDialog dialog = new SchemaCreateNormalDialog(sObjectStructureWrapper, currentApiFields);
                    // Show returns without waiting, so the result is collected in the Closed
                    // handler attached next.
                    dialog.Show();
                    dialog.Closed += delegate(object s, EventArgs e2)
                    {
                        bool? result = dialog.DialogResult;
                        // A DialogResult of null or false means the dialog was dismissed, and
                        // nothing is sent back.
                        if (result.HasValue && (bool)result)
                        {
                            string val = dialog.getResult();
                            // The response callback is empty, so the outcome of the action is not
                            // handled here.
                            field.OnActionPerformed(new StringParam(val), delegate(ActionResponse response)
                            {

                            });
                        }
                    };
                }
                else if (Const.WIZARD_FQN_SQL_CREATE.Equals(wizardFQN))
                {
                    // SQL Create用ダイアログを開く
                    SQLCreateNormalDialog dialog = new SQLCreateNormalDialog(sObjectStructureWrapper);
                    dialog.Show();
                    dialog.Closed += delegate(object s, EventArgs e2)
                    {
                        bool? result = dialog.DialogResult;
                        if (result.HasValue && (bool)result)
                        {
                            string val = dialog.getResult();
                            field.OnActionPerformed(new StringParam(val), delegate(ActionResponse response)
                            {

                            });
                        }
                    };

                }
                else if (Const.WIZARD_FQN_TABLE_INFO.Equals(wizardFQN))
                {
                    // Table Info Create用ダイアログを開く
                    TableInfoDialog dialog = new TableInfoDialog(sObjectStructureWrapperList);
                    // No Closed handler is attached, so this dialog only displays the object list
                    // and returns nothing to the field.
                    dialog.Show();
                }
                else if (Const.WIZARD_FQN_SCHEMA_CREATE_C2P.Equals(wizardFQN))
                {
                    // Schema Create用ダイアログを開く
                    SchemaCreateC2PDialog dialog = new SchemaCreateC2PDialog(sObjectStructureWrapper, currentApiFields, sObjectStructureWrapperList);
                    // Same flow as the plain schema dialog, except that this dialog also receives
                    // the full object list.
                    dialog.Show();
                    dialog.Closed += delegate(object s, EventArgs e2)
                    {
                        bool? result = dialog.DialogResult;
                        if (result.HasValue && (bool)result)
                        {
                            string val = dialog.getResult();
                            field.OnActionPerformed(new StringParam(val), delegate(ActionResponse response)
                            {

                            });
                        }
                    };
                }
                else if (Const.WIZARD_FQN_SQL_CREATE_C2P.Equals(wizardFQN))
                {
                    // SQL Create用ダイアログを開く
                    SQLCreateC2PDialog dialog = new SQLCreateC2PDialog(sObjectStructureWrapper, sObjectStructureWrapperList);
                    dialog.Show();
                    dialog.Closed += delegate(object s, EventArgs e2)
                    {
                        bool? result = dialog.DialogResult;
                        if (result.HasValue && (bool)result)
                        {
                            string val = dialog.getResult();
                            field.OnActionPerformed(new StringParam(val), delegate(ActionResponse response)
                            {

                            });
                        }
                    };
                }
            };

            return btn;
        }

        /// <summary>
        /// No cell editor is provided for this constraint, so callers get null.
        /// </summary>
        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            return null;
        }

        /// <summary>
        /// Returns default(TColumn), which is null for any reference-type column.
        /// </summary>
        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            return default(TColumn);
        }
    }
}
