// Plain stand-in for Unity's ads service (not the service): initialised and ready; an ad shown is
// printed and ends in the next frame with the result set here.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isInitialized = true;
        /// <summary>Whether an ad is ready, and how the next ad ends: a test may change them.</summary>
        public static bool ready = true;
        public static ShowResult result = ShowResult.Finished;

        public static bool IsReady() => ready;

        public static void Show() => Show("default", null);

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("Ad shown: " + placementId);
            var ended = result;
            showing += () => showOptions?.resultCallback?.Invoke(ended);
        }

        internal static Action showing;

        /// <summary>Ends the ads shown since the last frame.</summary>
        internal static void End()
        {
            var ads = showing;
            showing = null;
            ads?.Invoke();
        }
    }
}
