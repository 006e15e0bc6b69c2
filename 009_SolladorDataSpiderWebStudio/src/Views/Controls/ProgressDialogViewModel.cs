/*
 * Keeps a queue of ProgressStatusInfo items for the progress dialog. The first item is the current
 * one: Title, Summary, Message and DialogStatus read from it, falling back to empty strings and
 * Closed when the queue is empty. Complete removes an item and announces the three text properties
 * so bindings move to the next item. Cancel marks every queued item Cancelled and empties the
 * queue.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
    public class ProgressDialogViewModel : INotifyPropertyChanged
    {
        private List<ProgressStatusInfo> statusInfoQueue;

        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        public ProgressDialogViewModel()
        {
            statusInfoQueue = new List<ProgressStatusInfo>();
        }

        public ProgressStatusInfo CurrentStatusInfo
        {
            get
            {
                if (statusInfoQueue != null && statusInfoQueue.Count > 0)
                {
                    return statusInfoQueue[0];
                }
                return null;
            }
        }

        public ProgressDialogStatus DialogStatus
        {
            get
            {
                if (CurrentStatusInfo != null)
                {
                    return CurrentStatusInfo.ProgressDialogStatus;
                }
                return ProgressDialogStatus.Closed;
            }
        }

        public string Title
        {
            get
            {
                if (CurrentStatusInfo != null)
                {
                    return CurrentStatusInfo.Title;
                }
                return "";
            }
        }

        public string Summary
        {
            get
            {
                if (CurrentStatusInfo != null)
                {
                    return CurrentStatusInfo.Summary;
                }
                return "";
            }
        }

        public string Message
        {
            get
            {
                if (CurrentStatusInfo != null)
                {
                    return CurrentStatusInfo.Message;
                }
                return "";
            }
        }
        public void AddStatusInfo(ProgressStatusInfo statusInfo)
        {
            // Adding raises no property notice, so bound text does not change here.
            statusInfoQueue.Add(statusInfo);
        }

        public void Complete(ProgressStatusInfo statusInfo)
        {
            // Removing an item not in the queue leaves it unchanged, yet the notices below are
            // still raised; DialogStatus is never announced.
            statusInfoQueue.Remove(statusInfo);
            NotifyPropertyChanged("Title");
            NotifyPropertyChanged("Summary");
            NotifyPropertyChanged("Message");
        }

        /// <summary>
        /// Marks each item Cancelled before clearing, so holders of those items can see the status.
        /// Any notice raised from that setter runs while a copy of the list is being looped over.
        /// </summary>
        public void Cancel()
        {
            foreach (var statusInfo in statusInfoQueue.ToArray())
            {
                statusInfo.ProgressDialogStatus = ProgressDialogStatus.Cancelled;                
            }
            // Clearing raises no property notice.
            statusInfoQueue.Clear();

        }


        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
