/*
 * Holds the title, summary, message and status shown by a progress dialog. StatusChanged is raised
 * only when the status actually changes. Equality compares the three texts and ignores the status.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
    public class ProgressStatusInfo
    {
        private string title;
        private string summary;
        private string message;
        private ProgressDialogStatus status;

        /// <summary>
        /// Summary defaults to an empty string.
        /// </summary>
        public ProgressStatusInfo(string title, string message) : this(title, "", message)
        {
        }

        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check even when nothing
        /// has subscribed.
        /// </summary>
        public event StatusChangedEventHandler StatusChanged = (sender, e) => { };

        public ProgressStatusInfo(string title, string summary, string message)
        {
            this.title = title;
            this.summary = summary;
            this.message = message;
            // Set through the property, so if InProgress differs from the enum's default value,
            // StatusChanged is raised here; at this point only the empty initial handler receives
            // it.
            this.ProgressDialogStatus = ProgressDialogStatus.InProgress;
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Summary
        {
            get { return summary; }
            set { summary = value; }
        }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }



        public ProgressDialogStatus ProgressDialogStatus
        {
            get { return status; }
            set
            {
                // Assigning the current value again raises no notification.
                if (status == value)
                {
                    return;
                }
                status = value;
                // The event args carry only the new status; their Title, Summary and Message stay
                // null.
                StatusChanged(this, new StatusChangedEventArgs {ProgressDialogStatus = status});
            }
        }


        /// <summary>
        /// Two infos with the same texts but different statuses compare equal; strings are compared
        /// with ==, so two nulls match.
        /// </summary>
        public override bool Equals(object obj)
        {

            if (!(obj is ProgressStatusInfo))
            {
                return false;
            }


            ProgressStatusInfo other = (ProgressStatusInfo)obj;
           
            if (Title == other.Title && Summary == other.Summary &&
                Message == other.Message)
            {
                return true;
            }
            return false;
        }

        public delegate void StatusChangedEventHandler(object sender, StatusChangedEventArgs e);

        public class StatusChangedEventArgs : EventArgs
        {
            public ProgressDialogStatus ProgressDialogStatus;
            public string Title;
            public string Summary;
            public string Message;
        }


    }
}
