/*
 * Runs the app through the emulator host and checks how MainPage answers the messages its browser
 * page sends and the keys, touches and turns the phone reports. Each test starts the app, feeds it
 * typed lines or JSON messages from the page, then checks the script calls and console output the
 * stubs print, or the on-screen elements. The splash test holds Dispatcher.Gate so that queued
 * dispatcher work cannot run until it lets go.
 */
using System;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Quatalia;
using Xunit;

public class MainMessagesTests : PhoneTest
{
    [Fact]
    public void InitSendsTheDeviceInformationAndIdentity()
    {
        Start();
        DeviceExtendedProperties.TryGetValue("DeviceUniqueId", out object id);
        // The expected identity is computed the way MD5Core.GetHashString does it: uppercase hex
        // of the MD5 of the DeviceUniqueId bytes, which the stub derives from the machine name.
        string identity = Convert.ToHexString(MD5.HashData((byte[])id));
        OperatingSystem os = Environment.OSVersion;

        // Platform and version are joined with no space between them, and only a comma separates
        // that text from the identity.
        Assert.Contains("page wp7_quatalia_set_deviceinformation(Emulator " + Environment.MachineName + " " + os.Platform + os.Version
            + ", " + identity + ")", Type(Message("main", "init")));
    }

    [Fact]
    public void HideSplashScreenRemovesBothSplashImagesOnce()
    {
        Start();
        MainPage page = Page;
        // The stub dispatcher takes Gate before running any queued action, so nothing queued can
        // run until this block exits.
        lock (System.Windows.Threading.Dispatcher.Gate)
        {
            // Both timers fire and find the splash before either removal runs.
            Type(Message("main", "hidesplashscreen"), Message("main", "hidesplashscreen"));
            Thread.Sleep(1500);
        }
        // splash2 is read under Gate so the check cannot race a removal still running; it waits up
        // to 5000 ms.
        Assert.True(SpinWait.SpinUntil(() => { lock (System.Windows.Threading.Dispatcher.Gate) return page.splash2 == null; }, 5000));

        // A third message after the splash is gone must not fail or remove anything else: exactly
        // webView and touchDisabler stay, in that order, and the browser is fully opaque.
        Type(Message("main", "hidesplashscreen"));
        Thread.Sleep(1500);
        Assert.Equal(new UIElement[] { page.webView, page.touchDisabler }, page.canvas.Children);
        Assert.Equal(1, page.webView.Opacity);
    }

    [Fact]
    public void BackIsCancelledOnlyWhenThePageHandlesTheKeyUpCall()
    {
        Start();
        WebBrowser browser = Page.webView;
        // The fake script answers the key_up call from inside InvokeScript, so the handled reply
        // arrives before the back press is decided and cancels it.
        browser.Script = (function, args) => browser.Notify(Message("main", "SpecialKeyUpHandled", "{\"key\":1,\"handled\":true}"));
        Assert.Equal("page wp7_quatalia_key_up(1)\n", Type("back"));

        browser.Script = null;
        Type(Message("main", "SpecialKeyDownHandled", "{\"key\":1,\"handled\":true}"));
        // Phone.Type returns false here because the back key was not cancelled and nothing is
        // behind the page, so the app closes.
        Assert.False(Phone.Type("back"));
        Assert.Equal("page wp7_quatalia_key_up(1)\npage wp7_quatalia_call_quit_callback()\n", Said());
    }

    [Fact]
    public void RawInputForwardsTouchesUntilDisabled()
    {
        Start();
        Type(Message("main", "enableRawInput", "{\"enable\":true}"));
        Assert.Equal(Visibility.Visible, Page.touchDisabler.Visibility);
        // Each touch is forwarded as x, y and the touch id while raw input is on.
        Assert.Equal("page wp7_quatalia_touchdown(10, 20, 3)\npage wp7_quatalia_touchmove(11, 21, 3)\npage wp7_quatalia_touchup(12, 22, 3)\n",
            Type("touch down 10 20 3", "touch move 11 21 3", "touch up 12 22 3"));

        Type(Message("main", "enableRawInput", "{\"enable\":false}"));
        Assert.Equal(Visibility.Collapsed, Page.touchDisabler.Visibility);
        // With raw input off, a touch prints nothing.
        Assert.Equal("", Type("touch down 10 20 3"));
    }

    [Fact]
    public void OtherMessagesOpenTheBrowserReportErrorsAndIgnoreUnknownModules()
    {
        Start(Project("<debug>1</debug>"));
        Assert.Contains("web browser task opens http://example.org/", Type(Message("main", "openbrowser", "{\"url\":\"http://example.org/\"}")));
        Assert.Contains("message box [Error] boom", Type(Message("main", "error", "{\"error\":\"boom\"}")));
        Assert.Equal("", Type(Message("Nothing", "start")));
        // A JSON line reaches the page through Notify, so false here means an exception escaped
        // the app's message handling and no UnhandledException handler marked it handled.
        Assert.False(Phone.Type("{\"command\":\"init\",\"parameters\":{}}"));
    }

    [Fact]
    public void TurningThePhoneSwapsTheBrowserSize()
    {
        Start(Project("<displayorientation>both</displayorientation>"));
        Type("rotate landscape");
        // Landscape swaps the stub screen's 480 x 800 to 800 x 480, for the browser and the touch
        // blocker alike.
        Assert.Equal((800.0, 480.0, 800.0, 480.0), (Page.webView.Width, Page.webView.Height, Page.touchDisabler.Width, Page.touchDisabler.Height));
        Type("rotate portrait");
        Assert.Equal((480.0, 800.0, 480.0, 800.0), (Page.webView.Width, Page.webView.Height, Page.touchDisabler.Width, Page.touchDisabler.Height));
    }
}
