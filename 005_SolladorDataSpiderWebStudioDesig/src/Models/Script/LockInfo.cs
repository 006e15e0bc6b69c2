/*
 * Holds who locked a script, when, from which host and the script's path, as read-only values.
 * Instances come only from the nested builder returned by Create. Each builder method writes into
 * one shared instance and returns the builder for chaining, and Info returns that same instance,
 * so builder calls made after Info still change it. LockInfoUtil fills one from a Param.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class LockInfo {
        private LockInfo() { }

        public class LockInfoBuilder {
            private readonly LockInfo lockInfo;

            public LockInfoBuilder() {
                lockInfo = new LockInfo();
            }

            public LockInfoBuilder UserName(string userName) {
                lockInfo.userName = userName;
                return this;
            }

            public LockInfoBuilder LockedDate(DateTime lockedDate) {
                lockInfo.lockedDate = lockedDate;
                return this;
            }

            public LockInfoBuilder HostName(string hostName) {
                lockInfo.hostName = hostName;
                return this;
            }

            public LockInfoBuilder ScriptPath(string scriptPath) {
                lockInfo.scriptPath = scriptPath;
                return this;
            }

            public LockInfo Info {
                get { return lockInfo; }
            }
        }

        public static LockInfoBuilder Create() {
            return new LockInfoBuilder();
        }

        private string userName;
        public string UserName {
            get { return userName; }
        }

        private DateTime lockedDate;
        public DateTime LockedDate {
            get { return lockedDate; }
        }

        private string hostName;
        public string HostName {
            get { return hostName; }
        }

        private string scriptPath;
        public string ScriptPath {
            get { return scriptPath; }
        }

        public static class LockInfoUtil {
            /// <summary>
            /// lockedDate text goes through long.Parse, which throws FormatException on non-numeric
            /// input, and the number is then passed to DateTimeUtil.FromJavaTime.
            /// </summary>
            public static LockInfo ToLockInfo(Param param) {
                return Create()
                    .UserName(param["userName"])
                    .LockedDate(DateTimeUtil.FromJavaTime(long.Parse(param["lockedDate"])))
                    .HostName(param["hostName"])
                    .ScriptPath(param["scriptPath"]).Info;
            }
        }
    }
}
