/*
 * Plays sounds for callers through XNA audio in two ways: one-shot effects fired by startSound,
 * and numbered streams that can be started, paused, stopped, given a volume and released. Both
 * ways load sounds through cacheSound, which reads them from the active project's sounds folder
 * and keeps them by file name. Streams get ids counting up from 0 and stay in a dictionary until
 * released. The first playStream starts a 100 ms timer whose check runs on the UI dispatcher,
 * finds streams that ended by themselves and sends each one's id to its completion callback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;

namespace Quatalia.Plugins
{
    public class SoundSystemPlugin : QuataliaPlugin
    {

        /// <summary>
        /// Sent as STREAMID by createStream when the sound could not be loaded; real ids start at
        /// 0, so they never clash with it.
        /// </summary>
        private const int INVALID_STREAM = -1;

        private Dictionary<int, stream> streams = new Dictionary<int, stream>();
        private Dictionary<string, SoundEffect> sounds = new Dictionary<string, SoundEffect>();
        /// <summary>
        /// Only ever counts up, so the id of a released stream is never handed out again.
        /// </summary>
        private int nextStreamId = 0;
        private Timer completionTimer;

        public SoundSystemPlugin()
            : base("SoundSystem")
        {
            
        }

        class stream
        {
            public int CompleteCallbackId { get; set; }
            public int StreamId { get; set; }
            public SoundEffectInstance Instance { get; set; }
            /// <summary>
            /// Set by playStream and cleared by pause, stop and the completion check. A stream
            /// reports completion only while this is true and its instance has reached Stopped, so
            /// pausing or stopping it from a call never fires the callback.
            /// </summary>
            public bool Playing { get; set; }

            public stream(int streamid)
            {
                StreamId = streamid;
                // Stays -1 until setStreamCompletionCallback runs; the completion check still
                // calls back with whatever id is stored here.
                CompleteCallbackId = -1;
            }
        }

        private stream getStream(int id)
        {
            if (streams.ContainsKey(id))
            {
                return streams[id];
            }

            return null;
        }

        public override void init()
        {

        }


        private SoundEffect cacheSound(string soundName)
        {
            if (sounds.ContainsKey(soundName))
            {
                // XNA audio used outside a game loop needs FrameworkDispatcher.Update to be
                // pumped, so every cache hit and every load pumps it once.
                FrameworkDispatcher.Update();
                return sounds[soundName];
            }

            try
            {
                using (System.IO.Stream stream = TitleContainer.OpenStream("App/" + Config.ACTIVEPROJECT + "/sounds/" + soundName))
                {
                    SoundEffect result = SoundEffect.FromStream(stream);
                    FrameworkDispatcher.Update();
                    sounds[soundName] = result;
                    return result;
                }
            }
            catch (Exception)
            {
              
            }

            // Every load failure ends here with null. Nothing is cached under the name, so the
            // next call tries to read the file again.
            return null;
        }

        /// <summary>
        /// Polls the played streams; one that has stopped by itself calls its completion callback.
        /// </summary>
        private void checkStreams(object state)
        {
            // Timer callbacks run on a thread-pool thread, so the check is handed to the UI
            // dispatcher before it reads the stream dictionary and makes callbacks.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                foreach (stream str in streams.Values)
                {
                    if (str.Playing && str.Instance.State == SoundState.Stopped)
                    {
                        str.Playing = false;
                        JContainer obj = new JObject();
                        obj["STREAMID"] = str.StreamId;
                        callCallback(str.CompleteCallbackId, obj);
                    }
                }
            });
        }

        public override void callFunction(string name, Newtonsoft.Json.Linq.JContainer parameters)
        {

            if (name == "cacheSound")
            {
                string soundName = (string)parameters["name"];
                cacheSound(soundName);
            }
            else if (name == "startSound")
            {
                
                string soundName = (string)parameters["name"];
                float volume = (float)parameters["volume"];

                SoundEffect snd = cacheSound(soundName);

                if (snd != null)
                {
                    // Plays once at the given volume (XNA expects 0.0 to 1.0) with pitch and pan
                    // at 0. No instance is kept, so this sound cannot be stopped later.
                    snd.Play(volume, 0, 0);
                }

               

            }
            else if (name == "releaseSounds")
            {
                // Drops the cached effects only; existing streams keep the instances already
                // created from them.
                sounds.Clear();
            }
            else if (name == "createStream")
            {
                string soundName = (string)parameters["name"];
                int callbackid = (int)parameters["callbackid"];
                SoundEffect snd = cacheSound(soundName);
                int streamid = INVALID_STREAM;

                if (snd != null)
                {
                    stream str = new stream(nextStreamId++);
                    str.Instance = snd.CreateInstance();
                    streams.Add(str.StreamId, str);
                    streamid = str.StreamId;
                }

                JContainer obj = new JObject();
                obj["STREAMID"] = streamid;
                callCallback(callbackid, obj);
            }
            else if (name == "setStreamCompletionCallback")
            {
                int streamid = (int)parameters["streamid"];
                int callbackid = (int)parameters["callbackid"];
                stream str = getStream(streamid);
                if (str != null)
                {
                    str.CompleteCallbackId = callbackid;
                }
            }
            else if (name == "setStreamVolume")
            {
                int streamid = (int)parameters["streamid"];
                float volume = (float)parameters["volume"];
                stream str = getStream(streamid);
                if (str != null)
                {
                    str.Instance.Volume = volume;
                }
            }
            else if (name == "playStream")
            {
                int streamid = (int)parameters["streamid"];
                stream str = getStream(streamid);
                if (str != null)
                {
                    str.Instance.Play();
                    str.Playing = true;

                    // One shared timer, created when the first stream is played and polling every
                    // 100 ms from then on.
                    if (completionTimer == null)
                    {
                        completionTimer = new Timer(checkStreams, null, 100, 100);
                    }
                }
            }
            else if (name == "pauseStream")
            {
                int streamid = (int)parameters["streamid"];
                stream str = getStream(streamid);
                if (str != null)
                {
                    str.Instance.Pause();
                    str.Playing = false;
                }
            }
            else if (name == "stopStream")
            {
                int streamid = (int)parameters["streamid"];
                stream str = getStream(streamid);
                if (str != null)
                {
                    str.Instance.Stop();
                    str.Playing = false;
                }
            }
            else if (name == "releaseStream")
            {
                int streamid = (int)parameters["streamid"];
                stream str = getStream(streamid);
                if (str != null)
                {
                    str.Instance.Dispose();
                    streams.Remove(streamid);
                }
            }
            else if (name == "releaseStreams")
            {
                foreach (stream str in streams.Values)
                {
                    str.Instance.Dispose();
                }
                streams.Clear();
            }
        }
    }
}
