/*
 * A TimeSpan that the engine can serialize, kept as its tick count.
 */
using System;
using UnityEngine;

namespace HyperCasual
{
    /// <summary>
    /// Holds a TimeSpan as a serialized tick count and converts it back on request.
    /// </summary>
    [Serializable]
    public class UnityTimeSpan
    {
        [SerializeField]
        private long ticks;

        /// <summary>
        /// This builds a new object on each read, and it is always 365 days with no leap day.
        /// </summary>
        public static UnityTimeSpan OneYear
        {
            get { return new UnityTimeSpan { ticks = TimeSpan.FromDays(365).Ticks }; }
        }

        public static UnityTimeSpan CreateFromTotalHours(float hours)
        {
            return new UnityTimeSpan { ticks = TimeSpan.FromHours(hours).Ticks };
        }

        public TimeSpan ToTimeSpan()
        {
            return new TimeSpan(ticks);
        }
    }
}
