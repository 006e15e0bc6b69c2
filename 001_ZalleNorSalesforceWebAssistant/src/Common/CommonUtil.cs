/*
 * Static helpers for the schema screens: string and data-type checks, a double-click detector
 * whose state lives in variables the caller owns, and builders that turn SObjectStructureWrapper
 * lists into dictionaries. createTargetSObjectC2PFieldMap builds on
 * createSObjectStructureWrapperMap and the private helpers in the region below. It first copies
 * the object's own fields, then adds one made-up entry for each field of each object that a
 * reference field points to. Every dictionary key is upper-cased, so lookups must upper-case too.
 * Dictionary.Add throws on a repeated key.
 */
#region

using System;
using System.Collections.Generic;
using ZalleNor.SalesforceWebAssistant.Common.Resources;

#endregion

namespace ZalleNor.SalesforceWebAssistant.Common
{
    public class CommonUtil
    {
        /// <summary>
        /// 値が存在する場合にtrueを返す
        /// </summary>
        /// <param name="value">文字列</param>
        /// <返却値>文字列がnullでない OR 文字列が空文字でない場合はtrue、それ以外はfalse </返却値>
        public static bool isExistsStringValue(string value)
        {
            return value != null && !(string.Empty.Equals(value));
        }

        /// <summary>
        /// Turns a flag into display text from ResourceProperties: the Possible resource for true
        /// and the Inpossible resource for false. Both are read in the resource class's current
        /// Culture.
        /// </summary>
        public static string getShowBoolValue(bool boolValue)
        {
            string displayText = null;

            if (boolValue)
            {
                displayText = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextPossible;
            }
            else
            {
                displayText = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextInpossible;
            }

            return displayText;
        }

        /// <summary>
        /// ダブルクリック行かどうかを判定する
        /// </summary>
        /// <param name="lastClickedTime">前回クリックした時間</param>
        /// <param name="lastClickedRow">前回クリックした行</param>
        /// <param name="clickedRow">クリックした行</param>
        /// <returns>true ダブルクリック,false シングルクリック</returns>
        public static bool isDoubleClickedRow(ref DateTime lastClickedTime, ref string lastClickedRow, string clickedRow)
        {
            // Returns true only when the same row is clicked again within 500 ms of the previous
            // click. Both ref arguments are updated on every call, so the caller must pass the
            // same variables each time. lastClickedRow must not be null, because Equals is called
            // on it.
            bool isDoubleClick = false;

            var prevTime = lastClickedTime;
            // The time is stored before the comparison so the next call measures from this click.
            lastClickedTime = DateTime.Now;

            if (((lastClickedTime - prevTime).TotalMilliseconds < 500) && lastClickedRow.Equals(clickedRow))
            {
                //ダブルクリック行の場合
                isDoubleClick = true;

                // Moving the stored time back one second makes a third quick click count as a
                // single click. For example, clicks at 0 ms and 300 ms make a double click and the
                // stored time becomes -700 ms. A click at 400 ms then measures 1100 ms.
                lastClickedTime = lastClickedTime - TimeSpan.FromSeconds(1);  // clear double-click
            }

            // The row is stored even when the click did not match, so the next click is compared
            // with this row.
            lastClickedRow = clickedRow;

            return isDoubleClick;
        }


        /// <summary>
        /// 渡されたパラメタがでデータ型が文字列かどうか判断する
        /// </summary>
        /// <param name="dataType">データ型</param>
        /// <returns>true：文字列,false:文字列以外</returns>
        public static bool isStringType(string dataType)
        {
            // Any name other than these seven counts as a string, so "REFERENCE" returns true. The
            // comparison ignores case through ToUpper. A null dataType throws.
            return ((!"DOUBLE".Equals(dataType.ToUpper()))
                    && (!"INT".Equals(dataType.ToUpper()))
                    && (!"PERCENT".Equals(dataType.ToUpper()))
                    && (!"CURRENCY".Equals(dataType.ToUpper()))
                    && (!"BOOLEAN".Equals(dataType.ToUpper()))
                    && (!"DATE".Equals(dataType.ToUpper()))
                    && (!"DATETIME".Equals(dataType.ToUpper())));
        }

