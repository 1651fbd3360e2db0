// Stand-in for Unity Analytics (UnityEngine.Analytics): the events sent are kept in Analytics.Events.
using System.Collections.Generic;
using UnityStub;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<(string name, IDictionary<string, object> data)> Events = new List<(string, IDictionary<string, object>)>();

        static Analytics()
        {
            Engine.Resetting += Events.Clear;
        }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add((customEventName, eventData));
        }
    }

    public static class AnalyticsEvent
    {
        public static void LevelStart(int levelIndex, IDictionary<string, object> eventData)
        {
            Analytics.CustomEvent("level_start", new Dictionary<string, object>(eventData ?? new Dictionary<string, object>()) { ["level_index"] = levelIndex });
        }

        public static void LevelComplete(int levelIndex)
        {
            Analytics.CustomEvent("level_complete", new Dictionary<string, object> { ["level_index"] = levelIndex });
        }
    }
}
