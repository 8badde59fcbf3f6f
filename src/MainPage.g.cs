// What the phone SDK's markup compiler generates from MainPage.xaml.
namespace Quatalia
{
    public partial class MainPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Controls.Canvas canvas;
        internal Microsoft.Phone.Controls.WebBrowser webView;
        internal System.Windows.Controls.Image splash;
        internal System.Windows.Controls.Image splash2;
        internal System.Windows.Controls.TextBlock touchDisabler;
        private bool _contentLoaded;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/Quatalia;component/MainPage.xaml", System.UriKind.Relative));
            this.canvas = ((System.Windows.Controls.Canvas)(this.FindName("canvas")));
            this.webView = ((Microsoft.Phone.Controls.WebBrowser)(this.FindName("webView")));
            this.splash = ((System.Windows.Controls.Image)(this.FindName("splash")));
            this.splash2 = ((System.Windows.Controls.Image)(this.FindName("splash2")));
            this.touchDisabler = ((System.Windows.Controls.TextBlock)(this.FindName("touchDisabler")));
        }
    }
}
