/*
 * Holds the metadata of one object: its name, label, a field count, capability flags, its field
 * list and two lists of child-relationship string pairs. The editor factory builds instances from
 * JSON and hands them to its dialogs. The put methods create their list on first use and append to
 * it. The lookup methods scan each list in order and uppercase the stored key before comparing, so
 * a caller must pass an uppercase key. numberOfFields is stored on its own and is not updated when
 * fields are added.
 */
using System;
using System.Collections.Generic;

namespace ZalleNor.SalesforceWebAssistant.Common
{
    public class SObjectStructureWrapper
    {
        public string objectName;
        public string objactLabel;
        /// <summary>
        /// Set only through its setter or by deserialization; putFields and setFields leave it
        /// unchanged, so it can differ from fields.Count.
        /// </summary>
        public int numberOfFields;
        public bool activateable;
        public bool createable;
        public bool custom;
        public bool deleteable;
        public bool queryable;
        public bool replicateable;
        public bool retrieveable;
        public bool searchable;
        public bool undeleteable;
        public bool updateable;
        /// <summary>
        /// Null until setFields or putFields runs, so getFields can return null.
        /// </summary>
        public List<FieldStructureWrapper> fields;
        /// <summary>
        /// Each entry is a two-element array holding the relationship name first and the child
        /// object name second, in the order putChildRelationshipObjectName builds it.
        /// </summary>
        public List<string[]> childRelationshipObjectNames;
        /// <summary>
        /// Each entry is a two-element array holding the child table name first and the
        /// relationship name second, in the order putChildRelationshipName builds it.
        /// </summary>
        public List<string[]> childRelationshipNames;
        
        public List<FieldStructureWrapper> getFields()
        {
            return fields;
        }

        public void setFields(List<FieldStructureWrapper> fields)
        {
            this.fields = fields;
        }

        /// <summary>
        /// Creates the list lazily on the first call. Duplicates are appended as well, and getField
        /// then finds the earliest one.
        /// </summary>
        public void putFields(FieldStructureWrapper fieldStructure)
        {
            if(this.fields == null){
                fields = new List<FieldStructureWrapper>();
            }
            this.fields.Add(fieldStructure);
        }

        /// <summary>
        /// Returns the first field whose name, after uppercasing, equals key exactly, or null when
        /// there is no list or no match. A field named "Account__c" is found by "ACCOUNT__C" but
        /// not by "account__c", because only the stored side is uppercased. The result is typed
        /// Object, so callers must cast it.
        /// </summary>
        public Object getField(String key)
        {
            if (this.fields != null)
            {
                for (int i = 0; i < fields.Count; i++)
                {
                    FieldStructureWrapper fieldStructure = fields[i];
                    if (key == fieldStructure.getName().ToUpper())
                    {
                        return fieldStructure;
                    }
                }
            }
            return null;
        }

        public bool isActivateable()
        {
            return activateable;
        }

        public void setActivateable(bool activateable)
        {
            this.activateable = activateable;
        }

        public bool isCreateable()
        {
            return createable;
        }

        public void setCreateable(bool createable)
        {
            this.createable = createable;
        }

        public bool isCustom()
        {
            return custom;
        }

        public void setCustom(bool custom)
        {
            this.custom = custom;
        }

        public bool isDeleteable()
        {
            return deleteable;
        }

        public void setDeleteable(bool deleteable)
        {
            this.deleteable = deleteable;
        }

        public bool isQueryable()
        {
            return queryable;
        }

        public void setQueryable(bool queryable)
        {
            this.queryable = queryable;
        }

        public bool isReplicateable()
        {
            return replicateable;
        }

        public void setReplicateable(bool replicateable)
        {
            this.replicateable = replicateable;
        }

        public bool isRetrieveable()
        {
            return retrieveable;
        }

        public void setRetrieveable(bool retrieveable)
        {
            this.retrieveable = retrieveable;
        }

        public bool isSearchable()
        {
            return searchable;
        }

        public void setSearchable(bool searchable)
        {
            this.searchable = searchable;
        }

        public bool isUndeleteable()
        {
            return undeleteable;
        }

        public void setUndeleteable(bool undeleteable)
        {
            this.undeleteable = undeleteable;
        }

        public bool isUpdateable()
        {
            return updateable;
        }

        public void setUpdateable(bool updateable)
        {
            this.updateable = updateable;
        }

        public int getNumberOfFields()
        {
            return numberOfFields;
        }

        public void setNumberOfFields(int numberOfFields)
        {
            this.numberOfFields = numberOfFields;
        }

        public String getObjectName()
        {
            return this.objectName;
        }

        public void setObjectName(String objectName)
        {
            this.objectName = objectName;
        }

        public String getObjactLabel()
        {
            return this.objactLabel;
        }

        public void setObjactLabel(String objectLabel)
        {
            this.objactLabel = objectLabel;
        }

        public List<string[]> getChildRelationshipNames()
        {
            return childRelationshipNames;
        }

        public void setChildRelationshipNames(List<string[]> childRelationshipNames)
        {
            this.childRelationshipNames = childRelationshipNames;
        }

        /// <summary>
        /// Appends a {childTableName, childRelationshipName} pair and creates the list on first
        /// use. Repeated table names are kept, and lookups return the earliest one.
        /// </summary>
        public void putChildRelationshipName(String childTableName, String childRelationshipName)
        {
            if (childRelationshipNames == null)
            {
                childRelationshipNames = new List<string[]>();
            }
            string[] strRelation = { childTableName, childRelationshipName };
            childRelationshipNames.Add(strRelation);
        }

        /// <summary>
        /// Matches the uppercased first element of each pair against childTableName and returns the
        /// second element of the first match. It returns null when the list is null or nothing
        /// matches, so the argument must already be uppercase.
        /// </summary>
        public String getChildRelationshipName(String childTableName)
        {
            if (this.childRelationshipNames != null)
            {
                for (int i = 0; i < childRelationshipNames.Count;i++ )
                {
                    string[] strRelation = childRelationshipNames[i];
                    if (childTableName == strRelation[0].ToUpper())
                    {
                        return strRelation[1];
                    }
                }
            }
            return null;
        }

        public List<string[]> getChildRelationshipObjectNames()
        {
            return childRelationshipObjectNames;
        }

        public void setChildRelationshipObjectNames(List<string[]> childRelationshipObjectNames)
        {
            this.childRelationshipObjectNames = childRelationshipObjectNames;
        }

        /// <summary>
        /// Appends a {childRelationshipName, childSobjectName} pair and creates the list on first
        /// use.
        /// </summary>
        public void putChildRelationshipObjectName(String childRelationshipName, String childSobjectName)
        {
            if (childRelationshipObjectNames == null)
            {
                childRelationshipObjectNames = new List<string[]>();
            }
            string[] strRelation = { childRelationshipName, childSobjectName };
            childRelationshipObjectNames.Add(strRelation);
        }

        /// <summary>
        /// Compares the argument with the uppercased first element of each pair, which is the
        /// relationship name stored by putChildRelationshipObjectName, and returns the child object
        /// name. It returns null when the list is null or nothing matches.
        /// </summary>
        public String getChildRelationshipObjectName(String childTableName)
        {
            if (this.childRelationshipObjectNames != null)
            {
                for (int i = 0; i < childRelationshipObjectNames.Count; i++)
                {
                    string[] strRelation = childRelationshipObjectNames[i];
                    if (childTableName == strRelation[0].ToUpper())
                    {
                        return strRelation[1];
                    }
                }
            }
            return null;
        }
    }
}
