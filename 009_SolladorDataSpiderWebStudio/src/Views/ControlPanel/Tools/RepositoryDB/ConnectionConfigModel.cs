/*
 * Holds the editable repository connection settings (database type, class path, URL, user and
 * password) as bindable properties. Each setter stores the value and then raises PropertyChanged
 * with the property's name, even when the value did not change. A listener such as
 * ConnectionConfigViewModel therefore re-evaluates on every assignment, not only on real edits.
 */
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.Database;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
    public class ConnectionConfigModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts with an empty handler, so raising the event never needs a null check, whether or
        /// not anyone has subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        /// <summary>
        /// Null until a type is chosen or loaded; the view model maps a null type to an empty name
        /// when it builds or compares a ConnectionConfig.
        /// </summary>
        private DbmsType type;
        /// <summary>
        /// The string fields start empty rather than null, so comparisons and copies into a
        /// ConnectionConfig have a value before anything is loaded.
        /// </summary>
        private string jarClassPath = string.Empty;
        private string url = string.Empty;
        private string user = string.Empty;
        private string password = string.Empty;

        public DbmsType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
                NotifyPropertyChanged("Type");
            }
        }

        public string JarClassPath
        {
            get
            {
                return jarClassPath;
            }
            set
            {
                jarClassPath = value;
                NotifyPropertyChanged("JarClassPath");
            }
        }

        public string Url
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
                NotifyPropertyChanged("Url");
            }
        }

        public string User
        {
            get
            {
                return user;
            }
            set
            {
                user = value;
                NotifyPropertyChanged("User");
            }
        }

        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
                NotifyPropertyChanged("Password");
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
