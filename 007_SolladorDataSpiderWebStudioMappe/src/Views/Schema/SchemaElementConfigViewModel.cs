/*
 * Backs the settings dialog for a schema element, which has a settings tab and a namespaces tab.
 * The constructor loads the element's name, predicate (edited as "index"), comment and namespace
 * declarations. Input elements also get an index field, which must be empty or an integer. The
 * index check and the namespace check both report under the "Groups" key, so each one clears that
 * key only when the other also passes. Apply rewrites the model from the edited values and
 * replaces its whole namespace list with the table rows.
 */
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.ComponentModel;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{
    public class SchemaElementConfigViewModel : TemplatePropertyConfigViewModel
    {
        private readonly SchemaElementModel model;
        private SimpleProperty comment = new SimpleProperty("comment", "");
        private SimpleProperty index = new SimpleProperty("index", "");
        /// <summary>
        /// Each row is a string array in column order, so element 0 is the prefix and element 1 is
        /// the URI; Apply relies on this order.
        /// </summary>
        private TableProperty namespaces = new TableProperty("namespaces", new string[] { "prefix", "uri" });

        public SchemaElementConfigViewModel(SchemaElementModel model)
        {
            this.model = model;

            // These values are loaded before any change handler is subscribed, so the starting
            // name, index and namespaces are not validated until edited.
            Name = model.QName;
            index.Value = model.Predicate;
            comment.Value = model.Comment;
            FieldConstraint prefixConstraint = FieldConstraintUtil.CreateFillin("prefix", "namespace", MapperStrings.SchemaElementConfigPrefixLabel);
            prefixConstraint.SetConstraintValue("initialValue", new ConstraintValue(typeof(string), ""));
            FieldConstraint uriConstraint = FieldConstraintUtil.CreateFillin("uri", "namespace", "URI");
            uriConstraint.SetConstraintValue("initialValue", new ConstraintValue(typeof(string), ""));
            FieldConstraint namespacesConstraint = FieldConstraintUtil.CreateTable(
                "namespaces",
                "namespace",
                MapperStrings.SchemaElementConfigNamespaceLabel,
                true,
                new FieldConstraint[] {
                    prefixConstraint,
                    uriConstraint,
                });

            // The table is pre-filled only when the element already declares namespaces; otherwise
            // the table constraint gets no initial rows from the model.
            if (model.Namespaces.ChildCount > 0)
            {
                List<string[]> storedNamespaces = new List<string[]>();

                foreach (SchemaNamespaceModel ns in model.Namespaces)
                {
                    // Turns the declaring attribute name into a bare prefix: "xmlns" becomes ""
                    // for the default namespace, and "xmlns:foo" becomes "foo". Apply reverses
                    // this.
                    string prefix = ns.QName == "xmlns" ? "" : ns.QName.Replace("xmlns:", "");
                    storedNamespaces.Add(new string[] { prefix, ns.Uri });
                }
                // Rows are stored as a jagged array of {prefix, uri} pairs, matching the column
                // order of the table.
                namespacesConstraint.SetConstraintValue("initialValue", new ConstraintValue(typeof(string[][]), storedNamespaces.ToArray()));
            }

            ConfigElementField[] settingFields = null;

            // Only input elements show and validate the index; output elements get just the
            // comment field.
            if (model.InputOutputKind == Mapper.Models.MappingIOModel.InputOutput.Input)
            {
                // 入力スキーマ要素の設定／マッピング設定
                FieldConstraint indexFillin = FieldConstraintUtil.CreateFillin("index", "default", MapperStrings.SchemaElementConfigIndexLabel);
                ConfigElementField indexField = new ConfigElementField(indexFillin, index);
                settingFields = new ConfigElementField[] {
                    indexField,
                    new ConfigElementField(FieldConstraintUtil.CreateFillin("comment", "default", MapperStrings.SchemaElementConfigCommentLabel), comment)
                };

                this.index.PropertyValueChanged += (s, e) =>
                {
                    int j;
                    // Empty means no predicate. TryParse accepts forms such as "3" or "-1", while
                    // "abc" or "1.5" fail and set the field and Groups errors.
                    if (index.Value == "" ||
                        int.TryParse(index.Value, out j))
                    {
                        indexFillin.ErrorMessage = null;
                        indexField.FieldConstraint = indexFillin;
                        // The index check and the namespace check both report under the "Groups"
                        // key, so it is reset only while the namespaces have no error.
                        if (!namespacesConstraint.HasError)
                        {
                            this.ResetPropertyError("Groups");
                        }
                    }
                    else
                    {
                        indexFillin.ErrorMessage = MapperStrings.SchemaElementConfigInvalidIndexError;
                        indexField.FieldConstraint = indexFillin;
                        this.NotifyPropertyError("Groups", MapperStrings.SchemaElementConfigInvalidIndexError);
                    }
                };
            }
            else
            {
                // 出力スキーマ要素の設定
                settingFields = new ConfigElementField[] {
                    new ConfigElementField(FieldConstraintUtil.CreateFillin("comment", "default", MapperStrings.SchemaElementConfigCommentLabel), comment)
                };
            }

            // "defalt" is the group's identifier as used here.
            ConfigElementGroup group = new SimpleConfigElementGroup("defalt", MapperStrings.SchemaElementConfigSettingTabLabel, settingFields);
            this.Groups.Add(group);

            // スキーマ要素の設定／名前空間タブ
            ConfigElementField namespacesField = new ConfigElementField(namespacesConstraint, namespaces);
            ConfigElementGroup namespaceGroup = new SimpleConfigElementGroup(
                "namespace",
                MapperStrings.SchemaElementConfigNamespaceTabLabel,
                new ConfigElementField[] { namespacesField });
            this.Groups.Add(namespaceGroup);

            // Validation runs again over the whole table on every edit. Stale per-row messages are
            // cleared first, so each pass reflects only the current rows.
            this.namespaces.PropertyValueChanged += (s, e) =>
            {
                // 名前空間タブでのエラー表示をクリア
                prefixConstraint.ColumnErrorMessages.Clear();
                uriConstraint.ColumnErrorMessages.Clear();
                // 名前空間の接頭辞の値を検証します。
                string[] prefixValues = this.namespaces.GetColumnValues("prefix");
                for (int i = 0; i < prefixValues.Length; ++i)
                {
                    // 空文字はデフォルトの名前空間として許容します。
                    if (prefixValues[i] != "")
                    {
                        // 名前空間の接頭辞の検証
                        if (XmlReader.IsName(prefixValues[i]) == false || prefixValues[i].Contains(":"))
                        {
                            prefixConstraint.ColumnErrorMessages.Add(i, MapperStrings.SchemaElementConfigInvalidPrefixError);
                        }
                    }
                    // 名前空間の接頭辞の重複検査
                    if (prefixValues.Where((col, j) => i != j).Any((col) => col == prefixValues[i]))
                    {
                        prefixConstraint.ColumnErrorMessages.Add(i, MapperStrings.SchemaElementConfigDuplicatedPrefixError);
                    }
                }
                // 名前空間URI検証
                string[] uriValues = this.namespaces.GetColumnValues("uri");
                // Any non-empty URI passes; only blank URIs are flagged.
                for (int j = 0; j < uriValues.Length; j++)
                {
                    if (uriValues[j] == "")
                    {
                        uriConstraint.ColumnErrorMessages.Add(j, MapperStrings.SchemaElementConfigUriRequiredError);
                    }
                }

                // A row error in either column marks both the table-level constraint and the
                // Groups key.
                if (prefixConstraint.ColumnErrorMessages.Count > 0 || uriConstraint.ColumnErrorMessages.Count > 0)
                {
                    namespacesConstraint.ErrorMessage = MapperStrings.SchemaElementConfigInvalidPrefixError;
                    this.NotifyPropertyError("Groups", MapperStrings.SchemaElementConfigInvalidPrefixError);
                }
                else
                {
                    namespacesConstraint.ErrorMessage = null;
                    int k;
                    // Groups is cleared only if the index check would also pass, using the same
                    // rule as the index handler. For output elements the index is not checked.
                    if (model.InputOutputKind != Mapper.Models.MappingIOModel.InputOutput.Input ||
                        index.Value == "" ||
                        int.TryParse(index.Value, out k))
                    {
                        this.ResetPropertyError("Groups");
                    }
                }
            };
            // Unlike the attribute dialog, no duplicate-name check is made for elements.
            this.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "Name")
                {
                    if (this.Name == "")
                    {
                        this.NotifyPropertyError("Name", MapperStrings.SchemaElementConfigNameRequiredError);
                    }
                    else if (XmlReader.IsName(this.Name) == false)
                    {
                        this.NotifyPropertyError("Name", MapperStrings.SchemaElementConfigInvalidNameError);
                    }
                    else
                    {
                        this.ResetPropertyError("Name");
                    }
                }
            };
        }

        public override string Header
        {
            get { return ""; }
        }

        public override string DisplayName
        {
            get
            {
                // Any kind other than Input gets the output text.
                if (model.InputOutputKind == Mapper.Models.MappingIOModel.InputOutput.Input)
                {
                    return MapperStrings.InputSchemaElementConfigDisplayName;
                }
                return MapperStrings.OutputSchemaElementConfigDisplayName;
            }
        }

        public override string Description
        {
            get
            {
                if (model.InputOutputKind == Mapper.Models.MappingIOModel.InputOutput.Input)
                {
                    return MapperStrings.InputSchemaElementConfigDescription;
                }
                return MapperStrings.OutputSchemaElementConfigDescription;
            }
        }

        public override Property[] GetProperties()
        {
            // Same pair as the attribute dialog, index then comment; namespaces are not included.
            return new Property[] { index, comment };
        }

        /// <summary>
        /// 設定値をモデルに反映します。
        /// </summary>
        public override void Apply(Action callback = null)
        {
            model.QName = this.Name;
            model.Predicate = index.Value;
            model.Comment = comment.Value;
            // The list is cleared and rebuilt in table order, so rows deleted in the dialog
            // disappear from the model.
            model.Namespaces.Clear();
            foreach (string[] ns in namespaces.Values)
            {
                // Reverses the constructor's conversion: a row {"ns", "urn:x"} becomes a
                // declaration named "xmlns:ns", and an empty prefix becomes the default-namespace
                // constructor.
                if (ns[0] == "")
                {
                    // 空接頭辞はデフォルトの名前空間
                    model.Namespaces.Add(new SchemaNamespaceModel(ns[1]));
                }
                else
                {
                    model.Namespaces.Add(new SchemaNamespaceModel(ns[1], "xmlns:" + ns[0]));
                }
            }

            // The callback runs only after the name, predicate, comment and namespaces have all
            // been written.
            if (callback != null)
            {
                callback();
            }
        }


    }
}
