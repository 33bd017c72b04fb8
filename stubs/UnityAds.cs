// Stand-in for Unity Ads (UnityEngine.Monetization and UnityEngine.Advertisements): no ad network;
// every placement is ready once the service is initialized, and showing an ad prints it.
namespace UnityEngine.Monetization
{
    public enum ShowResult
    {
        Finished,
        Skipped,
        Failed
    }

    public delegate void ShowAdFinishCallback(ShowResult result);

    public class PlacementContent
    {
        public string placementId;
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show(ShowAdFinishCallback callback = null)
        {
            Engine.say(placementId + " ad shown");
            // This stub reports Finished at once for every placement, while Unity Ads hands the
            // callback the real outcome, Skipped or Failed included, when the ad closes.
            callback?.Invoke(ShowResult.Finished);
        }
    }

    public static class Monetization
    {
        static bool initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static PlacementContent GetPlacementContent(string placementId)
        {
            return new ShowAdPlacementContent { placementId = placementId };
        }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static bool loaded;

        public static bool IsReady(string placementId)
        {
            return loaded;
        }

        public static class Banner
        {
            public static void Load(string placementId)
            {
                loaded = true;
            }

            public static void Show(string placementId)
            {
                Engine.say(placementId + " ad shown");
            }

            public static void Hide(bool destroy)
            {
                Engine.say("banner ad hidden");
            }
        }
    }
}
