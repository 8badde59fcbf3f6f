/*
 * Checks what Phone.Start does: it copies the resources into isolated storage once per version,
 * reads the config, registers the plugins, and opens either the active project or a list to pick
 * one from. Each test sets up its config and storage before starting and then reads the static
 * Config values and the page's state.
 */
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Quatalia;
using Xunit;

public class StartTests : PhoneTest
{
    [Fact]
    public void StartCopiesTheResourcesOncePerVersionAndOpensTheActiveProject()
    {
        // Clearing isolated storage forces Start to copy the resources, so the browser opens the
        // copy.
        IsolatedStorageFile.GetUserStoreForApplication().Remove();
        string shown = Start();

        Assert.Contains("browser opens App/wimbledoncourtlegends/index_wp.html (in isolated storage)", shown);
        // All six plugins are registered, in this order.
        Assert.Equal(new[] { "Vibration", "Accelerometer", "Storage", "MessageBox", "SoundSystem", "AdMob" }, App.Instance.Plugins.Keys);
        // The shipped config's windowsphone section overrides its common section.
        Assert.True(Config.FULLSCREEN);
        // Fullscreen hides the system tray, and landscape sizes the browser to 800 by 480.
        Assert.False(SystemTray.IsVisible);
        Assert.Equal(SupportedPageOrientation.Landscape, Config.ORIENTATION);
        Assert.Equal(PageOrientation.Landscape, Page.Orientation);
        Assert.Equal((800.0, 480.0), (Page.webView.Width, Page.webView.Height));

        IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
        store.DeleteFile("App/wimbledoncourtlegends/index_wp.html");
        // With the copied page deleted and the version unchanged, Start does not copy again and
        // loads the page from outside isolated storage.
        Assert.Contains("(not in isolated storage)", Start());
        // BinaryWriter writes a length-prefixed string, and this older version makes the next
        // Start copy the resources again.
        using (var writer = new BinaryWriter(store.OpenFile("CurrentVersion.txt", FileMode.Create)))
            writer.Write("0.0.0.0");
        Assert.Contains("(in isolated storage)", Start());
    }

    [Fact]
    public void WithoutActiveProjectTheListedProjectThatIsPickedIsLoaded()
    {
        Start(@"<quatalia>
  <settings>
    <activeproject></activeproject>
  </settings>
  <projects>
    <defaults>
      <common>
        <fullscreen>0</fullscreen>
      </common>
    </defaults>
    <first>
      <common>
        <fullscreen>0</fullscreen>
      </common>
    </first>
    <second>
      <common>
        <fullscreen>0</fullscreen>
      </common>
      <windowsphone>
        <fullscreen>1</fullscreen>
      </windowsphone>
    </second>
    <first/>
  </projects>
</quatalia>");
        var list = (ProjectList)App.Instance.RootFrame.Content;
        // The list leaves out defaults and shows the duplicate "first" only once.
        Assert.Equal(new[] { "first", "second" }, list.projects.ItemsSource);

        string shown = Type("select second");

        Assert.Equal("second", Config.ACTIVEPROJECT);
        // For "second", the windowsphone section overrides the common fullscreen of 0.
        Assert.True(Config.FULLSCREEN);
        Assert.Same(MainPage.Instance, Page);
        Assert.Contains("browser opens App/second/index_wp.html", shown);
    }

    [Fact]
    public void DebugShowsErrorsAndLoadsFromTheDebugPathAndABadValueKeepsTheValuesBeforeIt()
    {
        // "yes" is a bad fullscreen value: the settings before it (debug and the debug path)
        // apply, and the orientation after it stays portrait, so the tray remains visible.
        string shown = Start(Project("<debug>1</debug>", "<debugdatapath>http://localhost/dev/</debugdatapath>",
            "<fullscreen>yes</fullscreen>", "<displayorientation>landscape</displayorientation>"));

        Assert.Contains("message box [Error]", shown);
        Assert.True(Config.DEBUG);
        Assert.Equal(SupportedPageOrientation.Portrait, Config.ORIENTATION);
        Assert.True(SystemTray.IsVisible);
        // In debug the page loads from the debug path plus the project name, with quatalianative=1
        // added.
        Assert.Contains("browser opens http://localhost/dev/demo/index_wp.html?quatalianative=1", shown);

        Start(Project("<debug>0</debug>", "<debugdatapath>http://localhost/dev/</debugdatapath>"));
        // With debug at 0, an error message prints nothing, and the page loads from the local App
        // path.
        Assert.Equal("", Type(Message("main", "error", "{\"error\":\"boom\"}")));
        Assert.Equal("App/demo/index_wp.html", Page.webView.Source.OriginalString);
    }
}
