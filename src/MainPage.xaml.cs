/*
 * Hosts the app page in a WebBrowser and connects it to native code. When the page loads with an
 * active project, it applies the orientation and system tray settings, initialises every plugin
 * and navigates the browser to the project's index_wp.html, hidden under a splash image until a
 * timer removes it. The page talks back through script notify messages holding JSON with module,
 * command and parameters: module main is handled here, and any other name is routed to the plugin
 * registered under it. Native code calls into the page through callJavaScript, which the static
 * Instance makes reachable from plugins and timer threads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Windows.Threading;
using System.ComponentModel;
using Microsoft.Devices;
using Microsoft.Phone.Info;
using System.Net.NetworkInformation;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Shell;
using Microsoft.Devices.Sensors;
using System.Windows.Resources;
using System.Windows.Input;
using System.Threading;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics.Contracts;

using System.Xml.Serialization;

using Microsoft.Phone.Tasks;

using Quatalia.Plugins;

namespace Quatalia
{
    public partial class MainPage : PhoneApplicationPage
    {
    	/// <summary>
    	/// Set to null in OnNavigatedFrom; callJavaScript and removeSplashScreen check it, so calls
    	/// made after leaving the page are dropped.
    	/// </summary>
    	public static MainPage Instance;
    	
    	const int KEY_BACK = 1;
    	
		public double screenWidth;
		public double screenHeight;
		
		/// <summary>
		/// Maps each key code to whether the page claimed the last event for it; KEY_BACK starts
		/// false.
		/// </summary>
		private Dictionary<int, bool> keysHandled = new Dictionary<int, bool>();
		private Timer splashFallbackTimer;
		private Timer splashHideTimer;
		
        // Constructor
        public MainPage()
        {
        	Instance = this;
        
		    // Read once here and treated as the portrait width and height; landscape layouts swap
		    // them.
		    screenWidth = Application.Current.Host.Content.ActualWidth;
		    screenHeight = Application.Current.Host.Content.ActualHeight;
        	
			this.OrientationChanged += MainPage_OrientationChanged;
			
			keysHandled.Add(KEY_BACK, false);
        
            InitializeComponent();
            
            // Only one splash image stays visible: in landscape splash2 gets the swapped size,
            // otherwise splash fills the portrait screen.
            if (Config.ORIENTATION == SupportedPageOrientation.Landscape)
            {
            	splash.Opacity = 0;
            	splash2.Width = screenHeight;
            	splash2.Height = screenWidth;
            }
            else
            {
            	splash2.Opacity = 0;
            	splash.Width = screenWidth;
            	splash.Height = screenHeight;
            }
            

            SupportedOrientations = Config.ORIENTATION;
        }
        
        private void MainPage_OrientationChanged(object sender, Microsoft.Phone.Controls.OrientationChangedEventArgs e)
        {
        	// In any landscape orientation the stored portrait sizes are swapped; for example 480
        	// by 800 becomes 800 wide and 480 high.
        	if (e.Orientation == Microsoft.Phone.Controls.PageOrientation.Landscape ||
        		e.Orientation == Microsoft.Phone.Controls.PageOrientation.LandscapeLeft ||
                e.Orientation == Microsoft.Phone.Controls.PageOrientation.LandscapeRight)
		    {
			    webView.Width = screenHeight;
			    webView.Height = screenWidth;
			    touchDisabler.Width = screenHeight;
			    touchDisabler.Height = screenWidth;
			}
	    	else
			{
				webView.Width = screenWidth;
			    webView.Height = screenHeight;
			    touchDisabler.Width = screenWidth;
			    touchDisabler.Height = screenHeight;
			}
        }
        
		private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
		{
        	Instance = this;
        	
        	// With no active project the project list page is shown instead, and nothing else is
        	// set up.
        	if (Config.ACTIVEPROJECT.Length <= 0)
            {
				NavigationService.Navigate(new Uri("/ProjectList.xaml", UriKind.Relative));
				return;
            }
			
			SupportedOrientations = Config.ORIENTATION;
			
			SystemTray.IsVisible = !Config.FULLSCREEN;
			
			// Every plugin is initialised before the browser is navigated.
			foreach (KeyValuePair<string, QuataliaPlugin> entry in App.Instance.Plugins)
			{
				entry.Value.init();
			}

			loadApp();
		}
        
		private void loadApp()
		{
			string datapath = Config.DEBUGDATAPATH;
			
			// The debug data path is used only in debug mode. It is joined directly to the project
			// name, so it must end with a separator; a path ending in / and project demo give
			// .../demo/index_wp.html?quatalianative=1.
			if (Config.DEBUG && datapath.Length > 0)
			{
				Uri uri = new Uri(datapath + Config.ACTIVEPROJECT + "/index_wp.html?quatalianative=1", UriKind.Absolute);
				webView.Navigate(uri);
			}
			else
			{
				// The relative URI App/<project>/index_wp.html is resolved by the WebBrowser
				// control against isolated storage.
				Uri uri = new Uri("App" + "/" + Config.ACTIVEPROJECT + "/index_wp.html", UriKind.Relative);
				webView.Navigate(uri);
			}
			
			// As a fallback the splash is removed after 10 seconds, even if the page never sends
			// hidesplashscreen; a period of 0 makes the timer fire once.
			splashFallbackTimer = new Timer(removeSplashScreen);
	        splashFallbackTimer.Change(10000, 0);
		}
		
		private void removeSplashScreen(object state)
		{
			// The one-argument Timer constructor passes the timer itself as state, so this
			// disposes whichever timer fired.
			Timer t = state as Timer;
			t.Dispose();
		
			// Once the splash has been removed or the page has been left, later firings only
			// dispose their timer.
			if (Instance != null && Instance.splash != null)
			{
				Instance.Dispatcher.BeginInvoke(() =>
				{
					MainPage p = Instance;
					// Checked again here: the other timer's removal may have run since the check above.
					if (p == null || p.splash == null)
					{
						return;
					}
					
					p.webView.Opacity = 1;
					p.splash.Opacity = 0;
					// The canvas children start as webView, splash, splash2, touchDisabler.
					// Removing index 1 twice drops splash and then splash2, which has moved to
					// index 1, and leaves touchDisabler above webView.
					p.canvas.Children.RemoveAt(1);
					p.splash = null;
					p.splash2.Opacity = 0;
					p.canvas.Children.RemoveAt(1);
					p.splash2 = null;
					
					p.splashFallbackTimer = null;
					p.splashHideTimer = null;
				});
			}
		}
		
		private void webView_ScriptNotify(object sender, NotifyEventArgs e)
		{
			// The message must hold module, command and parameters keys, or the indexer throws. A
			// nested object or array arrives as a Json.NET JContainer; any other value gives null
			// parameters.
			var dec = JsonConvert.DeserializeObject<Dictionary<string, object>>(e.Value);
			
			string module = dec["module"] as string;
			string command = dec["command"] as string;
			
			JContainer parameters = dec["parameters"] as JContainer;
			
			if (module == "main")
			{
				if (command == "init")
				{
		            // deviceinfo becomes the manufacturer, a space, the device name, a space, then
		            // the platform name followed directly by the OS version. Each property read is
		            // guarded on its own, so a failure drops only that part.
		            string deviceinfo = "";
		            string deviceidentity = "";
					
					OperatingSystem os = System.Environment.OSVersion;
		            
		            try
		            {
		            	object o;
		            	if (DeviceExtendedProperties.TryGetValue("DeviceManufacturer", out o))
		            	{
		            		deviceinfo += o as string;
		            		deviceinfo += " ";
		            	}
		            }
		            catch (Exception ex)
		            {
		            	App.showError(ex.Message);
		            }
		            
		            try
		            {
		            	object o;
		            	if(DeviceExtendedProperties.TryGetValue("DeviceName", out o))
		            	{
		            		deviceinfo += o as string;
		            		deviceinfo += " ";
		            	}
		            }
		            catch (Exception ex)
		            {
		            	App.showError(ex.Message);
		            }
		            
		            deviceinfo += os.Platform;
		            deviceinfo += os.Version;
		           	 
		            try
		            {
		            	object o;
		            	if(DeviceExtendedProperties.TryGetValue("DeviceUniqueId", out o))
		            	{
		            		// The identity is the MD5Core hash string of the device unique id
		            		// bytes, or stays empty if that property is unavailable.
		            		deviceidentity = MD5Core.GetHashString(o as byte[]);
		            	}
		            }
		            catch (Exception ex)
		            {
		            	App.showError(ex.Message);
		            }
				
					// Set device information
					callJavaScript("quatalia_set_deviceinformation", new string[] {deviceinfo, deviceidentity});
				}
				else if (command == "hidesplashscreen")
				{
					// A 1 second delay; whichever of this timer and the 10 second timer fires
					// first removes the splash.
					splashHideTimer = new Timer(removeSplashScreen);
	       			splashHideTimer.Change(1000, 0);
				}
				else if (command == "SpecialKeyDownHandled" || command == "SpecialKeyUpHandled")
				{
					// Any key code the page sends is stored, not only KEY_BACK.
					int key = (int)parameters["key"];
					bool handled = (bool)parameters["handled"];
					
					keysHandled[key] = handled;
				}
				else if (command == "openbrowser")
				{
					string url = (string)parameters["url"];
					
					WebBrowserTask wbt = new WebBrowserTask();
					wbt.URL = url;
					wbt.Show();
				}
				else if (command == "enableRawInput")
				{
					bool enable = (bool)parameters["enable"];
					
					if (enable)
					{
						// touchDisabler lies above the browser in the canvas, so while it is
						// visible touches no longer reach the page directly, and
						// Touch_FrameReported forwards the raw frames instead.
						touchDisabler.Visibility = Visibility.Visible;
						Touch.FrameReported += Touch_FrameReported;
					}
					else
					{
						touchDisabler.Visibility = Visibility.Collapsed;
						Touch.FrameReported -= Touch_FrameReported;
					}
				}
				else if (command == "error")
				{
					string error = (string)parameters["error"];
					App.showError(error);
				}
			}
	        else if (App.Instance.Plugins.ContainsKey(module))
	        {
	        	// Other module names go to the plugin with that PluginName; unknown modules are
	        	// ignored.
	        	QuataliaPlugin plugin = App.Instance.Plugins[module];
	        	plugin.callFunction(command, parameters);
	        }
		}
		
		public static void callJavaScript(string function, params string[] parameters)
		{
			try
			{
				if (Instance != null)
				{
					// Page functions carry a wp7_ prefix, so quatalia_touchup calls
					// wp7_quatalia_touchup; script errors are shown only in debug mode.
					Instance.webView.InvokeScript("wp7_" + function, parameters);
				}
			}
			catch (Exception e)
			{
				App.showError(e.Message);
			}
		}
		
		public static void callCallback(int callbackid, JContainer json)
		{
			// A negative id means the page wants no callback; otherwise the id and the serialised
			// JSON are passed as strings.
			if (callbackid >= 0)
			{
	            callJavaScript("quatalia_call_callback", new string[] {
	                    callbackid.ToString(),
	                    json.ToString()
	                });
            }
		}
		
		protected override void OnNavigatedFrom(NavigationEventArgs e)
		{
			// The quit callback is sent only when a project page was loaded.
			if (Config.ACTIVEPROJECT.Length > 0)
			{
            	callJavaScript("quatalia_call_quit_callback");
            }
            Instance = null;
			base.OnNavigatedFrom(e);
		}

		protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
		{
			base.OnBackKeyPress(e);
			
			// The flag is cleared first and e.Cancel is read after quatalia_key_up returns. Back
			// navigation is cancelled only if a SpecialKeyUpHandled or SpecialKeyDownHandled
			// message with handled true has set the flag by then.
			keysHandled[KEY_BACK] = false;
			
			callJavaScript("quatalia_key_up", KEY_BACK.ToString());
			
			e.Cancel = keysHandled[KEY_BACK];
		}
		
	    private void Touch_FrameReported(object sender, TouchFrameEventArgs e)
	    {
	        // Positions are taken relative to touchDisabler, which is given the same size as the
	        // browser. Each point is sent by its action as x, y and touch device id strings.
	        TouchPointCollection touchPoints = e.GetTouchPoints(touchDisabler);
	        
	        foreach (TouchPoint touch in touchPoints)
	        {	            
	            if (touch.Action == TouchAction.Down)
	            {
	            	callJavaScript("quatalia_touchdown", new string[] {touch.Position.X.ToString(), touch.Position.Y.ToString(), touch.TouchDevice.Id.ToString()} );
	            }
	            if (touch.Action == TouchAction.Up)
	            {
	            	callJavaScript("quatalia_touchup", new string[] {touch.Position.X.ToString(), touch.Position.Y.ToString(), touch.TouchDevice.Id.ToString()} );
	            }
	            if (touch.Action == TouchAction.Move)
	            {
	            	callJavaScript("quatalia_touchmove", new string[] {touch.Position.X.ToString(), touch.Position.Y.ToString(), touch.TouchDevice.Id.ToString()} );
	            }
	        }
	    }
    }
}
