/*
 * Loads a module by URI through MEF and registers the first FieldConstraintEditorFactory it
 * exports under a given type key in a shared map. Run composes the resolver against a
 * DeploymentCatalog whose download starts as soon as the catalog is created. moduledFactories
 * allows recomposition, which lets it fill in once the downloaded parts arrive. The completion
 * handler then adds the factory to the map and raises Finished, so callers should wait for
 * Finished before looking the type up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class ModuledFieldConstraintFactoryResolver
    {
        /// <summary>
        /// The map is supplied and shared by the caller; this class only adds one entry to it,
        /// keyed by type.
        /// </summary>
        private readonly Dictionary<string, FieldConstraintEditorFactory> map;

        private readonly string type;

        private readonly string module;

        /// <summary>
        /// AllowRecomposition lets MEF refill this list after the asynchronous download adds
        /// exports to the catalog; without it, composing before the download finished could not be
        /// updated later.
        /// </summary>
        [ImportMany(typeof(FieldConstraintEditorFactory), AllowRecomposition = true)]
        public List<FieldConstraintEditorFactory> moduledFactories = new List<FieldConstraintEditorFactory>();

        public event EventHandler Finished = delegate { };

        public ModuledFieldConstraintFactoryResolver(string type, string module, Dictionary<string, FieldConstraintEditorFactory> map)
        {
            this.type = type;
            this.module = module;
            this.map = map;
        }

        public void Run()
        {
            // Each resolver composes against its own container over its module's catalog, so the
            // imports only see that module's exports.
            CompositionContainer container = new CompositionContainer(CreateCatalog(module));
            container.ComposeParts(this);
        }

        private System.ComponentModel.Composition.Hosting.DeploymentCatalog CreateCatalog(String uri)
        {
            System.ComponentModel.Composition.Hosting.DeploymentCatalog catalog = new System.ComponentModel.Composition.Hosting.DeploymentCatalog(uri);

            // Handlers are attached before DownloadAsync is called, so completion cannot be
            // missed. Only the first imported factory is registered. Dictionary.Add throws if the
            // type key is already present. Finished is raised whether or not a factory was found.
            catalog.DownloadCompleted += delegate(System.Object s, System.ComponentModel.AsyncCompletedEventArgs e)
            {
                if (moduledFactories.Count > 0)
                {
                    map.Add(type, moduledFactories[0]);
                }
                Finished(this, EventArgs.Empty);
            };
            
            catalog.DownloadProgressChanged += delegate(System.Object s, System.Net.DownloadProgressChangedEventArgs e)
            {
            };
            
            catalog.DownloadAsync();

            return catalog;
        }
    }
}
