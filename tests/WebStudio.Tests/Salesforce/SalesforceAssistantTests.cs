using System;
using System.Collections.Generic;
using System.Linq;
using ZalleNor.SalesforceWebAssistant.Common;
using ZalleNor.SalesforceWebAssistant.Ui.Parts;
using Xunit;

namespace WebStudio.Tests.Salesforce
{
    /// <summary>
    /// The Salesforce assistant's work that runs off-screen: the object structures decoded from
    /// the adapter's JSON, the field lists that the SOQL-condition and schema dialogs offer, and
    /// the rules those dialogs build their result with.
    /// </summary>
    public class SalesforceAssistantTests
    {
        private const string AccountJson =
            "{\"objectName\":\"Account\",\"objactLabel\":\"取引先\",\"numberOfFields\":4,\"createable\":true,\"deleteable\":false," +
            "\"fields\":[" +
            "{\"name\":\"Name\",\"label\":\"Account Name\",\"dataType\":\"string\",\"length\":255,\"fieldIsCreateable\":true}," +
            "{\"name\":\"OwnerId\",\"label\":\"Owner ID\",\"dataType\":\"reference\",\"referenceTos\":[\"User\"],\"relationshipName\":\"Owner\"}," +
            "{\"name\":\"Parent__c\",\"label\":\"Parent\",\"dataType\":\"reference\",\"referenceTos\":[\"Account\"],\"relationshipName\":\"Parent__r\",\"fieldIsCustom\":true}," +
            "{\"name\":\"WhoId\",\"label\":\"Who ID\",\"dataType\":\"reference\",\"referenceTos\":[\"Contact\",\"Lead\"],\"relationshipName\":\"Who\"}]," +
            "\"childRelationshipNames\":[[\"Contact\",\"Contacts\"]]}";

        private const string UserJson =
            "{\"objectName\":\"User\",\"objactLabel\":\"User\"," +
            "\"fields\":[{\"name\":\"Name\",\"label\":\"Full Name\",\"dataType\":\"string\",\"length\":121,\"fieldIsNillable\":true}]}";

        private static SObjectStructureWrapper Decode(string json)
        {
            return (SObjectStructureWrapper)JsonSerializer.getDesirializeObject<SObjectStructureWrapper>(json);
        }

        [Fact]
        public void ObjectStructuresAreReadFromTheAdaptersJson()
        {
            SObjectStructureWrapper account = Decode(AccountJson);
            Assert.Equal("Account", account.getObjectName());
            Assert.Equal("取引先", account.getObjactLabel());
            Assert.True(account.isCreateable());
            Assert.False(account.isDeleteable());
            Assert.Equal(4, account.getFields().Count);
            // Fields and child relationships are looked up by their upper-cased names.
            var owner = (FieldStructureWrapper)account.getField("OWNERID");
            Assert.Equal(new[] { "User" }, owner.getReferenceTos());
            Assert.Equal("Owner", owner.getRelationshipName());
            Assert.Null(account.getField("OwnerId"));
            Assert.Equal("Contacts", account.getChildRelationshipName("CONTACT"));

            // The objects map comes as a list of the same structures.
            var list = (List<SObjectStructureWrapper>)JsonSerializer.getDesirializeObject<List<SObjectStructureWrapper>>(
                "[" + AccountJson + "," + UserJson + "]");
            Assert.Equal(new[] { "Account", "User" }, list.Select(o => o.getObjectName()));
            Assert.Equal(121, list[1].getFields()[0].getLength());
        }

        [Fact]
        public void UnreadableJsonGivesNull()
        {
            Assert.Null(JsonSerializer.getDesirializeObject<SObjectStructureWrapper>("{\"objectName\":"));
            Assert.Null(JsonSerializer.getDesirializeObject<SObjectStructureWrapper>(null));
        }

        /// <summary>
        /// The child-to-parent SOQL dialog offers the object's own fields and, through each lookup
        /// to one object, that object's fields as Relationship.Field; the condition's value is
        /// quoted unless the field's type is numeric, boolean or a date.
        /// </summary>
        [Fact]
        public void SoqlConditionsOfferParentFieldsThroughSingleLookups()
        {
            SObjectStructureWrapper account = Decode(AccountJson);
            var objects = new List<SObjectStructureWrapper> { account, Decode(UserJson) };

            Dictionary<string, FieldStructureWrapper> map = CommonUtil.createTargetSObjectC2PFieldMap(account, objects);

            Assert.Equal(new[] { "NAME", "OWNERID", "PARENT__C", "WHOID", "OWNER.NAME", "PARENT__R.NAME", "PARENT__R.OWNERID",
                                 "PARENT__R.PARENT__C", "PARENT__R.WHOID" }, map.Keys);
            FieldStructureWrapper ownerName = map["OWNER.NAME"];
            Assert.Equal("Owner.Name", ownerName.getName());
            // A standard lookup's label loses its " ID"; a custom one keeps its label.
            Assert.Equal("Owner.Full Name", ownerName.getLabel());
            Assert.Equal("Parent.Account Name", map["PARENT__R.NAME"].getLabel());
            Assert.Equal("string", ownerName.getDataType());
            Assert.Equal(121, ownerName.getLength());
            Assert.True(ownerName.isFieldIsNillable());

            // The plain dialog offers only the object's own fields.
            Assert.Equal(new[] { "NAME", "OWNERID", "PARENT__C", "WHOID" }, CommonUtil.createTargetSObjectFieldMap(account).Keys);
            Assert.Empty(CommonUtil.createTargetSObjectFieldMap(null));
        }

        [Fact]
        public void ConditionValuesAreQuotedForStringTypesOnly()
        {
            foreach (string type in new[] { "Double", "int", "PERCENT", "currency", "boolean", "date", "datetime" })
                Assert.False(CommonUtil.isStringType(type), type);
            foreach (string type in new[] { "string", "picklist", "reference" })
                Assert.True(CommonUtil.isStringType(type), type);
        }

        /// <summary>
        /// A second click on the same row within half a second is a double click (it moves the
        /// row); a third quick click is not one again, nor is a click on another row.
        /// </summary>
        [Fact]
        public void DoubleClickNeedsTheSameRowTwiceInQuickSuccession()
        {
            DateTime last = DateTime.Now - TimeSpan.FromSeconds(1);
            string row = string.Empty;

            Assert.False(CommonUtil.isDoubleClickedRow(ref last, ref row, "Name"));
            Assert.True(CommonUtil.isDoubleClickedRow(ref last, ref row, "Name"));
            Assert.False(CommonUtil.isDoubleClickedRow(ref last, ref row, "Name"));
            Assert.False(CommonUtil.isDoubleClickedRow(ref last, ref row, "OwnerId"));
            Assert.Equal("OwnerId", row);
        }

        /// <summary>
        /// The metadata grids show flags as the resource strings, and the print view cuts long
        /// reference lists.
        /// </summary>
        [Fact]
        public void TableInfoShowsFlagsAsTextAndCutsLongReferences()
        {
            Assert.Equal("Bundle key common salesforce assistant dialog text possible", CommonUtil.getShowBoolValue(true));
            Assert.Equal("Bundle key common salesforce assistant dialog text inpossible", CommonUtil.getShowBoolValue(false));

            var item = new SchemaDataItem { ReferenceToColumn = "Contact" };
            Assert.Equal("Contact", item.ReferenceToDotColumn);
            item.ReferenceToColumn = "Contact, Lead, User";
            Assert.Equal("Contact, Le...", item.ReferenceToDotColumn);
        }
    }
}
