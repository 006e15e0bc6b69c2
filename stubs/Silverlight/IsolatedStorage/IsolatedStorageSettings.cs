// Stands in for the Silverlight runtime: System.IO.IsolatedStorage.IsolatedStorageSettings, as the
// parts call it. The application's settings persist in a file under the user's application data.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private static IsolatedStorageSettings applicationSettings;
        private readonly string path;
        private readonly Dictionary<string, object> values;

        private IsolatedStorageSettings(string path)
        {
            this.path = path;
            values = Load(path);
        }

        /// <summary>The settings of this application for this user, read from their file on first use.</summary>
        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    Assembly entry = Assembly.GetEntryAssembly();
                    string application = entry != null ? entry.GetName().Name : "Application";
                    string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), application);
                    applicationSettings = new IsolatedStorageSettings(Path.Combine(folder, "ApplicationSettings.xml"));
                }
                return applicationSettings;
            }
        }

        /// <summary>A missing key throws KeyNotFoundException.</summary>
        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        /// <summary>Writes the settings to their file.</summary>
        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
                new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(stream, values);
        }

        private static Dictionary<string, object> Load(string path)
        {
            if (!File.Exists(path))
                return new Dictionary<string, object>();
            using (FileStream stream = File.OpenRead(path))
                return (Dictionary<string, object>)new DataContractSerializer(typeof(Dictionary<string, object>)).ReadObject(stream);
        }
    }
}
