/*
 * Stand-in for the AdMob ad SDK for Windows Phone 7: a banner control that loads no ad. EndUpdates
 * with an empty ad unit id fails the ad, as a request without a publisher id would.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Google.AdMob.Ads.WindowsPhone7
{
    public delegate void ErrorEventHandler(object sender, AdException exception);

    public class AdException : Exception
    {
        public AdException(string message) : base(message) { }
    }
}

namespace Google.AdMob.Ads.WindowsPhone7.WPF
{
    public class BannerAd : Control
    {
        public string AdUnitID { get; set; }
        public List<string> Keywords { get; } = new List<string>();
        public event ErrorEventHandler AdFailed;

        public void BeginUpdates() { }

        public void EndUpdates()
        {
            if (string.IsNullOrEmpty(AdUnitID))
                AdFailed?.Invoke(this, new AdException("No ad unit id"));
        }
    }
}
