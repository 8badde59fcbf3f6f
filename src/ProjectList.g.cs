// What the phone SDK's markup compiler generates from ProjectList.xaml.
namespace Quatalia
{
    public partial class ProjectList : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Controls.ListBox projects;
        private bool _contentLoaded;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/Quatalia;component/ProjectList.xaml", System.UriKind.Relative));
            this.projects = ((System.Windows.Controls.ListBox)(this.FindName("projects")));
        }
    }
}
