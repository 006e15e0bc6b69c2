/*
 * Converts between DateTime and Java-style millisecond counts measured from the 1970 UTC epoch,
 * and formats a DateTime as text. FromJavaTime returns local time, while ToJavaTime converts its
 * input to UTC before subtracting the epoch.
 */
using System;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;

namespace Sollador.DataSpider.Framework.Util
{
    public static class DateTimeUtil
    {
        public static readonly DateTime JavaEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// java의 기준시간인 1970년 1월1일 00:00:00.000부터 timeInMillis가 지난 날짜를 생성한다.
        /// </summary>
        public static DateTime FromJavaTime(long timeInMillis)
        {
            double interval = Convert.ToDouble(timeInMillis);
            DateTime dateTimeInUTC = JavaEpoch.Add(TimeSpan.FromMilliseconds(interval));
            // Returning local time means a round trip through ToJavaTime converts back to UTC, so
            // 0 comes back as 0.
            return dateTimeInUTC.ToLocalTime();
        }

        /// <summary>
        /// dateTime이 1970년 1월1일 00:00:00.000부터 몇millis가 지났는지를 잰다.
        /// </summary>
        public static long ToJavaTime(DateTime dateTime)
        {
            // A value whose Kind is Unspecified is treated as local time by ToUniversalTime.
            DateTime dateTimeLocal = dateTime.ToUniversalTime();
            long ticks = dateTimeLocal.Ticks - DateTimeUtil.JavaEpoch.Ticks;
            TimeSpan timeSpan = new TimeSpan(ticks);
			// Ticks are 100 ns units, so a fraction of a millisecond is rounded to the nearest
			// whole millisecond here.
			return Convert.ToInt64(timeSpan.TotalMilliseconds);
        }

        public static string ToDataSpiderDateTimeString(this DateTime dateTime)
        {
            // "zz" gives the signed hour offset and the trailing 00 is copied literally, so an
            // offset of +09 prints as +0900.
            return dateTime.ToString("yyyy-MM-ddTHH:mm:ss.fffzz00");
        }
    }
}
