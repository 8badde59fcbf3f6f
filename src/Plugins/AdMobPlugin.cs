/*
 * Places a banner ad over the main page when a caller asks for it. "start" stores the ad unit id
 * and builds the banner; "show" and "addKeyword" build it only if it is still missing; "hide" or a
 * failed ad load collapses it. The banner is a child of the page canvas, and a render transform
 * places it near the bottom edge.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Google.AdMob.Ads.WindowsPhone7.WPF;
using Google.AdMob.Ads.WindowsPhone7;

namespace Quatalia.Plugins
{
    public class AdMobPlugin : QuataliaPlugin
    {
      
        private BannerAd AdControl = null;
        /// <summary>
        /// Ad unit id from the last "start" call; "show" applies it again each time it brings a
        /// hidden banner back.
        /// </summary>
        private string adId = "";

        public AdMobPlugin()
            : base("AdMob")
        {

        }


        public override void init()
        {
           
        }

        private void createAdControl()
        {
            MainPage mainPage = MainPage.Instance;

            // Without a main page nothing is built and AdControl stays null, so callers check it
            // again and a later call retries creation.
            if (mainPage != null)
            {
                AdControl = new BannerAd() { AdUnitID = adId };
                AdControl.AdFailed += new ErrorEventHandler(AdControl_AdFailed);
                mainPage.canvas.Children.Add(AdControl);
                AdControl.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                AdControl.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                AdControl.HorizontalAlignment = HorizontalAlignment.Center;

                MatrixTransform transform = new MatrixTransform();
                Matrix matrix = new Matrix();
                // Centres a band 480 units wide and puts its top 75 units above the bottom of the
                // web view. For an 800 by 480 view the offset is (400 - 240, 480 - 75) = (160,
                // 405).
                matrix.OffsetX = mainPage.webView.Width/2 - 480/2;
                matrix.OffsetY = mainPage.webView.Height-75;
                transform.Matrix = matrix;
                AdControl.RenderTransform = transform;

            }
        }

        public override void callFunction(string name, Newtonsoft.Json.Linq.JContainer parameters)
        {

            if (name == "start")
            {
                adId = (string)parameters["publisherid"];
                createAdControl();
            }
            else if (name == "show")
            {
                if(AdControl == null)
                {
                    createAdControl();
                }

                if (AdControl != null)
                {

                   if(AdControl.Visibility != System.Windows.Visibility.Visible)
                   {

                        AdControl.Visibility = System.Windows.Visibility.Visible;

                        // The stored id is applied again, between BeginUpdates and EndUpdates,
                        // only when a hidden banner becomes visible; showing a banner that is
                        // already visible changes nothing.
                        AdControl.BeginUpdates();
                        AdControl.AdUnitID = adId;
                        AdControl.EndUpdates();
                   }
                }
            }
            else if (name == "hide")
            {
                if (AdControl != null)
                {
                    AdControl.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else if (name == "addKeyword")
            {
                if(AdControl == null)
                {
                    createAdControl();
                }
            
                if (AdControl != null)
                {
                    string keyword = (string)parameters["keyword"];
                    AdControl.Keywords.Add(keyword);
                }
            }
        }

        void AdControl_AdFailed(object sender, AdException exception)
        {
            AdControl.Visibility = Visibility.Collapsed;
        }
    }
}
