/*
 * Time helpers count milliseconds from 1970-01-01 on the local clock, so CurrentTimeMillis,
 * ConvertTimeMillis and getTodayZeroTime round-trip with each other, and isSameDay compares
 * against today's local date. formatLeftTime renders a duration as hh:mm:ss, and DictionaryToJson
 * builds a flat JSON object of string pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using HyperCasual;

namespace BeltaRix
{
    public class Utils
    {
        public static long DAY_IN_MILLIS = 1000 * 60 * 60 * 24;
        public static long HOUR_IN_MILLIS = 1000 * 60 * 60;
        public static long MINUTE_IN_MILLIS = 1000 * 60;
        private static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1);

        // returns the number of milliseconds since Jan 1, 1970 (local time)
        public static long CurrentTimeMillis()
        {
            return (long) (DateTime.Now - Jan1st1970).TotalMilliseconds;
        }

        public static DateTime ConvertTimeMillis(long timeInMillis)
        {
            return Jan1st1970.AddMilliseconds(timeInMillis);
        }


        public static Boolean isSameDay(long timeInMillis)
        {
            // Zero is treated as an unset timestamp, so it never counts as today.
            if (timeInMillis == 0)
            {
                return false;
            }

            var date = ConvertTimeMillis(timeInMillis);
            return date.Date.Equals(DateTime.Now.Date);
        }

        public static long getTodayZeroTime(long timeInMillis = 0L)
        {
            DateTime dateTime = DateTime.Now;
            // Zero means the current time; the result is that day's midnight on the same
            // millisecond scale.
            if (timeInMillis != 0L)
            {
                dateTime = ConvertTimeMillis(timeInMillis);
            }

            return (long) (dateTime.Date - Jan1st1970).TotalMilliseconds;
        }

        public static string formatLeftTime(long leftTime)
        {
            // Peels off whole hours, then minutes, then seconds: 3,723,000 ms gives 1, 2 and 3,
            // formatted as "01:02:03"; leftover milliseconds are dropped, and hours past 99 keep
            // all their digits.
            long hours = leftTime / HOUR_IN_MILLIS;
            leftTime -= HOUR_IN_MILLIS * hours;
            long minutes = leftTime / MINUTE_IN_MILLIS;
            leftTime -= MINUTE_IN_MILLIS * minutes;
            long seconds = leftTime / 1000;
            string h = "";
            string m = "";
            string s = "";
            if (hours == 0)
            {
                h = "00";
            }
            else
            {
                h = hours < 10 ? "0" + hours : hours + "";
            }

            if (minutes == 0)
            {
                m = "00";
            }
            else
            {
                m = minutes < 10 ? "0" + minutes : minutes + "";
            }

            if (seconds == 0)
            {
                s = "00";
            }
            else
            {
                s = seconds < 10 ? "0" + seconds : seconds + "";
            }

            return string.Format("{0}:{1}:{2}", h, m, s);
        }

        public static string DictionaryToJson(Dictionary<string,string> dict)
        {
            // With the quote flag set, JavaScriptStringEncode escapes and wraps each key and
            // value, so {a=b} becomes {"a": "b"}; an empty dictionary gives {}.
            var entries = dict.Select(d =>
                string.Format("{0}: {1}", HttpUtility.JavaScriptStringEncode(d.Key, true), HttpUtility.JavaScriptStringEncode(d.Value, true)));
            return "{" + string.Join(",", entries) + "}";
        }
    }

   
}
