/*
 * Loads the palette's categories from the server and turns them into view models. LoadCategories
 * sends a getPaletteItemCategory command with the caller's params to designerService. In the
 * response handler it walks categories, subcategories and items, and asks the subclass's
 * CreatePaletteItem for each item. It keeps only non-null items, non-empty subcategories and
 * non-empty categories, then hands the list to the callback. CheckSupportsPsp and IsPspSupported
 * give subclasses a shared PSP filter that applies only to a parallel streaming script.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette {
    public abstract class ToolPaletteItemLoaderBase {
        private readonly IServices services;
        private readonly ScriptContent script;

        public ToolPaletteItemLoaderBase(IServices services, ScriptContent script) {
            // services must be non-null; script may be null, which turns the PSP filter off in
            // CheckSupportsPsp.
            Assert.NotNull(services, "services");
            this.services = services;
            this.script = script;
        }

        protected IServices Services {
            get {
                return services;
            }
        }

        protected abstract PaletteItemViewModel CreatePaletteItem(Param item);

        public void LoadCategories(Param[] param, Action<List<PaletteItemCategoryViewModel>> loaded) {
            Command command = new Command("getPaletteItemCategory");
            foreach (Param p in param) {
                command.AddParam(p);
            }
            // The list is built and passed to loaded inside the response callback; the two
            // trailing true arguments go to PostCommandParallel as given.
            StudioContext.PostCommandParallel("designerService", new Request().Command(command),
            response => {
                // Only the first result is read; categories come from its categories param.
                Result result = response.Results [0];
                Param paramCategories = result.GetParam("categories");
                List<PaletteItemCategoryViewModel> list = new List<PaletteItemCategoryViewModel>();
                foreach (Param paramCategory in paramCategories.GetParams("category")) {
                    PaletteItemCategoryViewModel c = new PaletteItemCategoryViewModel(paramCategory["name"]);

                    foreach (Param paramSubCommand in paramCategory.GetParams("subCategory")) {
                        PaletteItemSubCategoryViewModel sub = new PaletteItemSubCategoryViewModel(
                            paramSubCommand["label"]);

                        foreach (Param paramCommand in paramSubCommand.GetParams("item")) {
                            PaletteItemViewModel item = CreatePaletteItem(paramCommand);
                            if (item != null) {
                                sub.AddPaletteItem(item);
                            }
                        }

                        // A subcategory whose items all came back null is not added; three items
                        // all returning null leave it out.
                        if (sub.PaletteItems.Count != 0) {
                            c.AddSubCategory(sub);
                        }
                    }

                    if (c.SubCategories.Count != 0) {
                        // Only categories with at least one subcategory reach the list, after
                        // Normalize drops any subcategory without items.
                        c.Normalize();
                        list.Add(c);
                    }
                }

                loaded(list);
            }, true, true);
        }

        protected bool CheckSupportsPsp(Param item) {
            // Rejects an item only when a script is set, it is parallel streaming and the item
            // lacks PSP support; with no script every item passes.
            if (script != null && script.IsParallelStreaming && !IsPspSupported(item)) {
                return false;
            }
            return true;
        }

        protected virtual bool IsPspSupported(Param item) {
            // supportsPsp is compared with "true" after ToLower, so "True" and "TRUE" both count
            // and a missing attribute gives false.
            return item.ContainsAttribute("supportsPsp")
                   && bool.TrueString.ToLower().Equals(item["supportsPsp"].ToLower());
        }
    }
}
