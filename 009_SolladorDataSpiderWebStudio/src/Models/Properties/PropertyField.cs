/*
 * Supplies the pieces for turning flat key::attribute fields into property objects. PropertyField
 * names a field key::attribute and splits that name at the first ::. PropertyService sends an
 * encoded string as a parseProperties command and hands the returned key/value pairs to a
 * callback. PropertyUtil.CreateProperty takes the fields of one property, indexed by attribute
 * name, and builds a SimpleProperty, TableProperty or TreeProperty according to the type field.
 */
using System;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Resources;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Models.Properties {

    public class PropertyField : StringField {
        public PropertyField(string name, string defaultValue)
            : base(name, defaultValue) {
        }

        public PropertyField(string key, string attribute, string defaultValue)
            : this(key + "::" + attribute, defaultValue) {
        }

        public string KeyName {
            // Name must contain ::, otherwise IndexOf gives -1 and Substring throws. For
            // t::row::0::column::a this returns t.
            get { return Name.Substring(0, Name.IndexOf("::")); }
        }

        public string AttributeName {
            get {
                // Everything after the first ::, so t::row::0::column::a gives row::0::column::a.
                int offset = Name.IndexOf("::") + 2;
                return Name.Substring(offset, Name.Length - offset);
            }
        }
    }

    public class PropertyService : BaseService, IPropertyService {

        public PropertyService(StudioContext studioContext)
            : base(studioContext) {
        }

        public void ParseJavaPropertiesAsync(StudioContext context, string encodedString, Action<System.Collections.Generic.IDictionary<string, string> > callback) {
            Command command = new Command("parseProperties");
            command.AddParam(new Param("encoded", encodedString));

            Request request = new Request().Command(command);
            // The response's first result must carry property params, each with a key and a value.
            // A repeated key makes Dictionary.Add throw inside the response handler.
            context.PostCommandAsync("designerService", request, delegate(Response response) {
                var dict = new System.Collections.Generic.Dictionary<string, string>();
                foreach (Param param in response.Results[0].GetParams("property")) {
                    dict.Add(param["key"], param["value"]);
                }
                // The callback is optional; without one the parsed dictionary is dropped.
                if (callback != null) {
                    callback(dict);
                }
            }, true, true);
        }

    }

    /// <summary>
    /// Provides collection of utilities that creates property related objects from data values.
    /// </summary>
    public static class PropertyUtil {

        /// <summary>
        /// Factory operation for property creation.
        /// </summary>
        /// <param name="propertyFields">Mapping of attribute name with property field</param>
        /// <returns>Created property instance</returns>
        public static Property CreateProperty(System.Collections.Generic.Dictionary<string, PropertyField> propertyFields) {
            Property result = null;

            // The type field must be present. An unknown type value matches no case, and the
            // method returns null.
            switch(propertyFields["type"].TypedValue) {

                case "simple":
                case "resource":
                    result = new SimpleProperty(propertyFields["type"], propertyFields["value"]);
                    break;

                case "table": {
                    string[] columnNames = new string[] { };
                    if(propertyFields.ContainsKey("columns")) {
                        // Column names arrive joined with ::, as TableProperty.ColumnsField writes
                        // them. Without a columns field the table has no columns.
                        columnNames = propertyFields["columns"].TypedValue.Split(new string[] { "::" }, StringSplitOptions.None);
                    }

                    // The table takes its name from the key part of the type field's name.
                    TableProperty table = new TableProperty(propertyFields["type"].KeyName, columnNames);

                    // The rows field is required and must parse as an integer.
                    int numberOfRows = int.Parse(propertyFields["rows"].TypedValue);
                    for(int row = 0; row < numberOfRows; row++) {
                        System.Collections.Generic.List<string> vals = new System.Collections.Generic.List<string>();
                        foreach(string column in table.ColumnNames) {
                            // Example: with columns a,b, rows 1 and only row::0::column::a
                            // present, the row becomes [that value, ""]. Missing cells become
                            // empty strings.
                            string key = string.Format("row::{0}::column::{1}", row, column);
                            if(propertyFields.ContainsKey(key)) {
                                vals.Add(propertyFields[key].TypedValue);
                            } else {
                                vals.Add("");
                            }
                        }

                        table.AddRow(vals.ToArray());
                    }

                    result = table;
                    break;
                }

                case "tree": {
                    System.Collections.Generic.List<PropertyField> treeFields = new System.Collections.Generic.List<PropertyField>();
                    foreach(var field in propertyFields.Values) {
                        // Every field except type goes to the tree builder, whatever its
                        // attribute.
                        if(!field.AttributeName.Equals("type")) {
                            treeFields.Add(field);
                        }
                    }

                    var rootNode = TreeProperty.CreateNodesFromPropertyFields(treeFields.ToArray());
                    var tree = new TreeProperty(propertyFields["type"], rootNode);
                    result = tree;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Extension method. It is true only for a SimpleProperty whose type value is resource;
        /// other property kinds and null give false.
        /// </summary>
        public static bool IsResourceProperty(this Property property) {
            return property is SimpleProperty && ((SimpleProperty) property).TypeField.TypedValue == "resource";
        }
    }
}
