/*
 * Wraps a schema model as a tree node and keeps the node's context menu in step with it.
 * UpdateSchema rebuilds the menu from the commands assigned so far, but only when the schema
 * reports CanEditSchema. The add-root entry appears only while the schema has no root element, and
 * the global-schema submenu only once its commands are supplied. RootElementUpdated and
 * RelationsChanged from the schema trigger the rebuild, and Dispose unsubscribes both.
 */
using System;
using System.Windows.Input;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{
    public abstract class SchemaNodeViewModel : MappingTreeNodeViewModel
    {
        public static readonly string TemporarySchemaLabel = MapperStrings.SeriallizerTemporarySchema;

        private readonly SchemaBaseModel schema;
        private bool isGlobalSchemaPresent;
        private ICommand loadSchemaCommand;
        private ICommand addRootElementCommand;
        private ICommand loadGlobalSchemaCommand;
        private ICommand registerGlobalSchemaCommand;
        private ICommand unlinkGlobalSchemaCommand;

        /// <summary>
        /// schema is dereferenced for InputOutput before the body runs, so it must not be null.
        /// UpdateSchema here only clears the menu and raises notifications, because no command has
        /// been assigned yet.
        /// </summary>
        protected SchemaNodeViewModel(MappingTreeNodeViewModel parent, SchemaBaseModel schema) 
            : base(parent, schema.InputOutput)
        {
            this.schema = schema;

            isGlobalSchemaPresent = true;
            UpdateSchema();
            this.schema.RelationsChanged += OnSchemaRelationsChanged;
            this.schema.RootElementUpdated += OnSchemaRootElementUpdated;
        }

        /// <summary>
        /// Base teardown runs first, then the schema handlers are detached, so later schema events
        /// can't rebuild the menu of a disposed node.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            schema.RelationsChanged -= OnSchemaRelationsChanged;
            schema.RootElementUpdated -= OnSchemaRootElementUpdated;
        }

        public SchemaBaseModel Schema
        {
            get { return schema; }
        }

        protected VariableProcessingComponentModel VariableProcessingComponentModel { get; set; }

        /// <summary>
        /// ImageUri is notified alongside this flag so bindings re-read the icon.
        /// </summary>
        public bool IsGlobalSchemaPresent
        {
            get { return isGlobalSchemaPresent; }
            set
            {
                isGlobalSchemaPresent = value;
                NotifyPropertyChanged("IsGlobalSchemaPresent");
                NotifyPropertyChanged("ImageUri");
            }
        }

        /// <summary>
        /// Each assignment appends a menu item while the schema is editable. Assigning
        /// LoadSchemaCommand, then AddRootElementCommand, then calling AddGlobalSchemaCommands
        /// yields the same order UpdateSchema builds.
        /// </summary>
        public ICommand LoadSchemaCommand
        {
            get { return loadSchemaCommand; }
            set
            {
                loadSchemaCommand = value;
                if (schema.CanEditSchema)
                {
                    CommandItems.Add(new CommandMenuItemViewModel(MapperStrings.SchemaContextMenuLoadSchema,
                                                                  loadSchemaCommand, schema));
                }
            }
        }

        /// <summary>
        /// The add-root item is appended only while the schema has no root element.
        /// </summary>
        public ICommand AddRootElementCommand
        {
            get { return addRootElementCommand; }
            set
            {
                addRootElementCommand = value;

                if (schema.CanEditSchema && !HasRootElement())
                {
                    CommandItems.Add(new CommandMenuItemViewModel(MapperStrings.SchemaContextMenuAddRoot,
                                                                  addRootElementCommand, schema));
                }
            }
        }

        /// <summary>
        /// The commands are stored even when editing isn't allowed, so a later UpdateSchema can add
        /// them if CanEditSchema is then true.
        /// </summary>
        public void AddGlobalSchemaCommands(ICommand loadCommand, ICommand unlinkCommand, ICommand registerCommand)
        {
            loadGlobalSchemaCommand = loadCommand;
            unlinkGlobalSchemaCommand = unlinkCommand;
            registerGlobalSchemaCommand = registerCommand;

            if (!schema.CanEditSchema)
                return;

            AddGlobalSchemaCommandMenuItems();
        }

        /// <summary>
        /// Appends a separator, then one submenu holding load and unlink, a separator, and
        /// register.
        /// </summary>
        private void AddGlobalSchemaCommandMenuItems()
        {
            CommandItems.Add(new MenuSeparatorViewModel());
            var subMenuItem = new MenuItemContainerViewModel(MapperStrings.GlobalSchema);
            subMenuItem.AddSubMenuItem(new CommandMenuItemViewModel(MapperStrings.GlobalSchemaLoad,
                                                                   loadGlobalSchemaCommand, schema));
            subMenuItem.AddSubMenuItem(new CommandMenuItemViewModel(MapperStrings.GlobalSchemaUnlink,
                                                                   unlinkGlobalSchemaCommand, schema));
            subMenuItem.AddSubMenuItem(new MenuSeparatorViewModel());
            subMenuItem.AddSubMenuItem(new CommandMenuItemViewModel(MapperStrings.GlobalSchemaRegister,
                                                                   registerGlobalSchemaCommand, schema));

            CommandItems.Add(subMenuItem);
        }

        /// <summary>
        /// Rebuilds from scratch. The property notifications are raised first in every case.
        /// Without an editable schema or a load command the menu stays empty; otherwise it gets
        /// load, then add-root if there is no root element, then the global submenu if its load
        /// command is set.
        /// </summary>
        public void UpdateSchema()
        {
            CommandItems.Clear();
            NotifyPropertyChanged("IsVisible");
            NotifyPropertyChanged("Label");
            NotifyPropertyChanged("ImageUri");

            if (!schema.CanEditSchema || loadSchemaCommand == null)
                return;

            CommandItems.Add(new CommandMenuItemViewModel(MapperStrings.SchemaContextMenuLoadSchema,
                                                          loadSchemaCommand, schema));

            if (!HasRootElement())
            {
                CommandItems.Add(new CommandMenuItemViewModel(MapperStrings.SchemaContextMenuAddRoot,
                                                              addRootElementCommand, schema));
            }

            if (loadGlobalSchemaCommand == null)
                return;

            AddGlobalSchemaCommandMenuItems();
        }

        private bool HasRootElement()
        {
            return schema.RootElement != null;
        }

        /// <summary>
        /// Both schema events pass the rebuild to ThreadUtil.InvokeInMainThread rather than calling
        /// UpdateSchema directly.
        /// </summary>
        private void OnSchemaRootElementUpdated(object sender, SchemaRootElementEventArgs schemaRootElementEventArgs)
        {
            ThreadUtil.InvokeInMainThread(() => UpdateSchema());
        }

        private void OnSchemaRelationsChanged(object sender, EventArgs eventArgs)
        {
            ThreadUtil.InvokeInMainThread(() => UpdateSchema());
        }
    }
}
