// Stands in for the Silverlight runtime: System.ComponentModel.Composition.Hosting.DeploymentCatalog,
// as the parts call it: the parts of a module that is loaded after the application has started. On the
// desktop a module that ships with the application (a .dll of the module's name in its folder) is loaded
// from there; any other is downloaded from its address (relative to the address the application was
// loaded from), as a package of assemblies (zip) or as one assembly.
using System.Collections.Generic;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace System.ComponentModel.Composition.Hosting
{
    public class DeploymentCatalog : ComposablePartCatalog, INotifyComposablePartCatalogChanged
    {
        private readonly AggregateCatalog catalogs = new AggregateCatalog();
        private readonly string uri;

        public DeploymentCatalog(string uriRelative)
        {
            uri = uriRelative;
            catalogs.Changed += (s, e) => Changed?.Invoke(this, e);
            catalogs.Changing += (s, e) => Changing?.Invoke(this, e);
        }

        public event EventHandler<ComposablePartCatalogChangeEventArgs> Changed;

        public event EventHandler<ComposablePartCatalogChangeEventArgs> Changing;

        /// <summary>Raised on the thread that started the download once its parts are in the catalog (or it failed).</summary>
        public event EventHandler<AsyncCompletedEventArgs> DownloadCompleted;

        /// <summary>Progress of the download; the desktop's loader does not report any.</summary>
        public event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged;

        public override IQueryable<ComposablePartDefinition> Parts
        {
            get { return catalogs.Parts; }
        }

        public override IEnumerator<ComposablePartDefinition> GetEnumerator()
        {
            return catalogs.GetEnumerator();
        }

        public override IEnumerable<Tuple<ComposablePartDefinition, ExportDefinition>> GetExports(ImportDefinition definition)
        {
            return catalogs.GetExports(definition);
        }

        /// <summary>Loads the module in the background; its parts join the catalog on the starting thread.</summary>
        public void DownloadAsync()
        {
            SynchronizationContext context = SynchronizationContext.Current;
            Task.Run(() => LoadAssemblies()).ContinueWith(task =>
            {
                SendOrPostCallback finish = state =>
                {
                    Exception error = task.Exception != null ? task.Exception.GetBaseException() : null;
                    if (error == null)
                    {
                        try
                        {
                            foreach (Assembly assembly in task.Result)
                                catalogs.Catalogs.Add(new AssemblyCatalog(assembly));
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                        }
                    }
                    DownloadCompleted?.Invoke(this, new AsyncCompletedEventArgs(error, false, null));
                };
                if (context != null)
                    context.Post(finish, null);
                else
                    finish(null);
            });
        }

        private List<Assembly> LoadAssemblies()
        {
            string name = Path.GetFileNameWithoutExtension(uri.Split('?')[0]);
            string local = Path.Combine(AppContext.BaseDirectory, name + ".dll");
            if (File.Exists(local))
                return new List<Assembly> { Assembly.LoadFrom(local) };

            Uri address = new Uri(uri, UriKind.RelativeOrAbsolute);
            if (!address.IsAbsoluteUri)
            {
                Uri source = Application.Current != null ? Application.Current.Host.Source : null;
                if (source == null)
                    throw new InvalidOperationException("The module " + uri + " is not in the application's folder, and no server address was given to load it from.");
                address = new Uri(source, uri);
            }
            byte[] bytes;
            using (var client = new HttpClient())
                bytes = client.GetByteArrayAsync(address).GetAwaiter().GetResult();

            if (bytes.Length < 2 || bytes[0] != 'P' || bytes[1] != 'K')
                return new List<Assembly> { Assembly.Load(bytes) };
            var assemblies = new List<Assembly>();
            using (var archive = new ZipArchive(new MemoryStream(bytes)))
            {
                foreach (ZipArchiveEntry entry in archive.Entries.Where(e => e.Name.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)))
                {
                    using (var stream = entry.Open())
                    using (var copy = new MemoryStream())
                    {
                        stream.CopyTo(copy);
                        assemblies.Add(Assembly.Load(copy.ToArray()));
                    }
                }
            }
            return assemblies;
        }
    }
}
