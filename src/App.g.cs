// What the phone SDK's markup compiler generates from App.xaml.
namespace Quatalia
{
    public partial class App : System.Windows.Application
    {
        private bool _contentLoaded;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/Quatalia;component/App.xaml", System.UriKind.Relative));
        }
    }
}
