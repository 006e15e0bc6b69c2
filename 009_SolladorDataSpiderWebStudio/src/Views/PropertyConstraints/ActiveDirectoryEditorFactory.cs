/*
 * Produces a button or link that opens a modal Active Directory search-items editor for the field.
 * Current and default items come from the constraint's settingItemValue and defaultItemValue
 * entries. These are read on each click, so later constraint changes are picked up. Unlike
 * ActionButtonFactory, the click does not call the field's OnActionPerformed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.ActiveDirectory;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class ActiveDirectoryEditorFactory : FieldConstraintEditorFactory
    {
        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            ActionButton button = null;
            // Any buttonType other than "button" or "link" throws.
            switch ((string)field.FieldConstraint["buttonType"])
            {
                case "button":
                    button = new ActionButton(field.Property, context);
                    break;
                case "link":
                    button = new LinkActionButton(field.Property, context);
                    break;
                default:
                    throw new InvalidOperationException();
            }

            button.ActionPerformed += (s, e) =>
            {
                string settingItemValue = (string)field.FieldConstraint["settingItemValue"];
                string defaultItemValue = (string)field.FieldConstraint["defaultItemValue"];
                string wizardIconFileName = (string)field.FieldConstraint["wizardIconFileName"];
                // A new dialog and view model are built on each click, so no edit state carries
                // over between openings.
                var dlg = new ActiveDirectorySearchItemsEditor();
                var dlgVM = new ActiveDirectorySearchItemsEditorViewModel(field, dlg);
                // The current setting is loaded first, then the default items the editor can fall
                // back to.
                dlgVM.Items.InitItems(settingItemValue);
                dlgVM.Items.InitDefaultItems(defaultItemValue);
                dlg.DataContext = dlgVM;
                // Shown modally over the main content panel.
                DialogUtil.ShowModalDialog(Studio.MainContentPanel, dlg);
            };

            return button;
        }

        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            // No column for this constraint type; returns null for reference types.
            return default(TColumn);
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            // No cell editor for this constraint type.
            return null;
        }
    }
}
