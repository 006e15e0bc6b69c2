/*
 * Shows the same condition-building dialog as its base class, but fills the field list with
 * CommonUtil.createTargetSObjectC2PFieldMap from the object and its related object list.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using ZalleNor.SalesforceWebAssistant.Common;
using ZalleNor.SalesforceWebAssistant.Ui.Parts;
using ZalleNor.SalesforceWebAssistant.Common.Resources;


namespace ZalleNor.SalesforceWebAssistant.Ui
{
    public partial class SQLCreateC2PDialog : SQLCreateNormalDialog
    {
        public SQLCreateC2PDialog(SObjectStructureWrapper sObjectStructureWrapper, List<SObjectStructureWrapper> sObjectStructureWrapperList)
            : base(sObjectStructureWrapper, sObjectStructureWrapperList)
        {
        }

        protected override void initializeVariable()
        {
            // The base constructor sets sObjectStructureWrapperList before it calls run(), so the
            // list is already set when this override runs.
            targetFieldsMap = CommonUtil.createTargetSObjectC2PFieldMap(this.sObjectStructureWrapper, this.sObjectStructureWrapperList);
        }
    }
}
