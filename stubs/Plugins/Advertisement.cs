// Stand-in for Unity Ads: no ad network; Show logs the placement and reports Finished at once.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("[ads] showing " + placementId);
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
