/*
 * Builds the editable security settings for a global schema (owner, group and a read/write
 * permission grid) and records the user's edits to them. The constructor copies owner, group and
 * mode from the schema and keeps a snapshot of them for IsModified. It then asks the user service
 * for user and group names, and its callback builds the fields and assigns Fields. Each field's
 * value-changed handler writes back into owner, group or mode. GetSecurityInfo and IsModified
 * therefore reflect the edits those handlers have received, without reading the fields.
 */
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalSchema;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Common;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalSchema {
    public class SecurityConfigViewModel : INotifyPropertyChanged {

        private readonly IUserService userService;
        
        /// <summary>
        /// Snapshot of owner, group and mode taken at construction. IsModified compares against it,
        /// so an edit that returns to the original value counts as unmodified.
        /// </summary>
        private readonly SecurityInfo initialState;

        private String owner, group;
        
        /// <summary>
        /// Permission bits. SecurityInfo.CalculateMode packs them from the permission table rows,
        /// and the FilePermission checks in CreateFields unpack them.
        /// </summary>
        private int mode;

        private ConfigElementField[] fields;
        
        public SecurityConfigViewModel(GlobalSchemaModel schema) {
            userService = Studio.StudioContext.GetService<IUserService>();
            owner = schema.Schema.Owner;
            group = schema.Schema.Group;
            mode = schema.Schema.Mode;

            initialState = new SecurityInfo {
                Owner = owner,
                Group = group,
                Mode = mode
            };

            // Fields stays null until this callback runs. Its setter raises PropertyChanged, so a
            // bound view picks up the fields once the names have arrived.
            userService.GetUserAndGroupNames((users, groups) => {
                Fields = CreateFields(users, groups);
            });
        }

        #region Methods
        
        /// <summary>
        /// True when any of owner, group or mode differs from the snapshot. For example, changing
        /// the owner and then changing it back yields false.
        /// </summary>
        public Boolean IsModified() {
            return initialState.Owner != owner ||
                initialState.Group != group ||
                initialState.Mode != mode;
        }

        public SecurityInfo GetSecurityInfo() {
            return new SecurityInfo() {
                Owner = owner,
                Group = group,
                Mode = mode
            };
        }
        #endregion

        public ConfigElementField[] Fields {
            get {
                return fields;
            }
            set {
                fields = value;
                // Needs no null check, because PropertyChanged starts with an empty handler.
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Fields"));
            }
        }
        
        #region Create Field
        /// <summary>
        /// Builds three fields in order: an owner combo box listing users, a group combo box
        /// listing groups, and a permission table. The table has a fixed grantee column and read
        /// and write check boxes.
        /// </summary>
        private ConfigElementField[] CreateFields(IEnumerable<String> users, IEnumerable<String> groups) {
            List<ConfigElementField> configFields = new List<ConfigElementField>();

            FieldConstraint comboConstraint = FieldConstraintUtil.CreateCombobox("owner", "security", GlobalSchemaStrings.Owner, CreateItems(users));
            SimpleProperty ownerProperty = new SimpleProperty("owner", owner);
            ownerProperty.PropertyValueChanged += OnOwnerPropertyValueChanged;
            configFields.Add(new ConfigElementField(comboConstraint, ownerProperty));

            comboConstraint = FieldConstraintUtil.CreateCombobox("group", "security", GlobalSchemaStrings.Group, CreateItems(groups));
            SimpleProperty groupProperty = new SimpleProperty("group", group);
            groupProperty.PropertyValueChanged += OnGroupPropertyValueChanged;
            configFields.Add(new ConfigElementField(comboConstraint, groupProperty));

            List<FieldConstraint> columnConstraints = new List<FieldConstraint>();
            // The grantee column only labels each row, so it is created disabled and not editable.
            FieldConstraint fillin = FieldConstraintUtil.CreateFillin("grantee", "grantee", " ");
            fillin.SetConstraintValue("enabled", new ConstraintValue(typeof(bool), false));
            fillin.SetConstraintValue("editable", new ConstraintValue(typeof(bool), false));
            columnConstraints.Add(fillin);
            columnConstraints.Add(FieldConstraintUtil.CreateCheckBox("read", "read", GlobalSchemaStrings.UseSchema));
            columnConstraints.Add(FieldConstraintUtil.CreateCheckBox("write", "write", GlobalSchemaStrings.EditSchema));
            
            FieldConstraint tableConstraint = FieldConstraintUtil.CreateTable("permission", "security", GlobalSchemaStrings.Permission, columnConstraints.ToArray());

            // Rows must be added in owner, group, others order, because CalculateMode reads rows
            // 0, 1 and 2 in that order when it rebuilds mode.
            TableProperty tableProperty = new TableProperty("key", new String[] { "grantee", "read", "write" });
            tableProperty.AddRow(new String[] { GlobalSchemaStrings.Owner, FilePermission.UserCanRead(mode).ToString(), FilePermission.UserCanWrite(mode).ToString() });
            tableProperty.AddRow(new String[] { GlobalSchemaStrings.Group, FilePermission.GroupCanRead(mode).ToString(), FilePermission.GroupCanWrite(mode).ToString() });
            tableProperty.AddRow(new String[] { GlobalSchemaStrings.Others, FilePermission.OthersCanRead(mode).ToString(), FilePermission.OthersCanWrite(mode).ToString() });
            tableProperty.PropertyValueChanged += OnPermissionPropertyValueChanged;
            
            configFields.Add(new ConfigElementField(tableConstraint, tableProperty));
            return configFields.ToArray();
        }

        private void OnOwnerPropertyValueChanged(Object sender, Models.Properties.PropertyChangedEventArgs e) {
            // The event carries the whole changed property in NewValue, so the new selection is
            // read from that property.
            SimpleProperty changed = (SimpleProperty)e.NewValue;
            owner = changed.Value;
        }

        private void OnGroupPropertyValueChanged(Object sender, Models.Properties.PropertyChangedEventArgs e) {
            SimpleProperty changed = (SimpleProperty)e.NewValue;
            group = changed.Value;
        }
        
        private void OnPermissionPropertyValueChanged(Object sender, Models.Properties.PropertyChangedEventArgs e) {
            TableProperty changed = (TableProperty)e.NewValue;
            // Any cell edit recomputes the full mode from all three rows rather than changing a
            // single bit.
            mode = CalculateMode(changed);
        }

        private static int CalculateMode(TableProperty property) {
            return SecurityInfo.CalculateMode(property.GetRow(0), property.GetRow(1), property.GetRow(2));
        }
        
        /// <summary>
        /// Value and display text are the same name, so the combo box shows and stores the raw user
        /// or group name.
        /// </summary>
        private static Item[] CreateItems(IEnumerable<String> values) {
            return values.Select(item => new Item {
                Value = item,
                DisplayString = item
            }).ToArray();
        }
        #endregion

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Starts with an empty handler, so the Fields setter can raise the event with no
        /// subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
        #endregion
    }
}
