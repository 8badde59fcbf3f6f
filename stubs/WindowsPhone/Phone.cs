/*
 * Stand-in for the Windows Phone SDK (Microsoft.Phone.*, System.Windows.Navigation): the frame and its
 * pages, the web browser control, the shell, device information and tasks. The browser loads nothing;
 * it prints what it is asked to open and call. Members beyond the SDK's own are the host's hooks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public enum SupportedPageOrientation { Portrait = 1, Landscape = 2, PortraitOrLandscape = 3 }
    public enum PageOrientation { Portrait = 1, Landscape = 2, LandscapeLeft = 18, LandscapeRight = 34 }

    public class PhoneApplicationFrame : UserControl
    {
        private readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;
        public event EventHandler<ObscuredEventArgs> Obscured;
        public event EventHandler Unobscured;

        /// <summary>Shows a new page of the class named by x:Class of that XAML; the shown page goes on the back stack.</summary>
        public bool Navigate(Uri source)
        {
            Type type = Xaml.ClassOf(Application.Current.GetType().Assembly, source);
            if (type == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return false;
            }
            // The whole navigation finishes before Navigate returns here: the page is created and
            // shown, and Navigated and Loaded are raised. On the phone Navigate only starts it,
            // and the rest follows asynchronously.
            var page = (PhoneApplicationPage)Activator.CreateInstance(type);
            if (Content is PhoneApplicationPage shown)
            {
                shown.OnNavigatedFrom(new NavigationEventArgs());
                backStack.Push(shown);
            }
            Show(page);
            return true;
        }

        public void GoBack()
        {
            ((PhoneApplicationPage)Content).OnNavigatedFrom(new NavigationEventArgs());
            Show(backStack.Pop());
        }

        /// <summary>
        /// OnNavigatedTo is never called here, whereas the SDK calls it on each page it shows.
        /// </summary>
        private void Show(PhoneApplicationPage page)
        {
            page.NavigationService = new NavigationService(this);
            Content = page;
            Navigated?.Invoke(this, new NavigationEventArgs());
            page.RaiseLoaded();
        }

        /// <summary>Host hook: the back key. False when nothing is behind and the app closes.</summary>
        public bool BackKey()
        {
            var page = (PhoneApplicationPage)Content;
            var e = new CancelEventArgs();
            page.OnBackKeyPress(e);
            if (e.Cancel)
                return true;
            if (backStack.Count > 0)
            {
                GoBack();
                return true;
            }
            page.OnNavigatedFrom(new NavigationEventArgs());
            return false;
        }
    }

    public class PhoneApplicationPage : UserControl
    {
        private SupportedPageOrientation supportedOrientations = SupportedPageOrientation.Portrait;
        public NavigationService NavigationService { get; internal set; }
        public PageOrientation Orientation { get; private set; } = PageOrientation.Portrait;
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        /// <summary>A set that excludes the page's orientation turns the page.</summary>
        public SupportedPageOrientation SupportedOrientations
        {
            get { return supportedOrientations; }
            set
            {
                supportedOrientations = value;
                if (!Turn(Orientation))
                    Turn(Orientation == PageOrientation.Portrait ? PageOrientation.Landscape : PageOrientation.Portrait);
            }
        }

        /// <summary>Host hook: the phone is turned; false when the page does not support that orientation.</summary>
        public bool Turn(PageOrientation orientation)
        {
            if (((int)supportedOrientations & (int)orientation & 3) == 0)
                return false;
            if (orientation != Orientation)
            {
                Orientation = orientation;
                OrientationChanged?.Invoke(this, new OrientationChangedEventArgs { Orientation = orientation });
            }
            return true;
        }

        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e) { }

        protected internal virtual void OnBackKeyPress(CancelEventArgs e) { }
    }

    public class OrientationChangedEventArgs : EventArgs
    {
        public PageOrientation Orientation { get; set; }
    }

    public class ObscuredEventArgs : EventArgs { }

    public class NotifyEventArgs : EventArgs
    {
        public string Value { get; set; }
    }

    public class WebBrowser : Control
    {
        public bool IsScriptEnabled { get; set; }
        public Uri Source { get; private set; }
        public event EventHandler<NotifyEventArgs> ScriptNotify;

        /// <summary>Host hook: stands for the page's scripts; InvokeScript hands each call to it.</summary>
        public Action<string, string[]> Script { get; set; }

        public void Navigate(Uri uri)
        {
            Source = uri;
            string stored = uri.IsAbsoluteUri ? "" : IsolatedStorageFile.GetUserStoreForApplication().FileExists(uri.OriginalString)
                ? " (in isolated storage)" : " (not in isolated storage)";
            Console.WriteLine("browser opens " + uri + stored);
        }

        public object InvokeScript(string scriptName, params string[] args)
        {
            Console.WriteLine("page " + scriptName + "(" + Regex.Replace(string.Join(", ", args), @"\s*\n\s*", " ") + ")");
            Script?.Invoke(scriptName, args);
            // Always null here; the SDK returns the script function's result.
            return null;
        }

        /// <summary>Host hook: the page sends a message.</summary>
        public void Notify(string value)
        {
            ScriptNotify?.Invoke(this, new NotifyEventArgs { Value = value });
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { this.frame = frame; }

        public bool Navigate(Uri source) => frame.Navigate(source);

        public void GoBack() => frame.GoBack();
    }

    public class NavigationEventArgs : EventArgs { }

    public class NavigationFailedEventArgs : EventArgs { }
}

namespace Microsoft.Phone.Shell
{
    /// <summary>
    /// None of these events is ever raised in this stub, whereas the phone raises Launching at
    /// start, Closing on exit, and Deactivated and Activated when the app is left and resumed.
    /// </summary>
    public class PhoneApplicationService
    {
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
    }

    public class LaunchingEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }

    public static class SystemTray
    {
        public static bool IsVisible { get; set; } = true;
    }
}

namespace Microsoft.Phone.Info
{
    public static class DeviceExtendedProperties
    {
        /// <summary>The device name is this machine's name, and the unique id is computed from it.</summary>
        public static bool TryGetValue(string propertyName, out object propertyValue)
        {
            // Only these three names answer; any other gives false, whereas the phone also answers
            // names such as DeviceTotalMemory.
            switch (propertyName)
            {
                case "DeviceManufacturer": propertyValue = "Emulator"; return true;
                case "DeviceName": propertyValue = Environment.MachineName; return true;
                case "DeviceUniqueId": propertyValue = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName)); return true;
            }
            propertyValue = null;
            return false;
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class WebBrowserTask
    {
        public string URL { get; set; }

        public void Show()
        {
            // Only prints the address; the phone opens its web browser.
            Console.WriteLine("web browser task opens " + URL);
        }
    }
}
