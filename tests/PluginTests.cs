/*
 * Sends each plugin JSON messages through Phone.Type and checks what the phone prints, or what the
 * page's controls and the registered plugin objects hold afterwards. Each test starts the app
 * first, so the plugins are registered and the page exists before any message arrives. Vibration
 * and the question box take extra setup: a config with debug on so errors are printed, and console
 * input that supplies the button choices.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Google.AdMob.Ads.WindowsPhone7.WPF;
using Quatalia;
using Xunit;

public class PluginTests : PhoneTest
{
    [Fact]
    public void VibrationVibratesForTheDurationAndReportsAMissingOne()
    {
        // Debug is on so that the error from a start without a duration is printed as a message
        // box; with debug at 0, StartTests shows that errors print nothing.
        Start(Project("<debug>1</debug>"));
        Assert.Equal("vibrate 300 ms\n", Type(Message("Vibration", "start", "{\"duration\":300}")));
        Assert.Equal("vibration stopped\n", Type(Message("Vibration", "stop")));
        Assert.StartsWith("message box [Error]", Type(Message("Vibration", "start")));
    }

    [Fact]
    public void AccelerometerSendsEverySecondReadingUntilStopped()
    {
        Start();
        Type(Message("Accelerometer", "start", "{\"callbackid\":4}"));
        // The first reading after a start is swallowed, and only every second one reaches the
        // page, so this tilt prints nothing.
        Assert.Equal("", Type("tilt 0.1 0.2 0.3"));
        // The second reading goes to callback 4; the typed -1 comes back formatted as -1.0.
        Assert.Equal("page wp7_quatalia_call_callback(4, { \"X\": 0.5, \"Y\": -1.0, \"Z\": 0.25 })\n", Type("tilt 0.5 -1 0.25"));

        Type(Message("Accelerometer", "stop"));
        // After stop, two readings in a row print nothing, so the every-second count cannot let
        // one through.
        Assert.Equal("", Type("tilt 0 0 1", "tilt 0 0 1"));
        Type(Message("Accelerometer", "start", "{\"callbackid\":4}"));
        // Calling init on the registered plugin after a fresh start leaves it silent for the next
        // two readings.
        App.Instance.Plugins["Accelerometer"].init();
        Assert.Equal("", Type("tilt 0 0 1", "tilt 0 0 1"));
    }

    [Fact]
    public void StorageIsHandedBackAfterARestart()
    {
        Start();
        // Removing the saved file makes the first load print nothing, since there is nothing to
        // hand back.
        IsolatedStorageFile.GetUserStoreForApplication().DeleteFile("Storage.txt");
        Assert.Equal("", Type(Message("Storage", "loadstorage")));
        Type(Message("Storage", "savestorage", "{\"storage\":\"level=3\"}"));

        // The second Start acts as a restart, and the saved text comes back from isolated storage
        // to the page.
        Start();
        Assert.Equal("page wp7_quatalia_set_storage(level=3)\n", Type(Message("Storage", "loadstorage")));
    }

    [Fact]
    public void MessageBoxesAnswerWithTheButtonThatWasPicked()
    {
        Start();
        string box = "{\"callbackid\":2,\"title\":\"T\",\"message\":\"M\",\"firstbuttontext\":\"Yes\",\"secondbuttontext\":\"No\"}";
        // An info box shows only OK and answers at once with button 0 and the first button's text,
        // without reading the console.
        Assert.Equal("message box [T] M (OK)\npage wp7_quatalia_call_callback(2, { \"BUTTON\": 0, \"BUTTONTEXT\": \"Yes\" })\n",
            Type(Message("MessageBox", "InfoBox", box)));

        // The question box reads its answers from the console in order: "cancel" picks button 1
        // ("No"), and "ok" is used by the next box.
        Console.SetIn(new StringReader("cancel\nok\n"));
        Assert.EndsWith("(2, { \"BUTTON\": 1, \"BUTTONTEXT\": \"No\" })\n", Type(Message("MessageBox", "QuestionBox", box)));
        // With callback id -1 the box is still shown, but no callback is printed.
        Assert.Equal("message box [T] M (OKCancel)\n", Type(Message("MessageBox", "QuestionBox", box.Replace(":2", ":-1"))));
    }

    [Fact]
    public void AdBannerSitsAtTheBottomOfTheBrowserAndShowsAndHides()
    {
        Start();
        Type(Message("AdMob", "start", "{\"publisherid\":\"pub-1\"}"), Message("AdMob", "addKeyword", "{\"keyword\":\"tennis\"}"));
        // Single asserts that start plus addKeyword put exactly one banner on the page's canvas.
        BannerAd ad = Page.canvas.Children.OfType<BannerAd>().Single();
        Matrix matrix = ((MatrixTransform)ad.RenderTransform).Matrix;
        Assert.Equal((160.0, 405.0), (matrix.OffsetX, matrix.OffsetY));
        Assert.Equal(new[] { "tennis" }, ad.Keywords);

        Type(Message("AdMob", "hide"));
        Assert.Equal(Visibility.Collapsed, ad.Visibility);
        Type(Message("AdMob", "show"));
        Assert.Equal((Visibility.Visible, "pub-1"), (ad.Visibility, ad.AdUnitID));

        // A second start with an empty publisher id adds another banner, and that banner stays
        // collapsed even after show.
        Type(Message("AdMob", "start", "{\"publisherid\":\"\"}"), Message("AdMob", "hide"), Message("AdMob", "show"));
        Assert.Equal(Visibility.Collapsed, Page.canvas.Children.OfType<BannerAd>().Last().Visibility);
    }
}
