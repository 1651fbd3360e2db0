// Stand-in for Unity Ads (UnityEngine.Advertisements): every placement is ready at once, and a shown ad
// plays to its end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Unity Ads shown: " + placementId);
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
