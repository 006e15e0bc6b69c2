/*
 * A schema-create dialog that differs from SchemaCreateNormalDialog only in how it fills
 * targetFieldsMap. Everything else, including the constructor arguments, goes straight to the
 * base.
 */
using System.Collections.Generic;
using ZalleNor.SalesforceWebAssistant.Common;
using System.Windows;
using System.Windows.Controls;

namespace ZalleNor.SalesforceWebAssistant.Ui
{
    public partial class SchemaCreateC2PDialog : SchemaCreateNormalDialog
    {
      

        public SchemaCreateC2PDialog(SObjectStructureWrapper sObjectStructureWrapper, string[] parentApiNames, List<SObjectStructureWrapper> sObjectStructureWrapperList)
            : base(sObjectStructureWrapper, parentApiNames, sObjectStructureWrapperList)
        {

        }

        /// <summary>
        /// Builds the map with CommonUtil.createTargetSObjectC2PFieldMap from the base's current
        /// object and full object list.
        /// </summary>
        protected override void initializeVariable()
        {
            this.targetFieldsMap = CommonUtil.createTargetSObjectC2PFieldMap(sObjectStructureWrapper, sObjectStructureWrapperList);
        }
    }
}
