/*
 * Stand-in for the phone's shell, the host's part: starts the app from its install folder as the
 * phone would, then hands it each typed line (README lists them) until end of input. An exception
 * that escapes the app's code goes to Application.UnhandledException; unhandled, it ends the app.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Google.AdMob.Ads.WindowsPhone7.WPF;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Quatalia;

public static class Phone
{
    public static void Main()
    {
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        if (!Start())
            return;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Type(line))
                return;
        }
    }

    /// <summary>Creates the app and shows its main page; false when the app ended.</summary>
    public static bool Start()
    {
        return Guarded(() =>
        {
            // The first page is fixed to /MainPage.xaml here, whereas the phone opens the page
            // named as NavigationPage in the app's manifest.
            new App().RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            return true;
        });
    }

    /// <summary>Hands the app one typed line; false when the app ended.</summary>
    public static bool Type(string line)
    {
        return Guarded(() => Handle(line));
    }

    private static bool Guarded(Func<bool> step)
    {
        lock (Dispatcher.Gate)
        {
            try
            {
                return step();
            }
            catch (Exception e)
            {
                if (Application.Current.Raise(e))
                    return true;
                Console.WriteLine("unhandled exception, the app ends: " + e.Message);
                return false;
            }
        }
    }

    private static bool Handle(string line)
    {
        PhoneApplicationFrame frame = App.Instance.RootFrame;
        var page = (PhoneApplicationPage)frame.Content;
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string word = words.FirstOrDefault();
        if (line.TrimStart().StartsWith('{'))
            Find<WebBrowser>(page)?.Notify(line);
        else if (word == "back")
            return frame.BackKey();
        else if (word == "select" && Find<ListBox>(page) is ListBox list)
            list.SelectedItem = list.ItemsSource.Cast<object>().FirstOrDefault(item => item.ToString() == string.Join(" ", words.Skip(1)));
        else if (word == "rotate")
            page.Turn(words[1] == "landscape" ? PageOrientation.Landscape : PageOrientation.Portrait);
        else if (word == "touch")
            Touch.Report(Enum.Parse<TouchAction>(words[1], true), Number(words[2]), Number(words[3]), int.Parse(words[4]));
        else if (word == "tilt")
            Accelerometer.Report(Number(words[1]), Number(words[2]), Number(words[3]));
        else if (word == "screen")
        {
            Console.WriteLine("page " + page.GetType().Name + ", " + page.Orientation + ", system tray " + (SystemTray.IsVisible ? "shown" : "hidden"));
            Print(page.Content, "  ");
        }
        else if (word != null)
            Console.WriteLine("unknown line: " + line);
        return true;
    }

    private static double Number(string text)
    {
        return double.Parse(text, CultureInfo.InvariantCulture);
    }

    private static T Find<T>(UIElement element) where T : UIElement
    {
        if (element is T found)
            return found;
        UIElement[] children = element is UserControl control ? [control.Content] : (element as Panel)?.Children.ToArray() ?? [];
        return children.Select(Find<T>).FirstOrDefault(child => child != null);
    }

    private static void Print(UIElement element, string indent)
    {
        var framed = (FrameworkElement)element;
        string shows = element switch
        {
            ListBox list => "items: " + string.Join(", ", list.ItemsSource?.Cast<object>() ?? []),
            Image image => image.Source,
            WebBrowser browser => "" + browser.Source,
            BannerAd ad => "ad unit " + ad.AdUnitID + ", keywords: " + string.Join(", ", ad.Keywords),
            _ => ""
        };
        if (element.RenderTransform is MatrixTransform transform)
            shows += " at offset " + transform.Matrix.OffsetX + ", " + transform.Matrix.OffsetY;
        Console.WriteLine(indent + element.GetType().Name + " " + framed.Name + ": " + element.Visibility + ", opacity "
            + element.Opacity + ", " + framed.Width + " x " + framed.Height + " " + shows);
        foreach (UIElement child in (element as Panel)?.Children ?? [])
            Print(child, indent + "  ");
    }
}
