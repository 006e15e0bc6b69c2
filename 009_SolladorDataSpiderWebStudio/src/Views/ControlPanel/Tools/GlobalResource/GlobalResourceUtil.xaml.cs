/*
 * Builds and shows the wizard for creating a global resource, and holds the dialog size that the
 * edit dialog also uses. A resource selection page and a configuration page share one new
 * GlobalResourceInfo, so what is picked on the first page reaches the second. The shorter overload
 * passes a null module name; a save then runs the caller's callback if one was given.
 */
using System;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalResource;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
    public static class GlobalResourceUtil
    {
        public const int DialogHeight = 625;

        public const int DialogWidth = 500;

        public static void ShowCreateConfigDialog(
            StudioContext context,
            Panel owner,
            Action saveCompletedCallback )
        {
            ShowCreateConfigDialog( context, owner, null, saveCompletedCallback );
        }

        public static void ShowCreateConfigDialog(
            StudioContext context,
            Panel owner,
            string moduleName,
            Action saveCompletedCallback )
        {
            var dialog = new WizardDialog( GlobalResourceStrings.CreateDialogHeader );
            dialog.Height = GlobalResourceUtil.DialogHeight;
            dialog.Width = GlobalResourceUtil.DialogWidth;
            var info = new GlobalResourceInfo();

            // Both pages get the same info object; the selection page fills it before the config
            // page uses it.
            dialog.Append( new ResourceSelectionPage( info, moduleName ) );
            var resourceConfigPage = new ResourceConfigPage( context, ConfigMode.Create, info, dialog.ButtonModel );
            resourceConfigPage.SaveCompleted += delegate
            {
                // The callback is optional, so null is checked before invoking.
                if ( saveCompletedCallback != null )
                {
                    saveCompletedCallback();
                }
            };
            dialog.Append( resourceConfigPage );
            dialog.Show( owner );
        }
    }
}
