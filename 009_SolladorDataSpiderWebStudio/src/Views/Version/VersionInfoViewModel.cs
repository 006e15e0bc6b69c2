/*
 * View model that fetches version details from services found through the studio context and
 * exposes them in a VersionModel. The constructor resolves both services and creates the model
 * before calling Load, because Load's callbacks write into the model. Load issues three
 * independent requests, and each callback sets model properties that raise change notifications,
 * so bound views update as data arrives, in whatever order.
 */
using System;
using System.Windows.Input;
using Sollador.DataSpider.WebStudio.Models.Version;
using Sollador.DataSpider.WebStudio.Resources.Version;
using Sollador.DataSpider.WebStudio.Services;
using static Sollador.DataSpider.WebStudio.Views.Studio;

namespace Sollador.DataSpider.WebStudio.Views.Version
{
    public class VersionInfoViewModel
    {
        private readonly IVersionService versionService;
        private readonly ISystemService systemService;
        private readonly VersionModel model;

        public VersionInfoViewModel()
        {
            versionService = StudioContext.GetService<IVersionService>();
            systemService = StudioContext.GetService<ISystemService>();
            model = new VersionModel();
            Load();
        }

        public VersionModel Model
        {
            get { return model; }
        }

        private void Load()
        {
            systemService.GetSystemProperty("installer.title", prop => model.InstallerTitle = prop.Value);
            versionService.GetComponentInfo(componentInfo =>
                {
                    model.ProductSpecTitle = componentInfo.ProductSpecTitle;
                    model.ProductSpecVersion = componentInfo.ProductSpecVersion;
                    model.PluginModules = componentInfo.PluginModules;
                    model.SystemModules = componentInfo.SystemModules;
                });
            versionService.GetPatchList(patches =>
            {
                // Sorts the received array in place, in ascending order of Applied, before
                // publishing it, so the patch list is shown in that order.
                Array.Sort(patches, (p1,p2) => p1.Applied.CompareTo(p2.Applied));
                model.Patches = patches;
            });
        }
    }

    /// <summary>
    /// Command that closes its dialog; it can always execute, so CanExecuteChanged is never raised.
    /// </summary>
    public class CloseCommand : ICommand
    {
        private readonly VersionInfoDialog dialog;

        public CloseCommand(VersionInfoDialog dialog)
        {
            this.dialog = dialog;
        }

        public event EventHandler CanExecuteChanged = delegate { };

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            dialog.Close();
        }
    }
}
