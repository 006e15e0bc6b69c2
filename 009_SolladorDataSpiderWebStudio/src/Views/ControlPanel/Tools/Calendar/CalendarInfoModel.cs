/*
 * Wraps a CustomCalendarInfo for list display. It passes the name through and converts the Created
 * and Modified values with DateTimeUtil.FromJavaTime on every read. ImageUri is a static pack
 * path, so every row shows the same small calendar icon.
 */
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Calendar;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar {
    public class CalendarInfoModel {
        private readonly CustomCalendarInfo info;

        public CalendarInfoModel(CustomCalendarInfo info) {
            this.info = info;
        }

        public static string ImageUri {
            get {
                return "/WebStudio.Studio;component/Images/ControlPanel/Calendar/Calendar_small.png";
            }
        }

        public string Name {
            get {
                return info.Name;
            }
        }

        public System.DateTime Created {
            get {
                return DateTimeUtil.FromJavaTime(info.Created);
            }
        }

        public System.DateTime Modified {
            get {
                return DateTimeUtil.FromJavaTime(info.Modified);
            }
        }
    }
}
