/*
 * Drives the app as the emulator does: Phone.Start, then typed lines through Phone.Type, reading what
 * the phone prints. The app keeps static state, so the tests run one at a time.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using Quatalia;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class PhoneTest : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    private int mark;
    private string folder;

    protected PhoneTest()
    {
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        if (folder != null)
            Directory.Delete(folder, true);
    }

    protected static MainPage Page => (MainPage)App.Instance.RootFrame.Content;

    /// <summary>Starts the app in the output folder, or with the given config in a folder of its own.</summary>
    protected string Start(string config = null)
    {
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        if (config != null)
        {
            folder ??= Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(folder, "App"));
            File.WriteAllText(Path.Combine(folder, "App", "quataliaconfig.xml"), config);
            Directory.SetCurrentDirectory(folder);
        }
        Assert.True(Phone.Start());
        return Said();
    }

    /// <summary>A config whose active project "demo" has these settings in its common section.</summary>
    protected static string Project(params string[] settings)
    {
        return "<quatalia>\n<settings>\n<activeproject>demo</activeproject>\n</settings>\n<projects>\n<demo>\n<common>\n"
            + string.Join("\n", settings) + "\n</common>\n</demo>\n</projects>\n</quatalia>\n";
    }

    protected static string Message(string module, string command, string parameters = "{}")
    {
        return "{\"module\":\"" + module + "\",\"command\":\"" + command + "\",\"parameters\":" + parameters + "}";
    }

    /// <summary>Types the lines, each of which must leave the app running; returns what the phone printed.</summary>
    protected string Type(params string[] lines)
    {
        foreach (string line in lines)
            Assert.True(Phone.Type(line), line);
        return Said();
    }

    /// <summary>What the phone printed since the last call.</summary>
    protected string Said()
    {
        lock (Dispatcher.Gate)
        {
            string all = output.ToString();
            string since = all.Substring(mark);
            mark = all.Length;
            return since;
        }
    }

    /// <summary>Waits up to five seconds for the phone to print the text; returns all it printed meanwhile.</summary>
    protected string WaitFor(string text)
    {
        string seen = "";
        SpinWait.SpinUntil(() => (seen += Said()).Contains(text), 5000);
        return seen;
    }
}