        /// <summary>
        /// 渡されたパラメタがでデータ型がリンクタイプか
        /// </summary>
        public static bool isRefelenceType(string dataType)
        {
            // An exact match that ignores case. A null dataType throws.
            return ("REFERENCE".Equals(dataType.ToUpper()));
        }

        /// <summary>
        /// SObject用ディレクトリ作成
        /// </summary>
        /// <param name="sObjectStructureWrapperList">SObject情報リスト</param>
        /// <returns>SObject情報ディレクトリ</returns>
        public static Dictionary<string, SObjectStructureWrapper> createSObjectStructureWrapperMap(
            List<SObjectStructureWrapper> sObjectStructureWrapperList)
        {
            var structureWrapperMap = new Dictionary<string, SObjectStructureWrapper>();
            foreach (var sObjectStructureWrapper in sObjectStructureWrapperList)
            {
                // Keys are object names upper-cased, so two objects whose names differ only in
                // case make Add throw.
                structureWrapperMap.Add(sObjectStructureWrapper.getObjectName().ToUpper(), sObjectStructureWrapper);
            }
            return structureWrapperMap;
        }

        /// <summary>
        /// 対象SObjectの項目情報ディレクトリ作成関数
        /// </summary>
        /// <param name="sObjectStructureWrapper">対象SObjectの情報</param>
        /// <returns>対象SObjectの項目情報ディレクトリ</returns>
        public static Dictionary<string, FieldStructureWrapper> createTargetSObjectFieldMap(
            SObjectStructureWrapper sObjectStructureWrapper)
        {
            var fieldMap = new Dictionary<string, FieldStructureWrapper>();
            // A null wrapper gives an empty map instead of an exception.
            if (sObjectStructureWrapper != null)
            {
                var fieldList = sObjectStructureWrapper.getFields();

                string fieldName;
                foreach (var fieldStructureWrapper in fieldList)
                {
                    fieldName = fieldStructureWrapper.getName().ToUpper();
                    fieldMap.Add(fieldName, fieldStructureWrapper);
                }
            }
            return fieldMap;
        }

        /// <summary>
        /// 子から親SOQL用表示情報ディレクトリ作成関数
        /// </summary>
        /// <param name="sObjectStructureWrapper">対象SObjectの情報</param>
        /// <param name="sObjectStructureWrapperList">SObject情報リスト</param>
        /// <returns>子から親SOQL用表示情報ディレクトリ</returns>
        public static Dictionary<string, FieldStructureWrapper> createTargetSObjectC2PFieldMap(
            SObjectStructureWrapper sObjectStructureWrapper, List<SObjectStructureWrapper> sObjectStructureWrapperList)
        {
            var c2PFieldMap = new Dictionary<string, FieldStructureWrapper>();
            if (sObjectStructureWrapper != null)
            {
                var fieldList = sObjectStructureWrapper.getFields();
                // Reference fields are collected here and expanded only after all of the object's
                // own fields are in the map.
                var referenceFieldStructureWrapperList = new List<FieldStructureWrapper>();

                string fieldName;
                foreach (var fieldStructureWrapper in fieldList)
                {
                    fieldName = fieldStructureWrapper.getName().ToUpper();
                    c2PFieldMap.Add(fieldName, fieldStructureWrapper);
                    if (isRefelenceType(fieldStructureWrapper.getDataType()))
                    {
                        referenceFieldStructureWrapperList.Add(fieldStructureWrapper);
                    }
                }

                // This upper-cased index is what lets the referenced type be found whatever its
                // case.
                var structureWrapperMap = createSObjectStructureWrapperMap(sObjectStructureWrapperList);

                string referenceToType;
                foreach (var refFieldStructureWrapper in referenceFieldStructureWrapperList)
                {
                    // Only references with exactly one target and a non-empty relationship name
                    // are expanded. Fields that point to several objects are skipped.
                    if ((refFieldStructureWrapper.getReferenceTos() != null)
                        && (refFieldStructureWrapper.getReferenceTos().Length == 1)
                        && isExistsStringValue(refFieldStructureWrapper.getRelationshipName()))
                    {
                        referenceToType = refFieldStructureWrapper.getReferenceTos()[0].ToUpper();
                        // A referenced type that is not in the list is skipped silently.
                        if (structureWrapperMap.ContainsKey(referenceToType))
                        {
                            var targetSObjectStructureWrapper = structureWrapperMap[referenceToType];
                            foreach (var refFieldStructureWrapper1 in targetSObjectStructureWrapper.getFields())
                            {
                                // With relationship name "Owner" and parent field "Email", the API
                                // name is "Owner.Email" and its key is "OWNER.EMAIL".
                                var c2PFieldAPI = createC2PQueryParentFieldAPI(refFieldStructureWrapper,
                                                                                        refFieldStructureWrapper1.
                                                                                            getName());
                                var c2PFieldLabel = createC2PQueryParentFieldLabel(refFieldStructureWrapper,
                                                                                        refFieldStructureWrapper1.
                                                                                            getLabel());
                                var c2PQueryParentFieldStructure = createC2PQueryParentFieldStructure(c2PFieldAPI,
                                                                                                           c2PFieldLabel,
                                                                                                           refFieldStructureWrapper1);
                                // Add throws if a parent path matches a key that is already in the
                                // map.
                                c2PFieldMap.Add(c2PFieldAPI.ToUpper(), c2PQueryParentFieldStructure);
                            }
                        }
                    }
                }
            }
            return c2PFieldMap;
        }

