/*
 * Holds a serializable weekly reminder schedule. Each item gives a weekday, a colon-separated
 * time, a title and content, and getHour and getMinute read the time's first and second parts.
 */
using System;
using UnityEngine;

namespace BeltaRix.notification
{
    [Serializable]
    public class NotificationWeekDayConfigItem
    {
        public int dayOfWeek;
        public string time;
        public string title;
        public string content;

        public int getHour()
        {
            // "09:30" parses to 9 here and to 30 in getMinute. A time without a colon makes
            // getMinute throw, and non-numeric parts make int.Parse throw.
            return int.Parse(time.Split(':')[0]);
        }

        public int getMinute()
        {
            return int.Parse(time.Split(':')[1]);
        }
    }

    [Serializable]
    public class NotificationConfig
    {
        public NotificationWeekDayConfigItem[] weekDays;
    }

}
