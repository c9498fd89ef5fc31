/*
 * Lazily creates a single NotificationManager: the first read of Instance constructs it, and every
 * later read returns that same object.
 */
using BeltaRix.config;
using BeltaRix.i18n;
using UnityEngine;

namespace BeltaRix.notification
{
    public class NotificationManager
    {
        /// <summary>
        /// Null until Instance is first read, and never reassigned after that.
        /// </summary>
        private static NotificationManager _instance;

        public static NotificationManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NotificationManager();
                }
                return _instance;
            }
        }

        public void Init()
        {


        }
    }
}
