/*
 * Backs the repository connection settings screen. It loads the database types and the saved
 * configuration from IDatabaseService, copies the saved values into a ConnectionConfigModel for
 * editing, and enables Apply only for a root user with unsaved edits. Loading runs as two
 * continuation steps, types first, so the saved type name can be matched against the list. Every
 * model change is compared with the last saved ConnectionConfig. Update, TestConnect and SetConfig
 * each build or receive a ConnectionConfig through the service and report back through callbacks
 * or events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Database;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
    public class ConnectionConfigViewModel : StudioBaseViewModel
    {
        public event EventHandler UpdateCompleted = delegate { };
        public event EventHandler<TestConnectCompletedEventArgs> TestConnectCompleted = delegate { };

        private readonly IDatabaseService databaseService;
        private readonly ObservableCollection<DbmsType> typeList = new ObservableCollection<DbmsType>();
        /// <summary>
        /// Last saved configuration, used as the baseline for HasChanges; null until the initial
        /// load delivers it, and replaced only after an Update completes.
        /// </summary>
        private ConnectionConfig config;
        private ConnectionConfigModel configModel;
        private bool canApply;
        /// <summary>
        /// Stays false through loading, so the property changes made while filling the model do not
        /// count as edits and HasChanges never reads a null baseline.
        /// </summary>
        private bool initialized;

        public ConnectionConfigViewModel(StudioContext context)
            : base(context)
        {
            databaseService = context.GetService<IDatabaseService>();
            
            configModel = new ConnectionConfigModel();
            configModel.PropertyChanged += OnConnectionConfigModelPropertyChanged;

            Continuation.Invoke(Initialize);
        }

        public ConnectionConfigModel Config
        {
            get
            {
                return configModel;
            }
        }

        public IEnumerable<DbmsType> AvailableTypes
        {
            get
            {
                return typeList;
            }
        }

        public bool IsLoginUserRoot
        {
            get
            {
                return Studio.StudioContext.LoginUser.IsRoot;
            }
        }

        public bool CanApply
        {
            get
            {
                return canApply;
            }
            set
            {
                canApply = value;
                NotifyPropertyChanged("CanApply");
            }
        }

        public void Update()
        {
            // The baseline is swapped in only inside the callback; until the service calls back,
            // the edits still count as changes.
            var newConfig = CreateConfig();
            databaseService.UpdateConnectionConfig(
                newConfig,
                () =>
                {
                    config = newConfig;
                    CanApply = false;
                    UpdateCompleted(this, EventArgs.Empty);
                }
            );
        }

        public void TestConnect()
        {
            // Sends the current unsaved edits; neither the baseline nor CanApply is touched, and
            // the result is passed on through TestConnectCompleted.
            databaseService.TestConnect(CreateConfig(), result => TestConnectCompleted(this, new TestConnectCompletedEventArgs(result)));
        }

        public void SetConfig(ConnectionPropertyConfigurator configurator)
        {
            // The configurator's resulting ConnectionConfig goes into the editable model but not
            // the baseline, so where it differs from the saved settings the edits show as pending
            // and Apply enables for a root user.
            databaseService.CreateConnectionConfig(configurator, UpdateConfigModel);
        }

        private ConnectionConfig CreateConfig()
        {
            // A null Type becomes an empty name, the same mapping HasChanges uses, so an unset
            // type compares equal to a saved empty type.
            return new ConnectionConfig
            {
                Type = configModel.Type != null ? configModel.Type.Name : string.Empty,
                JarClassPath = configModel.JarClassPath,
                Url = configModel.Url,
                User = configModel.User,
                Password = configModel.Password
            };
        }

        /// <summary>
        /// Each step asks the service for data and then yields; its callback calls
        /// continuation.DoNext to move on, so typeList is filled before UpdateConfigModel matches
        /// the saved type name against it.
        /// </summary>
        private IEnumerator Initialize(Continuation continuation)
        {
            initialized = false;
            databaseService.GetAvailableTypes(types =>
            {
                foreach (var type in types)
                {
                    typeList.Add(type);
                }

                continuation.DoNext();
            });
            yield return 0;

            databaseService.GetConnectionConfig(retrievedConfig =>
            {
                config = retrievedConfig;
                UpdateConfigModel(retrievedConfig);
                continuation.DoNext();
            });
            yield return 0;

            initialized = true;
        }

        private void UpdateConfigModel(ConnectionConfig config)
        {
            // Matches by name. If no listed type has the saved name, the model keeps its previous
            // Type; with duplicate names, the last match wins.
            foreach (var type in typeList)
            {
                if (type.Name == config.Type)
                {
                    configModel.Type = type;
                }
            }

            configModel.JarClassPath = config.JarClassPath;
            configModel.Url = config.Url;
            configModel.User = config.User;
            configModel.Password = config.Password;
        }
        
        private bool HasChanges
        {
            get
            {
                if (!initialized)
                {
                    return false;
                }

                // Example: a saved Url "a" edited to "b" gives true, and retyping "a" gives false
                // again, so Apply turns off when edits are undone.
                return config.Type != (configModel.Type != null ? configModel.Type.Name : string.Empty) ||
                       config.JarClassPath != configModel.JarClassPath ||
                       config.Url != configModel.Url ||
                       config.User != configModel.User ||
                       config.Password != configModel.Password;
            }
        }

        private void OnConnectionConfigModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs on every model property change; a non-root user never gets CanApply, whatever
            // the edits.
            CanApply = IsLoginUserRoot && HasChanges;
        }
    }

}
