// Stands in for the Wazzapps ad service: the interstitial is printed; a native ad is a placeholder
// title whose opening is printed.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Wazzapps
{
    public class WazzappsLocator
    {
        static readonly WazzappsLocator plugin = new WazzappsLocator();
        public static WazzappsLocator getPlugin() => plugin;
        public void ShowInterstitial() => Debug.Log("ad: Wazzapps interstitial");

        public Action ShowNativeOn(Image image, Text text)
        {
            text.text = "Sponsored game";
            return () => Debug.Log("ad: native ad opened");
        }
    }
}