        #region 子から親SOQL初用表示情報Structure作成関数

        /// <summary>
        /// Joins the relationship name and the parent field's API name with a dot.
        /// </summary>
        private static string createC2PQueryParentFieldAPI(FieldStructureWrapper refFieldStructureWrapper, string fieldApi)
        {
            return refFieldStructureWrapper.getRelationshipName() + "." + fieldApi;
        }

        /// <summary>
        /// Builds the label as the reference field's label, a dot, then the parent field's label.
        /// </summary>
        private static string createC2PQueryParentFieldLabel(FieldStructureWrapper refFieldStructureWrapper, string fieldLabel)
        {
            string labelStr;
            if (refFieldStructureWrapper.isFieldIsCustom())
            {
                labelStr = refFieldStructureWrapper.getLabel();
            }
            else
            {
                // For standard fields, every " ID" is removed from the label, so "Owner ID"
                // becomes "Owner". Custom field labels are kept whole.
                labelStr = refFieldStructureWrapper.getLabel().Replace(" ID", "");
            }

            return labelStr + "." + fieldLabel;
        }

        /// <summary>
        /// The new entry takes the joined API name and label. Every other attribute comes from the
        /// parent field, so the entry describes the parent field's type, sizes and flags.
        /// </summary>
        private static FieldStructureWrapper createC2PQueryParentFieldStructure(string api, string label,
                                                                                FieldStructureWrapper baseField)
        {
            var fieldStructureWrapper = new FieldStructureWrapper();

            fieldStructureWrapper.setName(api);
            fieldStructureWrapper.setLabel(label);

            fieldStructureWrapper.setByteLength(baseField.getByteLength());
            fieldStructureWrapper.setDigits(baseField.getDigits());
            fieldStructureWrapper.setLength(baseField.getLength());
            fieldStructureWrapper.setPrecision(baseField.getPrecision());
            fieldStructureWrapper.setReferenceTos(baseField.getReferenceTos());
            fieldStructureWrapper.setScale(baseField.getScale());
            fieldStructureWrapper.setDataType(baseField.getDataType());

            fieldStructureWrapper.setFieldIsAutoNumber(baseField.isFieldIsAutoNumber());
            fieldStructureWrapper.setFieldIsCreateable(baseField.isFieldIsCreateable());
            fieldStructureWrapper.setFieldIsCustom(baseField.isFieldIsCustom());
            fieldStructureWrapper.setFieldIsDefaultedOnCreate(baseField.isFieldIsDefaultedOnCreate());
            fieldStructureWrapper.setFieldIsFilterable(baseField.isFieldIsFilterable());
            fieldStructureWrapper.setFieldIsNillable(baseField.isFieldIsNillable());
            fieldStructureWrapper.setFieldIsRestrictedPicklist(baseField.isFieldIsRestrictedPicklist());
            fieldStructureWrapper.setFieldIsUpdateable(baseField.isFieldIsUpdateable());
            fieldStructureWrapper.setFieldIsExternalId(baseField.isFieldIsExternalId());
            fieldStructureWrapper.setRelationshipName(baseField.getRelationshipName());

            return fieldStructureWrapper;
        }

        #endregion
    }
}
