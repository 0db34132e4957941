// Stand-in for the GameAnalytics SDK's GameAnalytics class (namespace GameAnalyticsSDK): it only
// records the calls made to it, nothing is sent. The stand-in's own control surface (tests only):
//   GameAnalytics.Calls    names of the calls made, in order.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static readonly List<string> Calls = new List<string>();

        public static void Initialize()
        {
            Calls.Add("Initialize");
        }
    }
}
