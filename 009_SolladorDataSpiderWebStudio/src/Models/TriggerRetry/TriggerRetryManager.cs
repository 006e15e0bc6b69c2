/*
 * Client-side access to a trigger-retry service: one shared instance turns each call into a named
 * command posted to "triggerRetryManager" and answers through a callback once the response
 * arrives. Init has to run first, because IsAvailable stays false until the availability reply is
 * handled. The other public methods build a Request, post it with StudioContext.PostCommandAsync
 * and pass parsed values to the callback. Record queries turn each "record" param into a
 * TriggerRetryRecord through its builder, then sort the array by trigger name before handing it
 * over.
 */
using Sollador.DataSpider.WebStudio.Models.Communication;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Sollador.DataSpider.WebStudio.Models.TriggerRetry
{

    public class TriggerRetryManager
    {

        public static TriggerRetryManager Instance { get { return instance; } }

        /// <summary>
        /// Created eagerly by the static initializer; the private constructor makes this the only
        /// instance.
        /// </summary>
        private static readonly TriggerRetryManager instance = new TriggerRetryManager();

        /// <summary>
        /// Written only inside Init's callback, so it reads false before the availability reply
        /// arrives or when Init is never called.
        /// </summary>
        public bool IsAvailable { get; private set; }

        private TriggerRetryManager() { }

        /// <summary>
        /// The user callback runs after IsAvailable is set, so it can read the new value; with a
        /// null callback the flag is still updated.
        /// </summary>
        public static void Init(Action callback)
        {
            instance.CheckAvailable(value =>
            {
                instance.IsAvailable = value;
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Posts through CommandUtil rather than StudioContext; the request is sent even when
        /// callback is null, and only reading the reply is skipped.
        /// </summary>
        private void CheckAvailable(Action<bool> callback)
        {
            Request request = Request.CreateCommand("checkAvailable").Request;

            CommandUtil.PostCommandAsync("triggerRetryManager", request, response =>
            {
                if (callback == null) { return; }

                // First() throws InvalidOperationException if the response holds no results; the
                // "available" text must be something bool.Parse accepts, e.g. "true".
                Result result = response.Results.First();
                Param param = result.GetParam("available");
                callback(bool.Parse(param.Text));
            }, true, true);
        }

        /// <summary>
        /// The callback receives no data; it only signals that the reply to the execute command
        /// arrived.
        /// </summary>
        public void Execute(String id, Action callback)
        {
            Request request = Request.CreateCommand("execute").Param("id", id).Request;

            StudioContext.PostCommandAsync("triggerRetryManager", request, response =>
            {
                if (callback == null) { return; }

                Result result = response.Results.First();
                result.GetParam("executionId");

                callback();
            }, true, true);
        }

        /// <summary>
        /// Adds one "id" param per entry to a single removeRecord command; ids must not be null,
        /// and an empty array sends the command with no ids.
        /// </summary>
        public void RemoveRecord(string[] ids, Action callback)
        {

            Request request = new Request();
            Command command = new Command("removeRecord");

            foreach (var id in ids)
            {
                var param = new Param("id", id);
                command.AddParam(param);

            }
            request.AddCommand(command);

            StudioContext.PostCommandAsync("triggerRetryManager", request, response =>
            {
                if (callback == null) { return; }

                callback();

            }, true, true);
        }

        public void GetRecord(string id, Action<TriggerRetryRecord[]> callback)
        {
            GetRecord(new string[] { id }, callback);
        }

        /// <summary>
        /// The cast selects the string[] overload; a bare null would be ambiguous between the
        /// string and string[] overloads and would not compile.
        /// </summary>
        public void GetRecord(Action<TriggerRetryRecord[]> callback)
        {
            GetRecord((string[])null, callback);
        }

         
        /// <summary>
        /// Null or empty ids send getRecord with no id params; otherwise each entry adds one "id"
        /// param, e.g. {"a","b"} gives two.
        /// </summary>
        public void GetRecord(String[] ids, Action<TriggerRetryRecord[]> callback)
        {

            Request request = new Request();
            Command command = new Command("getRecord");

            if (ids != null && ids.Length > 0)
            {
                foreach (var id in ids)
                {
                    var param = new Param("id", id);
                    command.AddParam(param);

                }
            }
            request.AddCommand(command);

            StudioContext.PostCommandAsync("triggerRetryManager", request, response =>
            {
                if (callback == null) { return; }

                Result result = response.Results.First();
                TriggerRetryRecord[] records = GetRecords(result);

                // Sorts in place through TriggerRetryRecord.CompareTo, so the callback sees
                // records in TriggerName order, not reply order.
                Array.Sort(records);

                callback(records);
            }, true, true);
        }
        /// <summary>
        /// Sends getRecordByUnread with the unread text as its only param, then converts and sorts
        /// the reply the same way GetRecord does.
        /// </summary>
        public void GetRecordByUnread(String unread, Action<TriggerRetryRecord[]> callback)
        {

            Request request = Request.CreateCommand("getRecordByUnread").Param("unread", unread).Request;

            StudioContext.PostCommandAsync("triggerRetryManager", request, response =>
            {
                if (callback == null) { return; }

                Result result = response.Results.First();
                TriggerRetryRecord[] records = GetRecords(result);

                Array.Sort(records);

                callback(records);
            }, true, true);

        }

        /// <summary>
        /// Unlike RemoveRecord, null ids are accepted here; the unread param is added after all id
        /// params, so the command always ends with it.
        /// </summary>
        public void ChangeUnread(string[] ids, String unread, Action callback)
        {

            Request request = new Request();
            Command command = new Command("changeUnread");

            if (ids != null)
            {
                foreach (var id in ids)
                {
                    var param = new Param("id", id);
                    command.AddParam(param);

                }
            }
            var paramUnread = new Param("unread", unread);
            command.AddParam(paramUnread);

            request.AddCommand(command);

            StudioContext.PostCommandAsync("triggerRetryManager", request, response =>
            {
                if (callback == null) { return; }

                callback();
            }, true, true);
        }

        /// <summary>
        /// Returns name/value pairs read from the children of the reply's single "inputData" param;
        /// a missing inputData param gives an empty array.
        /// </summary>
        public void GetINputData(String id, Action<InputData[]> callback)
        {

            Request request = Request.CreateCommand("getInputData").Param("id", id).Request;

            StudioContext.PostCommandAsync("triggerRetryManager", request, response =>
            {
                if (callback == null) { return; }

                Result result = response.Results.First();
                InputData[] inputDatas = ToInputData(result);

                callback(inputDatas);
            }, true, true);
        }


        /// <summary>
        /// The status text goes through int.Parse, so non-numeric text throws FormatException
        /// inside the response handler.
        /// </summary>
        public void GetImageStatus(Action<int> callback)
        {

            Request request = Request.CreateCommand("getImageStatus").Request;

            StudioContext.PostCommandAsync("triggerRetryManager", request, response =>
            {
                if (callback == null) { return; }

                Result result = response.Results.First();
                Param param = result.GetParam("status");
                callback(int.Parse(param.Text));
            }, true, true);
        }


        /// <summary>
        /// Returns an empty array, never null, when no record params exist, so callers can sort and
        /// iterate it without a null check.
        /// </summary>
        private static TriggerRetryRecord[] GetRecords(Result result)
        {
            Param[] recordParams = result.GetParams("record");

            if (recordParams == null || recordParams.Length == 0)
            {
                return new TriggerRetryRecord[] { };
            }

            List<TriggerRetryRecord> list = new List<TriggerRetryRecord>();

            foreach (Param recordParam in recordParams)
            {
                list.Add(ToRecord(recordParam));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Reads twelve named child params by their Text; the two dates go through long.Parse, so a
        /// non-numeric date throws FormatException and no record is built, while the other values
        /// stay raw strings.
        /// </summary>
        private static TriggerRetryRecord ToRecord(Param recordParam)
        {

            String id = recordParam.GetParam("id").Text;
            String moduleName = recordParam.GetParam("moduleName").Text;
            String triggerName = recordParam.GetParam("triggerName").Text;
            String triggerType = recordParam.GetParam("triggerType").Text;
            String executionRequestDate = recordParam.GetParam("executionRequestDate").Text;
            String saveReason = recordParam.GetParam("saveReason").Text;
            String exitStatus = recordParam.GetParam("exitStatus").Text;
            String executionId = recordParam.GetParam("executionId").Text;
            String retryDate = recordParam.GetParam("retryDate").Text;
            String retryStatusString = recordParam.GetParam("retryStatusString").Text;
            String retryStatusValue = recordParam.GetParam("retryStatusValue").Text;
            String unread = recordParam.GetParam("unread").Text;

            var record = TriggerRetryRecord.Create(id)
                .ModuleName(moduleName)
                .TriggerName(triggerName)
                .TriggerType(triggerType)
                .ExecutionRequestDate(long.Parse(executionRequestDate))
                .SaveReason(saveReason)
                .ExitStatus(exitStatus)
                .ExecutionId(executionId)
                .RetryDate(long.Parse(retryDate))
                .RetryStatusString(retryStatusString)
                .RetryStatusValue(retryStatusValue)
                .Unread(unread)
                .toRetryRecord();

            return record;

        }

        /// <summary>
        /// Uses GetParam for the single container and GetParams() for its children; each child must
        /// carry both a name and a value param.
        /// </summary>
        private static InputData[] ToInputData(Result result)
        {
            Param inputDatas = result.GetParam("inputData");

            if (inputDatas == null)
            {
                return new InputData[] { };
            }

            List<InputData> list = new List<InputData>();

            foreach (Param param in inputDatas.GetParams())
            {
                String name = param.GetParam("name").Text;
                String val = param.GetParam("value").Text;

                InputData id = new InputData(name, val);
                list.Add(id);
            }
            return list.ToArray();
        }
    }

    /// <summary>
    /// Identity is the readonly recordId; Unread is the only property with a public setter, and
    /// every other field comes from TriggerRetryRecordBuilder.
    /// </summary>
    public class TriggerRetryRecord : IComparable<TriggerRetryRecord>
    {

        private readonly String recordId;

        private String moduleName;
        private String triggerName;
        private String triggerType;
        private long executionRequestDate;
        private String saveReason;
        private String exitStatus;
        private String executionId;
        private long retryDate;
        private String retryStatusString;
        private String retryStatusValue;
        private String unread;

        /// <summary>
        /// Values for the Unread field, compared as strings.
        /// </summary>
        public static String READ = "0";
        public static String UNREAD = "1";

        /// <summary>
        /// Five distinct string codes, "0" through "4"; EMPTY shares "0" with READ, so a value only
        /// has meaning within its own group.
        /// </summary>
        public static String EMPTY = "0";
        public static String SUCCESS = "1";
        public static String FAILURE = "2";
        public static String RUNNING = "3";
        public static String ILLEGAL = "4";

        public String Id { get { return recordId; } }
        public String ModuleName { get { return moduleName; } }
        public String TriggerName { get { return triggerName; } }
        public String TriggerType { get { return triggerType; } }
        public long ExecutionRequestDate { get { return executionRequestDate; } }
        public String SaveReason { get { return saveReason; } }
        public String ExitStatus { get { return exitStatus; } }
        public String ExecutionId { get { return executionId; } }
        public long RetryDate { get { return retryDate; } }
        public String RetryStatusString { get { return retryStatusString; } }
        public String RetryStatusValue { get { return retryStatusValue; } }

        public String Unread { get { return unread; } set { unread = value; } }

        private TriggerRetryRecord(String recordId)
        {
            this.recordId = recordId;
        }

        public static TriggerRetryRecordBuilder Create(String recordId)
        {
            return new TriggerRetryRecordBuilder(recordId);
        }

        /// <summary>
        /// Orders by TriggerName with culture-sensitive string.CompareTo; GetRecord and
        /// GetRecordByUnread depend on it through Array.Sort, and this record's TriggerName must
        /// not be null.
        /// </summary>
        public int CompareTo(TriggerRetryRecord other)
        {
            return TriggerName.CompareTo(other.TriggerName);
        }


        public class TriggerRetryRecordBuilder
        {

            /// <summary>
            /// The builder's single instance; toRetryRecord returns it without copying, so later
            /// setter calls still change it.
            /// </summary>
            private readonly TriggerRetryRecord record;

            public TriggerRetryRecordBuilder(String recordId)
            {
                record = new TriggerRetryRecord(recordId);
            }

            public TriggerRetryRecordBuilder ModuleName(String moduleName)
            {
                record.moduleName = moduleName;
                return this;
            }
            public TriggerRetryRecordBuilder TriggerName(String triggerName)
            {
                record.triggerName = triggerName;
                return this;
            }
            public TriggerRetryRecordBuilder TriggerType(String triggerType)
            {
                record.triggerType = triggerType;
                return this;
            }
            /// <summary>
            /// Takes an already parsed long, unlike the Trigger builders that parse text; ToRecord
            /// does the parsing before calling this.
            /// </summary>
            public TriggerRetryRecordBuilder ExecutionRequestDate(long executionRequestDate)
            {
                record.executionRequestDate = executionRequestDate;
                return this;
            }
            public TriggerRetryRecordBuilder SaveReason(String saveReason)
            {
                record.saveReason = saveReason;
                return this;
            }
            public TriggerRetryRecordBuilder ExitStatus(String exitStatus)
            {
                record.exitStatus = exitStatus;
                return this;
            }
            public TriggerRetryRecordBuilder ExecutionId(String executionId)
            {
                record.executionId = executionId;
                return this;
            }
            public TriggerRetryRecordBuilder RetryDate(long retryDate)
            {
                record.retryDate = retryDate;
                return this;
            }

            public TriggerRetryRecordBuilder RetryStatusString(String retryStatusString)
            {
                record.retryStatusString = retryStatusString;
                return this;
            }
            public TriggerRetryRecordBuilder RetryStatusValue(String retryStatusValue)
            {
                record.retryStatusValue = retryStatusValue;
                return this;
            }
            public TriggerRetryRecordBuilder Unread(String unread)
            {
                record.unread = unread;
                return this;
            }
            public TriggerRetryRecord toRetryRecord() { return record; }

        }
    }


}
