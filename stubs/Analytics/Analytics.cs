// Stand-in for Unity Analytics (UnityEngine.Analytics): the events sent go nowhere.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Does nothing here; Unity Analytics sends the event to its service.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
        }
    }

    public static class AnalyticsEvent
    {
        public static void LevelStart(int levelIndex, IDictionary<string, object> eventData)
        {
        }

        public static void LevelComplete(int levelIndex)
        {
        }
    }
}
