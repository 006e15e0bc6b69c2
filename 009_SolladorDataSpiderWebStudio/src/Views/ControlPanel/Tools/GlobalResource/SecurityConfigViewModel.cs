/*
 * Loads and edits the owner, group and read/write permission mode of a global resource, then sends
 * them back to the resource service. Construction fetches the current security info, stores owner,
 * group and mode in fields, then fetches user and group names and builds three editable fields
 * from them: an owner combo box, a group combo box and a three-row permission table. Change
 * handlers on those fields write each edit back into owner, group or mode. Update packs whatever
 * those three values hold at that moment into a SecurityInfo and passes it to the service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalResource;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Common;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using PropertyChangedEventArgs = Sollador.DataSpider.WebStudio.Models.Properties.PropertyChangedEventArgs;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
    /// <summary>
    /// Exposes the editable fields for binding and keeps the last loaded or edited security values
    /// for a later Update call.
    /// </summary>
    public class SecurityConfigViewModel : INotifyPropertyChanged
    {
        private readonly IUserService userService;
        private readonly IGlobalResourceService globalResourceService;

        /// <summary>
        /// Stays null until both service callbacks in Init have run, so a binding may first see no
        /// fields.
        /// </summary>
        private ConfigElementField[] fields;
        private string owner, group;
        private int mode;

        /// <summary>
        /// Starts with an empty delegate so the Fields setter can raise the event without a null
        /// check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate {};

        public SecurityConfigViewModel(string name, string type)
        {
            userService = Studio.StudioContext.GetService<IUserService>();
            globalResourceService = Studio.StudioContext.GetService<IGlobalResourceService>();
            Init(name, type);
        }

        public void Update(string name, string type, Action callback)
        {
            // Sends the current values, which reflect any edits made through the field handlers.
            SecurityInfo securityInfo = new SecurityInfo {Owner = owner, Group = group, Mode = mode};
            globalResourceService.UpdateSecurityInfo(name, type, securityInfo, () =>
            {
                // The callback is optional; a null callback is skipped once the service reports
                // completion.
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public ConfigElementField[] Fields
        {
            get
            {
                return fields;
            }
            set
            {
                fields = value;
                // Raising the event lets bound views rebuild once the fields arrive
                // asynchronously.
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Fields"));
            }
        }

        private void Init(string name, string type)
        {
            globalResourceService.GetSecurityInfo(name, type, securityInfo =>
                                                              {
                                                                  // The values are stored before user and group names
                                                                  // are requested, so CreateFields can seed its
                                                                  // properties and the permission rows from them.
                                                                  owner = securityInfo.Owner;
                                                                  group = securityInfo.Group;
                                                                  mode = securityInfo.Mode;
                                                                  userService.GetUserAndGroupNames((users, groups) =>
                {
                    Fields = CreateFields(users, groups);
                });
            });
        }

        private ConfigElementField[] CreateFields(string[] users, string[] groups)
        {
            // Each property subscribes to its handler here, so edits to these fields update owner,
            // group and mode directly.
            List<ConfigElementField> fileds = new List<ConfigElementField>();

            var ownerConstraint = FieldConstraintUtil.CreateCombobox("owner", "security", GlobalResourceStrings.Owner, CreateItems(users));
            var ownerProperty = new SimpleProperty("owner", owner);
            ownerProperty.PropertyValueChanged += OnOwnerPropertyValueChanged;
            fileds.Add(new ConfigElementField(ownerConstraint, ownerProperty));

            var groupConstraint = FieldConstraintUtil.CreateCombobox("group", "security", GlobalResourceStrings.Group, CreateItems(groups));
            var groupProperty = new SimpleProperty("group", group);
            groupProperty.PropertyValueChanged += OnGroupPropertyValueChanged;
            fileds.Add(new ConfigElementField(groupConstraint, groupProperty));

            List<FieldConstraint> grantConstraints = new List<FieldConstraint>();
            // The grantee column only labels each row, so it is turned off and made read-only;
            // users can change just the read and write boxes.
            var granteeConstraint = FieldConstraintUtil.CreateFillin("grantee", "grantee", " ");
            granteeConstraint.SetConstraintValue("enabled", new ConstraintValue(typeof(bool), false));
            granteeConstraint.SetConstraintValue("editable", new ConstraintValue(typeof(bool), false));
            grantConstraints.Add(granteeConstraint);
            grantConstraints.Add(FieldConstraintUtil.CreateCheckBox("read", "read", GlobalResourceStrings.GranteeRead));
            grantConstraints.Add(FieldConstraintUtil.CreateCheckBox("write", "write", GlobalResourceStrings.GranteeWrite));
            var permissionConstraint = FieldConstraintUtil.CreateTable("permission", "security", GlobalResourceStrings.Permissions, grantConstraints.ToArray());

            // Row order matters: row 0 is owner, row 1 is group and row 2 is others, which matches
            // the order CalculateMode passes to SecurityInfo.
            TableProperty permissionProperty = new TableProperty("key", new[]{"grantee", "read", "write"});
            // Each cell holds a flag read from the loaded mode and turned into text.
            permissionProperty.AddRow(new []{GlobalResourceStrings.Owner, FilePermission.UserCanRead(mode).ToString(), FilePermission.UserCanWrite(mode).ToString()});
            permissionProperty.AddRow(new []{GlobalResourceStrings.Group, FilePermission.GroupCanRead(mode).ToString(), FilePermission.GroupCanWrite(mode).ToString()});
            permissionProperty.AddRow(new []{GlobalResourceStrings.Others, FilePermission.OthersCanRead(mode).ToString(), FilePermission.OthersCanWrite(mode).ToString()});
            permissionProperty.PropertyValueChanged += OnPermissionPropertyValueChanged;
            fileds.Add(new ConfigElementField(permissionConstraint, permissionProperty));
            return fileds.ToArray();
        }

        private void OnOwnerPropertyValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // The event carries the changed property itself, so its current value becomes the new
            // owner.
            var property = (SimpleProperty)e.NewValue;
            owner = property.Value;
        }

        private void OnGroupPropertyValueChanged(object sender, PropertyChangedEventArgs e)
        {
            var property = (SimpleProperty)e.NewValue;
            group = property.Value;
        }

        private void OnPermissionPropertyValueChanged(object sender, PropertyChangedEventArgs e)
        {
            var property = (TableProperty) e.NewValue;
            // Any cell change recomputes the whole mode from all three rows rather than changing a
            // single flag.
            mode = CalculateMode(property);
        }

        private static int CalculateMode(TableProperty property)
        {
            return SecurityInfo.CalculateMode(
                property.GetRow(0),
                property.GetRow(1),
                property.GetRow(2));
        }

        /// <summary>
        /// Each combo-box item uses the same name for its value and its display text; an empty
        /// array gives an empty list.
        /// </summary>
        private Item[] CreateItems(string[] array)
        {
            List<Item> items = new List<Item>();
            foreach(var element in array)
            {
                items.Add(new Item{Value = element, DisplayString = element});
            }
            return items.ToArray();
        }
    }
}
