/*
 * Lets the user switch projects. When the page loads it lists the names of all entries in
 * Config.PROJECTLIST; choosing one makes it the active project through App.Instance.Config and
 * returns to the previous page.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;

namespace Quatalia
{
    public partial class ProjectList : PhoneApplicationPage
    {
        public ProjectList()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {

            List<string> projectNames = new List<string>();

            foreach(KeyValuePair<string, Config.Project> entry  in Config.PROJECTLIST)
            {
                projectNames.Add(entry.Key);
            }

            projects.ItemsSource = projectNames;
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is one of the name strings set as ItemsSource when the page loaded.
            string projectname = (projects.SelectedItem as string);

            App.Instance.Config.setActiveProject(projectname);
            
            this.NavigationService.GoBack();
        }
    }
}
