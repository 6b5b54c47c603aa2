// Stand-in for the ads service (UnityEngine.Advertisements): it is always ready, and an ad that is
// shown is reported watched to the end on a later frame, as a real ad ends after the call.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady()
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Engine.Print("ad " + placementId + " shown");
            Engine.Later(0, () => options.resultCallback(ShowResult.Finished));
        }
    }
}
