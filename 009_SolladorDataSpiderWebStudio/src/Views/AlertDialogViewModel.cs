/*
 * Holds the alert array given at construction and returns that same array for the dialog to bind
 * to and copy from.
 */
namespace Sollador.DataSpider.WebStudio.Views {
    public class AlertDialogViewModel {
        private readonly AlertMessage[] alertMessages;

        public AlertDialogViewModel(AlertMessage[] alertMessages) {
            this.alertMessages = alertMessages;
        }

        public AlertMessage[] AlertMessages {
            get {
                return alertMessages;
            }
        }
    }
}
