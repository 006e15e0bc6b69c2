/*
 * Keeps the pending alerts for the alert bar and reports whether any exist. Both Add and Clear
 * raise PropertyChanged for HasAlerts so that bindings refresh. Alerts is computed from the list
 * on each read and raises no notification of its own. AlertMessage holds one message with an
 * optional detail.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Sollador.DataSpider.WebStudio.Views {
    public class AlertBarViewModel : INotifyPropertyChanged {
        private readonly List<AlertMessage> alertList = new List<AlertMessage>();

        /// <summary>
        /// Starts with an empty handler, so NotifyHasAlertsChanged can raise the event without a
        /// null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => {
        };

        public void Add(string message, string detail) {
            alertList.Add(new AlertMessage(message, detail));
            NotifyHasAlertsChanged();
        }

        public void Clear() {
            alertList.Clear();
            NotifyHasAlertsChanged();
        }

        /// <summary>
        /// Returns a new array on each read, so a caller keeps its alerts even after Clear empties
        /// the list.
        /// </summary>
        public AlertMessage[] Alerts {
            get {
                return alertList.ToArray();
            }
        }

        public bool HasAlerts {
            get {
                return alertList.Count > 0;
            }
        }

        private void NotifyHasAlertsChanged() {
            PropertyChanged(this, new PropertyChangedEventArgs("HasAlerts"));
        }
    }

    public class AlertMessage {
        private readonly string message;
        private readonly string detail;

        public AlertMessage(string message, string detail) {
            this.message = message;
            this.detail = detail;
        }

        public string Message {
            get {
                return message;
            }
        }

        public string Detail {
            get {
                return detail;
            }
        }

        /// <summary>
        /// False for both a null and an empty detail, which lets the dialog's copy logic leave out
        /// the detail line.
        /// </summary>
        public bool IsDetailAvailable {
            get {
                return !String.IsNullOrEmpty(Detail);
            }
        }
    }
}
