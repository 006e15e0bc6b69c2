/*
 * Holds the FTP server settings edited in the studio, as plain properties plus two derived views
 * used when binding to the UI. PassivePortOptionIntValue translates the PassivePortOption enum to
 * and from an integer through a private lookup table. PassiveModeLocalPortString renders and
 * parses the passive port range as one string, such as "50000" or "50000-50010", and writes the
 * result into the two range properties. Copy transfers every stored setting from another instance,
 * which also moves the derived views because they hold no state of their own.
 */
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Models.FTPServer {
    public class FTPConfigModel {

        public bool IsStartOptionEnabled {
            get; set;
        }

        public int PortNo {
            get; set;
        }

        public int IdleTimeout {
            get; set;
        }

        public int ActiveModeLocalPortNo {
            get; set;
        }

        public PassivePortOption PassivePortOption {
            get; set;
        }

        /// <summary>
        /// Reads and writes go through PassivePortOptionList, so Auto maps to 0 and Manual to 1;
        /// setting 1 stores PassivePortOption.Manual.
        /// </summary>
        public int PassivePortOptionIntValue {
            get {
                return ArrayUtil.Find(PassivePortOptionList, option => option.Key == PassivePortOption).IntValue;
            }
            set {
                PassivePortOption = ArrayUtil.Find(PassivePortOptionList, option => option.IntValue == value).Key;
            }
        }

        public int PassiveModeLocalPortFromNo {
            get; set;
        }

        public int PassiveModeLocalPortToNo {
            get; set;
        }

        /// <summary>
        /// Collapses an equal range to one number: From 50000 and To 50000 give "50000", while From
        /// 50000 and To 50010 give "50000-50010".
        /// </summary>
        public string PassiveModeLocalPortString {
            get {
                if (PassiveModeLocalPortFromNo == PassiveModeLocalPortToNo) {
                    return PassiveModeLocalPortFromNo.ToString();
                }
                return PassiveModeLocalPortFromNo.ToString() + "-" + PassiveModeLocalPortToNo.ToString();
            }
            // Splits on the first dash. "50000" sets both ends to 50000; "-50010" sets From 0 and
            // To 50010; "50000-" sets From 50000 and To 0; "50000-50010" sets both ends. After
            // "-50010" the getter returns "0-50010". With more than one dash only the first two
            // tokens are parsed, and a non-numeric part makes int.Parse throw.
            set {
                string localPort = value;
                int index = localPort.IndexOf("-");
                if (!localPort.Contains("-") || index < 0) {
                    int port = int.Parse(localPort);
                    PassiveModeLocalPortFromNo = port;
                    PassiveModeLocalPortToNo = port;
                } else {
                    string[] tokens = localPort.Split('-');
                    if (index == 0) {
                        int portFrom = int.Parse(tokens[1]);
                        PassiveModeLocalPortFromNo = 0;
                        PassiveModeLocalPortToNo = portFrom;
                    } else if (index == localPort.Length - 1) {
                        int portTo = int.Parse(tokens[0]);
                        PassiveModeLocalPortFromNo = portTo;
                        PassiveModeLocalPortToNo = 0;
                    } else {
                        int portFrom = int.Parse(tokens[0]);
                        int portTo = int.Parse(tokens[1]);
                        PassiveModeLocalPortFromNo = portFrom;
                        PassiveModeLocalPortToNo = portTo;
                    }
                }
            }
        }

        public int MaxLogins {
            get; set;
        }

        public bool IsAnonymousLoginEnabled {
            get; set;
        }

        public int MaxAnonymousLogins {
            get; set;
        }

        /// <summary>
        /// Copies all ten stored properties from other, which must not be null.
        /// </summary>
        public void Copy(FTPConfigModel other) {
            this.IsStartOptionEnabled = other.IsStartOptionEnabled;
            this.PortNo = other.PortNo;
            this.IdleTimeout = other.IdleTimeout;
            this.ActiveModeLocalPortNo = other.ActiveModeLocalPortNo;
            this.PassivePortOption = other.PassivePortOption;
            this.PassiveModeLocalPortFromNo = other.PassiveModeLocalPortFromNo;
            this.PassiveModeLocalPortToNo = other.PassiveModeLocalPortToNo;
            this.MaxLogins = other.MaxLogins;
            this.IsAnonymousLoginEnabled = other.IsAnonymousLoginEnabled;
            this.MaxAnonymousLogins = other.MaxAnonymousLogins;
        }

        /// <summary>
        /// The elements are dynamic anonymous objects, so Key and IntValue in the property lambdas
        /// are resolved at runtime.
        /// </summary>
        private static readonly dynamic[] PassivePortOptionList = new dynamic[] {
            new { Key = PassivePortOption.Auto, IntValue = 0 },
            new { Key = PassivePortOption.Manual, IntValue = 1 }
        };

    }

}
