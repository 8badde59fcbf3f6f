/*
 * Checks that the sound system's cache and streams keep sounds until they are released, and that a
 * stream reports its end through its completion callback. Messages go in through Phone.Type. The
 * timing checks use Thread.Sleep and WaitFor, so playback runs apart from the typed lines.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

public class SoundSystemTests : PhoneTest
{
    private static string Sound(string command, string parameters)
    {
        return Message("SoundSystem", command, parameters);
    }

    [Fact]
    public void CachedSoundsStayUntilReleased()
    {
        Start();
        // made.wav is copied from hit1.wav, cached, and then deleted from disk, so any later use
        // must come from the cache; starting missing.wav only has to leave the app running.
        string made = Path.Combine(AppContext.BaseDirectory, "App", "wimbledoncourtlegends", "sounds", "made.wav");
        File.Copy(made.Replace("made", "hit1"), made, true);
        Type(Sound("cacheSound", "{\"name\":\"made.wav\"}"), Sound("startSound", "{\"name\":\"missing.wav\",\"volume\":1}"));
        File.Delete(made);

        Type(Sound("startSound", "{\"name\":\"made.wav\",\"volume\":0.5}"));
        // The first stream created gets id 0, and it is built from the cached copy even though the
        // file is gone.
        Assert.Equal("page wp7_quatalia_call_callback(1, { \"STREAMID\": 0 })\n", Type(Sound("createStream", "{\"name\":\"made.wav\",\"callbackid\":1}")));
        Type(Sound("releaseSounds", "{}"));
        // After releaseSounds the cache is empty and the file is deleted, so createStream reports
        // -1.
        Assert.Equal("page wp7_quatalia_call_callback(2, { \"STREAMID\": -1 })\n", Type(Sound("createStream", "{\"name\":\"made.wav\",\"callbackid\":2}")));
    }

    [Fact]
    public void StreamsCallTheirCompletionCallbackWhenPlayedToTheEnd()
    {
        Start();
        // These become streams 0 and 1; stream 1 then gets completion callback 9 and is paused
        // right after playing.
        Type(Sound("createStream", "{\"name\":\"hit2.wav\",\"callbackid\":1}"), Sound("createStream", "{\"name\":\"hit3.wav\",\"callbackid\":2}"));
        string stream = "{\"streamid\":1}";
        Type(Sound("setStreamCompletionCallback", "{\"streamid\":1,\"callbackid\":9}"), Sound("setStreamVolume", "{\"streamid\":1,\"volume\":0.5}"),
            Sound("playStream", "{\"streamid\":0}"), Sound("playStream", stream), Sound("pauseStream", stream));
        Thread.Sleep(400);
        // Resuming the paused stream prints nothing at once; the callback comes only when playback
        // ends.
        Assert.Equal("", Type(Sound("playStream", stream)));
        string done = "page wp7_quatalia_call_callback(9, { \"STREAMID\": 1 })\n";
        Assert.Equal(done, WaitFor(done));
        Thread.Sleep(400);
        // The completion callback is printed once per play, not repeated.
        Assert.Equal("", Said());

        Type(Sound("playStream", stream), Sound("stopStream", stream));
        Thread.Sleep(400);
        // A stopped stream, and a play after releaseStreams, both end without a callback.
        Type(Sound("releaseStreams", "{}"), Sound("playStream", stream));
        Thread.Sleep(400);
        Assert.Equal("", Said());
    }
}
