/*
 * View model for the global resource control panel: it keeps a list of resource models sorted by
 * name and runs load, copy, paste, delete, restart and refresh against an asynchronous service
 * taken from the studio context. Multi-step operations (loading one resource's details, pasting
 * one copy) are iterator methods driven by continuations: each step starts a service call whose
 * callback calls DoNext, and the iterator yields until then. Copy fills a shared list of configs
 * that Paste later consumes one at a time, chaining each paste's callback to the next. Delete and
 * restart rebuild the list once the service reports completion.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Models.GlobalResource;
using Sollador.DataSpider.WebStudio.Services;

#endregion

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
    public class GlobalResourceMainViewModel : StudioBaseViewModel
    {
        #region Class \"LoadGlobalResourceInfo\" related members

        /// <summary>
        /// State carried across the steps of LoadGlobalResourceInfo: Info is filled in step by
        /// step, and Callback receives it once IsEditable has been set.
        /// </summary>
        public class LoadGlobalResourceInfoContext
        {
            public GlobalResourceInfo Info { get; set; }
            public Action<GlobalResourceInfo> Callback { get; set; }
            public bool IsAddingType { get; set; }
        }
        public class LoadGlobalResourceInfoContinuation : Continuation<LoadGlobalResourceInfoContext>
        {
        }

        #endregion


        #region Class \"PasteGlobalResource\" related members

        /// <summary>
        /// State for pasting one copied config; GlobalResourceNames is filled by the first step and
        /// used to pick the new name.
        /// </summary>
        public class PasteGlobalResourceContext
        {
            public string[] GlobalResourceNames { get; set; }
            public GlobalResourceConfig Source { get; set; }
            public Action Callback { get; set; }
        }
        public class PasteGlobalResourceContinuation : Continuation<PasteGlobalResourceContext>
        {
        }

        #endregion


        #region Fields

        private readonly GlobalResourceListViewModel listModel;
        /// <summary>
        /// Configs collected by Copy and read in order by DoPaste; Copy clears it first, so a paste
        /// always uses the latest copy. Additions happen under lockObject.
        /// </summary>
        private readonly List<GlobalResourceConfig> copyList = new List<GlobalResourceConfig>();
        private readonly object lockObject = new object();
        private readonly IGlobalResourceService globalResourceService;
        /// <summary>
        /// True while a list rebuild is waiting for the service; InitListModel returns early while
        /// it is set.
        /// </summary>
        private bool initializing;
        /// <summary>
        /// Index into copyList of the next config DoPaste will paste.
        /// </summary>
        private int pasteIndex;
        private Action pasteCallback;

        #endregion


        #region Methods

        public GlobalResourceMainViewModel(StudioContext studioContext) : base(studioContext)
        {
            // The list must exist before InitListModel runs, since that call clears and refills
            // it.
            listModel = new GlobalResourceListViewModel();
            globalResourceService = studioContext.GetService<IGlobalResourceService>();
            InitListModel();
        }

        public GlobalResourceListViewModel ListModel
        {
            get { return listModel; }
        }

        /// <summary>
        /// Builds a config from the item's resource and runs LoadGlobalResourceInfo with it; when
        /// addingType is set, the type is forced to "default" and the write check is skipped later.
        /// </summary>
        public void Load(GlobalResourceModel item, bool addingType, Action<GlobalResourceInfo> callback)
        {
            var config = new GlobalResourceConfig();
            config.SetValue(item.Resource);
            if (addingType)
            {
                config.Type = "default";
            }
            var context = new LoadGlobalResourceInfoContext
                          {
                              Info = new GlobalResourceInfo { Config = config },
                              Callback = callback,
                              IsAddingType = addingType
                          };
            Continuation<LoadGlobalResourceInfoContext>.Invoke<LoadGlobalResourceInfoContinuation>(LoadGlobalResourceInfo, context);
        }

        /// <summary>
        /// Starts one config load per item; the callback runs once the number of loaded configs
        /// reaches items.Length. For example, with three items it fires on the third response. With
        /// an empty array it is never called.
        /// </summary>
        public void Copy(GlobalResourceModel[] items, Action callback)
        {
            copyList.Clear();
            foreach (var item in items)
            {
                var config = new GlobalResourceConfig();
                config.SetValue(item.Resource);
                globalResourceService.LoadResourceConfig(config, c =>
                                                                 {
                                                                     // Adding and counting under the lock keeps the count
                                                                     // check consistent with the list contents.
                                                                     lock(lockObject)
                                                                     {
                                                                         copyList.Add(c);
                                                                         if (copyList.Count == items.Length && callback != null)
                                                                         {
                                                                             callback();
                                                                         }
                                                                     }
                                                                 });
            }
        }

        /// <summary>
        /// Restarts pasting from the first copied config; if nothing was copied, DoPaste does
        /// nothing and callback is never called.
        /// </summary>
        public void Paste(Action callback)
        {
            pasteIndex = 0;
            pasteCallback = callback;
            DoPaste();
        }

        public void Delete(GlobalResourceModel[] items)
        {
            var resources = new List<Models.GlobalResource.GlobalResource>();
            foreach (var item in items)
            {
                resources.Add(item.Resource);
            }
            // The list is rebuilt from the service only after the delete completes.
            globalResourceService.DeleteGlobalResources(resources.ToArray(), () => InitListModel());
        }

        public void Restart(GlobalResourceModel[] items)
        {
            var resources = new List<Models.GlobalResource.GlobalResource>();
            foreach (var item in items)
            {
                resources.Add(item.Resource);
            }
            globalResourceService.RestartPool(resources.ToArray(), () => InitListModel());
        }

        public void Refresh()
        {
            InitListModel();
        }

        /// <summary>
        /// Clears the list and refills it from the service. The flag is cleared only when the
        /// response arrives, so Refresh, Delete or Restart calls made before then do not trigger a
        /// second rebuild.
        /// </summary>
        private void InitListModel()
        {
            if (initializing)
            {
                return;
            }
            initializing = true;
            listModel.Clear();
            globalResourceService.GetGlobalResourceList(delegate(Models.GlobalResource.GlobalResource[] resources)
                                                        {
                                                            // Sorted by name with string.CompareTo before the
                                                            // models are added.
                                                            Array.Sort(resources, (res1, res2) => res1.Name.CompareTo(res2.Name));
                                                            foreach (var resource in resources)
                                                            {
                                                                listModel.Add(new GlobalResourceModel(resource));
                                                            }
                                                            initializing = false;
                                                        });
        }

        /// <summary>
        /// Three steps: load the full config (replacing Info.Config with the service result), fetch
        /// metadata by that config's module and resource name, then decide editability.
        /// </summary>
        IEnumerator LoadGlobalResourceInfo(Continuation<LoadGlobalResourceInfoContext> cont)
        {
            globalResourceService.LoadResourceConfig(cont.Context.Info.Config, config =>
                                                                                {
                                                                                    cont.Context.Info.Config = config;
                                                                                    cont.DoNext();
                                                                                });
            // Pauses until the config callback calls DoNext; the metadata step needs the loaded
            // config's names.
            yield return 0;
            globalResourceService.GetResourceMetaData(cont.Context.Info.Config.ModuleName, cont.Context.Info.Config.ResourceName, metaData =>
                                                                                                                                   {
                                                                                                                                       cont.Context.Info.MetaData = metaData;
                                                                                                                                       cont.DoNext();
                                                                                                                                   });
            yield return 0;
            // Counts as editable without asking the service when adding a type, or when the login
            // user is root or owns the config; otherwise CanWrite decides, using name and type.
            if (cont.Context.IsAddingType || IsLoginUserRootOrOwner(cont.Context.Info.Config))
            {
                FinishContinuation(cont, true);
            }
            else
            {
                globalResourceService.CanWrite(cont.Context.Info.Config.Name, cont.Context.Info.Config.Type, canWrite => FinishContinuation(cont, canWrite));
            }
        }

        bool IsLoginUserRootOrOwner(GlobalResourceConfig config)
        {
            DSUser user = StudioContext.LoginUser;
            // Ownership is decided by comparing the user name with the config's Owner string.
            return user.IsRoot || user.Name == config.Owner;
        }

        /// <summary>
        /// Last step of the load: no DoNext follows, and the caller's callback receives Info with
        /// IsEditable set.
        /// </summary>
        void FinishContinuation(Continuation<LoadGlobalResourceInfoContext> cont, bool isEditable)
        {
            cont.Context.Info.IsEditable = isEditable;
            if (cont.Context.Callback != null)
            {
                cont.Context.Callback(cont.Context.Info);
            }
        }

        /// <summary>
        /// Takes the next copied config and moves the index forward. The context callback is
        /// pasteCallback for the last config and DoPaste otherwise, so pastes run one after
        /// another. With two copies, the first paste leaves pasteIndex at 1 and chains DoPaste; the
        /// second leaves it at 2, which equals the count, so it ends with pasteCallback.
        /// </summary>
        void DoPaste()
        {
            if (copyList.Count > 0)
            {
                GlobalResourceConfig source = copyList[pasteIndex++];
                var context = new PasteGlobalResourceContext
                              {
                                  Source = source,
                                  Callback = pasteIndex == copyList.Count ? pasteCallback : DoPaste
                              };
                Continuation<PasteGlobalResourceContext>.Invoke<PasteGlobalResourceContinuation>(PasteGlobalResource, context);
            }
        }

        /// <summary>
        /// Fetches the current resource names, builds a new config from the source, saves it, then
        /// runs the context callback.
        /// </summary>
        IEnumerator PasteGlobalResource(Continuation<PasteGlobalResourceContext> cont)
        {
            globalResourceService.GetGlobalResourceNames(names =>
                                                         {
                                                             cont.Context.GlobalResourceNames = names;
                                                             cont.DoNext();
                                                         });
            yield return 0;
            GlobalResourceConfig source = cont.Context.Source;
            string sourceName = source.Name;
            // The new name comes from NamingManager, given the names just fetched and the source
            // name.
            string copiedName = new NamingManager(cont.Context.GlobalResourceNames).NewName(sourceName);
            // The copy keeps the source's module, resource, pool and capacity settings, but takes
            // type "default" and the login user as owner and primary group. Mode parses "0644" in
            // base 8, which gives 6*64+4*8+4 = 420.
            var config = new GlobalResourceConfig
                         {
                             Name = copiedName,
                             Type = "default",
                             ModuleName = source.ModuleName,
                             ModuleLabel = source.ModuleLabel,
                             ResourceName = source.ResourceName,
                             ResourceLabel = source.ResourceLabel,
                             PoolDisabled = source.PoolDisabled,
                             PoolType = source.PoolType,
                             Description = source.Description,
                             InitialCapacity = source.InitialCapacity,
                             MaxCapacity = source.MaxCapacity,
                             Lifetime = source.Lifetime,
                             Timeout = source.Timeout,
                             Owner = StudioContext.LoginUser.Name,
                             Group = StudioContext.LoginUser.PrimaryGroup,
                             Mode = Convert.ToInt32("0644", 8)
                         };
            // Properties are copied separately through SetProperties rather than in the
            // initializer.
            config.SetProperties(source.Properties);
            var args = new ResourceUpdateArgs { Config = config, OriginalName = null };
            // Resumes after the save completes, so the next paste starts only once this one is
            // stored.
            globalResourceService.SaveResourceConfig(args, () => cont.DoNext());
            yield return 0;
            // Either continues the paste chain through DoPaste or ends it with the caller's
            // callback.
            if (cont.Context.Callback != null)
            {
                cont.Context.Callback();
            }
        }

        #endregion
    }
}
