/*
 * Runs a repository cleanup and reports the count that the database service returns. CanExecute
 * starts true only for a root user while the repository is available. It is cleared when cleanup
 * starts and set again in the service callback, which also raises CleanupCompleted with the count.
 */
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;
using System;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB {
    public class CleanupViewModel : StudioBaseViewModel {
        private bool canExecute;
        
        public CleanupViewModel(StudioContext studioContext) : base(studioContext) {
            CanExecute = StudioContext.LoginUser.IsRoot && StudioContext.IsRepositoryAvailable;
        }

        public bool CanExecute {
            get { return canExecute; }
            set {
                canExecute = value;
                NotifyPropertyChanged("CanExecute");
            }
        }

        public void CleanupRepository() {
            // Cleared before the request so the command cannot start a second cleanup while one is
            // running.
            CanExecute = false;
            IDatabaseService databaseService = StudioContext.GetService<IDatabaseService>();
            databaseService.CleanupRepository((count) => {
                CanExecute = true;
                CleanupCompleted(this, new CleanupCompletedEventArgs(count));
            });
        }

        /// <summary>
        /// The empty default handler lets the callback raise the event with no subscribers.
        /// </summary>
        public event EventHandler<CleanupCompletedEventArgs> CleanupCompleted = (sender, args) => { };
    }
}
