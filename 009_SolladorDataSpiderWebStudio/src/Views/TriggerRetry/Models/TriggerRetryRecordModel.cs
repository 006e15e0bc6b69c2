using System;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.TriggerRetry;

namespace Sollador.DataSpider.WebStudio.Views.TriggerRetry.Models
{
    /// <summary>
    /// One row of the trigger retry list: a saved trigger run, shown with its dates as local times.
    /// </summary>
    public class TriggerRetryRecordModel
    {
        private readonly TriggerRetryRecord record;

        public TriggerRetryRecordModel(TriggerRetryRecord record)
        {
            this.record = record;
        }

        public string Id
        {
            get { return record.Id; }
        }

        public string TriggerName
        {
            get { return record.TriggerName; }
        }

        public string TriggerType
        {
            get { return record.TriggerType; }
        }

        public DateTime ExecutionRequestDate
        {
            get { return DateTimeUtil.FromJavaTime(record.ExecutionRequestDate); }
        }

        public string SaveReason
        {
            get { return record.SaveReason; }
        }

        public string ExitStatus
        {
            get { return record.ExitStatus; }
        }

        public string ExecutionId
        {
            get { return record.ExecutionId; }
        }

        /// <summary>
        /// Null while the run has not been retried.
        /// </summary>
        public DateTime? RetryDate
        {
            get { return IsRetryStatusEmpty() ? (DateTime?)null : DateTimeUtil.FromJavaTime(record.RetryDate); }
        }

        public string RetryStatusString
        {
            get { return record.RetryStatusString; }
        }

        public string Unread
        {
            get { return record.Unread; }
            set { record.Unread = value; }
        }

        /// <summary>
        /// True while the run has not been retried.
        /// </summary>
        public bool IsRetryStatusEmpty()
        {
            return TriggerRetryRecord.EMPTY.Equals(record.RetryStatusValue);
        }
    }
}
