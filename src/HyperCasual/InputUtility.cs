/*
 * Input helpers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace HyperCasual
{
    public static class InputUtility
    {
        /// <summary>
        /// Creates an EventSystem when the scene has none. A negative threshold keeps the default
        /// drag threshold.
        /// </summary>
        public static void CreateEventSystem(int pixelDragThreshold)
        {
            if (EventSystem.current != null)
            {
                return;
            }
            var eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
            if (pixelDragThreshold >= 0)
            {
                eventSystem.pixelDragThreshold = pixelDragThreshold;
            }
        }
    }
}
