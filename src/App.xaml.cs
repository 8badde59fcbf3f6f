/*
 * Starts the application: the constructor publishes the static Instance, builds the plugin
 * registry, copies bundled resources into isolated storage, loads Config, registers six plugins
 * keyed by name and creates the root frame. MainPage later reaches Plugins through Instance to
 * initialise each plugin and route script messages to it. The frame becomes the visible root only
 * after its first navigation.
 */
using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Quatalia.Plugins;
using System.Collections.Generic;

namespace Quatalia
{
    public partial class App : Application
    {
        public static App Instance;
        
        public Config Config;
        
        public PhoneApplicationFrame RootFrame { get; private set; }

        private bool phoneApplicationInitialized = false;
        
        public Dictionary<string, QuataliaPlugin> Plugins { get; private set; }
        
        public App()
        {
        	Instance = this;
        	
        	Plugins = new Dictionary<string, QuataliaPlugin>();
        	
            UnhandledException += Application_UnhandledException;
            
            // Config is built before the plugins and the frame because its constructor fills the
            // static settings (DEBUG, ORIENTATION, ACTIVEPROJECT) that showError and MainPage
            // read.
            InitializeComponent();
            ResourceFiles.CopyToIsolatedStorage();
            
            Config = new Config();

            addPlugin(new VibrationPlugin());
            addPlugin(new AccelerometerPlugin());
            addPlugin(new StoragePlugin());
            addPlugin(new MessageBoxPlugin());
            addPlugin(new SoundSystemPlugin());
            addPlugin(new AdMobPlugin());

            InitializePhoneApplication();            
            RootFrame.Obscured += RootFrame_Obscured;
            RootFrame.Unobscured += RootFrame_Unobscured;
        }
        
		public static void showError(string error)
        {
			// The Config constructor resets DEBUG to false before reading the file, so failures
			// while reading the configuration before a debug value of 1 has been applied are not
			// shown.
			if (Config.DEBUG)
				MessageBox.Show(error, "Error", MessageBoxButton.OK);
        }
        
        private void RootFrame_Unobscured(object sender, EventArgs e)
        {
        }

        private void RootFrame_Obscured(object sender, ObscuredEventArgs e)
        {
        }

        public void addPlugin(QuataliaPlugin plugin)
        {
            // The key is PluginName, the same name the page sends as module; Dictionary.Add throws
            // ArgumentException if two plugins share a name, which here would end the App
            // constructor.
            Plugins.Add(plugin.PluginName, plugin);
        }
        
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // Only breaks into an attached debugger; e.Handled is never set here.
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        #region Phone application initialization

        private void InitializePhoneApplication()
        {
            // The flag turns a second call into a no-op, so only one frame and one set of handlers
            // exist.
            if (phoneApplicationInitialized)
                return;
            
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // RootVisual is assigned only once the first page has navigated, so the splash screen
            // stays until then; unsubscribing keeps later navigations from coming here.
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
