// Stands in for the Dordevel ad service: the interstitial is printed, not shown.
using UnityEngine;

namespace Dordevel
{
    public class DordevelLocator
    {
        static readonly DordevelLocator plugin = new DordevelLocator();
        public static DordevelLocator getPlugin() => plugin;
        public void ShowInterstitial() => Debug.Log("ad: Dordevel interstitial");
    }
}
