/*
 * Fills the context menus of element and attribute nodes in the mapping schema tree. Each setup
 * method first clears the node's menu, and it adds items only when the schema can be edited. A
 * read-only schema leaves the menu empty. Element menus offer edit, add child element or
 * attribute, cut/copy/paste and delete. Attribute menus offer edit, cut/copy and delete. Delete is
 * added only when the parent node is an element node, so a node without an element parent cannot
 * be deleted from its menu. Add commands create the new model at once but attach it to the parent
 * model only when the configuration dialog finishes.
 */
using System;
using Sollador.DataSpider.WebStudio.Designer.Views;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{
    public static class MappingSchemaMenuUtil
    {

        /// <summary>
        /// Safe to call again for the same node: the menu is cleared first, so items are not
        /// duplicated.
        /// </summary>
        public static void SetupElementIONodeCommandItems(ElementIONodeViewModel elementIONode, SchemaBaseModel schema, 
            SchemaElementModel model, MappingTreeNodeViewModel parent, IEditCommands editCommands)
        {
            elementIONode.CommandItems.Clear();

            if (schema.CanEditSchema)
            {
                elementIONode.CommandItems.Add(new CommandMenuItemViewModel(MapperStrings.SchemaContextMenuEdit, param =>
                {
                    // The dialog edits the existing model directly; there is no Finished handler,
                    // unlike the add commands.
                    var vm = new SchemaElementConfigViewModel(model);

                    PropertyConfigDialog dlg = new PropertyConfigDialog(vm);
                    DialogUtil.ShowModalDialog(dlg);
                }, null));

                var addMenu = new MenuItemContainerViewModel(MapperStrings.SchemaContextMenuAdd); // 추가(&A)

                addMenu.AddSubMenuItem(
                    new CommandMenuItemViewModel(
                        MapperStrings.SchemaContextMenuChildElement, // child-element... (&E)
                        param =>
                        {
                            // The naming manager is seeded with the QNames of the existing child
                            // elements, so the new name is chosen against the current siblings;
                            // any index is written after "_" with nothing after it.
                            var nameManager = new NamingManager(ArrayUtil.Convert(model.Elements.Children, m => m.QName)) { IndexStartStr = "_", IndexEndStr = "" };
                            var newName = nameManager.NewName(MapperStrings.SchemaDefaultElementName);

                            // Created from the schema but not yet in the tree; it is added to
                            // model.Elements only when the dialog raises Finished, so cancelling
                            // leaves it detached.
                            var newModel = schema.CreateElement(newName, "", "");

                            var vm = new SchemaElementConfigViewModel(newModel);
                            var dlg = new PropertyConfigDialog(vm);
                            dlg.Finished += (s, e) => model.Elements.Add(newModel);

                            DialogUtil.ShowModalDialog(dlg);
                        },
                        null));

                addMenu.AddSubMenuItem(
                    new CommandMenuItemViewModel(
                        MapperStrings.SchemaContextMenuAttribute, // attribute (&A)
                        param =>
                        {

                            // Same naming scheme as for child elements, but checked against the
                            // existing attribute names.
                            var nameManager = new NamingManager(ArrayUtil.Convert(model.Attributes.Children, m => m.QName)) { IndexStartStr = "_", IndexEndStr = "" };
                            var newName = nameManager.NewName(MapperStrings.SchemaDefaultAttributeName);

                            var newModel = schema.CreateAttribute(newName, "");


                            // The config view model also receives the current sibling attribute
                            // names alongside the new model.
                            var vm = new SchemaAttributeConfigViewModel(newModel, ArrayUtil.Convert(model.Attributes.Children, m => m.QName));
                            var dlg = new PropertyConfigDialog(vm);
                            // As with elements, the new attribute joins model.Attributes only on
                            // Finished.
                            dlg.Finished += (s, e) => model.Attributes.Add(newModel);

                            DialogUtil.ShowModalDialog(dlg);
                        },
                        null));

                elementIONode.CommandItems.Add(addMenu); // 추가

                elementIONode.CommandItems.Add(new MenuSeparatorViewModel());

                // Cut, Copy and Paste reuse the editor's shared commands; the node only supplies
                // the menu entries.
                elementIONode.CommandItems.Add(new CommandMenuItemViewModel(Sollador.DataSpider.WebStudio.Resources.Controls.MenuStrings.Cut, editCommands.CutCommand, null)); // 잘라내기(&T)
                elementIONode.CommandItems.Add(new CommandMenuItemViewModel(Sollador.DataSpider.WebStudio.Resources.Controls.MenuStrings.Copy, editCommands.CopyCommand, null)); // 복사(&C)
                elementIONode.CommandItems.Add(new CommandMenuItemViewModel(Sollador.DataSpider.WebStudio.Resources.Controls.MenuStrings.Paste, editCommands.PasteCommand, null)); // 붙여넣기(&P)

                elementIONode.CommandItems.Add(new MenuSeparatorViewModel());

                // The Delete entry appears only when the parent is an element node; under any
                // other parent there is no Delete item.
                if ( parent is ElementIONodeViewModel)
                {
                    elementIONode.CommandItems.Add(new CommandMenuItemViewModel(Sollador.DataSpider.WebStudio.Resources.Controls.MenuStrings.Delete, editCommands.DeleteCommand, null)); // 삭제(&L)
                }
            }
        }

        /// <summary>
        /// Mirrors the element setup for an attribute node, but has no Add submenu and no Paste
        /// entry, since an attribute has no children.
        /// </summary>
        public static void SetupAttributeIONodeCommandItems(AttributeIONodeViewModel attributeIONode, SchemaBaseModel schema,
            SchemaAttributeModel model, MappingTreeNodeViewModel parent, IEditCommands editCommands)
        {
            attributeIONode.CommandItems.Clear();

            if (schema.CanEditSchema)
            {
                attributeIONode.CommandItems.Add(new CommandMenuItemViewModel(MapperStrings.SchemaContextMenuEdit, param =>
                {
                    // With no element parent the name list stays empty, so the dialog gets no
                    // sibling names to check against.
                    var attrNames = new string[0];
                    if ( parent is ElementIONodeViewModel)
                    {
                        // The names include this attribute's own current QName, because it is
                        // still among its parent's attributes.
                        attrNames = ArrayUtil.Convert(((ElementIONodeViewModel)parent).SchemaElementModel.Attributes.Children, attr => attr.QName);
                    }
                    var vm = new SchemaAttributeConfigViewModel(model, attrNames);

                    PropertyConfigDialog dlg = new PropertyConfigDialog(vm);
                    DialogUtil.ShowModalDialog(dlg);
                }, null));


                attributeIONode.CommandItems.Add(new MenuSeparatorViewModel());

                attributeIONode.CommandItems.Add(new CommandMenuItemViewModel(Sollador.DataSpider.WebStudio.Resources.Controls.MenuStrings.Cut, editCommands.CutCommand, null)); // 잘라내기(&T)
                attributeIONode.CommandItems.Add(new CommandMenuItemViewModel(Sollador.DataSpider.WebStudio.Resources.Controls.MenuStrings.Copy, editCommands.CopyCommand, null)); // 복사(&C)

                attributeIONode.CommandItems.Add(new MenuSeparatorViewModel());

                // Delete needs an element parent, as for element nodes.
                if (parent is ElementIONodeViewModel)
                {
                    attributeIONode.CommandItems.Add(new CommandMenuItemViewModel(Sollador.DataSpider.WebStudio.Resources.Controls.MenuStrings.Delete, editCommands.DeleteCommand, null)); // 삭제(&L)
                }
            }
        }
    }

}
