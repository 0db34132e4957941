// Stand-in for the Chartboost SDK's Chartboost and CBLocation (namespace ChartboostSDK):
// interstitial cache, show and the close event, as AdsManager uses them. Nothing is shown and no
// network is used: cacheInterstitial caches a blank ad at once, and showInterstitial uses it up and
// raises didCloseInterstitial at once. The stand-in's own control surface (tests only):
//   Chartboost.Shown         locations of the interstitials shown, in order.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        readonly string name;

        CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public static class Chartboost
    {
        public static event Action<CBLocation> didCloseInterstitial;

        public static readonly List<CBLocation> Shown = new List<CBLocation>();

        static readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();

        public static bool hasInterstitial(CBLocation location)
        {
            return cached.Contains(location);
        }

        public static void cacheInterstitial(CBLocation location)
        {
            cached.Add(location);
        }

        public static void showInterstitial(CBLocation location)
        {
            if (!cached.Remove(location))
                return;
            Shown.Add(location);
            if (didCloseInterstitial != null)
                didCloseInterstitial(location);
        }
    }
}
