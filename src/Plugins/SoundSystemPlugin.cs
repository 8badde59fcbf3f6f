using System;
using System.Collections.Generic;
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

        private const int INVALID_STREAM = -1;

        private Dictionary<int, stream> streams = new Dictionary<int, stream>();

        public SoundSystemPlugin()
            : base("SoundSystem")
        {
            
        }

        class stream
        {
            public int CompleteCallbackId { get; set; }
            public int StreamId { get; set; }

            public stream(int streamid)
            {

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


            try
            {
                System.IO.Stream stream = TitleContainer.OpenStream("App/" + Config.ACTIVEPROJECT + "/sounds/" + soundName);
                SoundEffect result = SoundEffect.FromStream(stream);
                FrameworkDispatcher.Update();
                return result;
            }
            catch (Exception)
            {
              
            }

            return null;
        }

        public override void callFunction(string name, Newtonsoft.Json.Linq.JContainer parameters)
        {

            if (name == "cacheSound")
            {
                string soundName = (string)(parameters as JObject)["name"];
                cacheSound(soundName);
            }
            else if (name == "startSound")
            {
                
                string soundName = (string)(parameters as JObject)["name"];
                float volume = (float)(parameters as JObject)["volume"];

                SoundEffect snd = cacheSound(soundName);

                if (snd != null)
                {
                    snd.Play(volume, 0, 0);
                }

               

            }
            else if (name == "releaseSounds")
            {

            }
            else if (name == "createStream")
            {
                string soundName = (string)(parameters as JObject)["name"];
                int callbackid = (int)(parameters as JObject)["callbackid"];
            }
            else if (name == "setStreamCompletionCallback")
            {
                int streamid = (int)(parameters as JObject)["streamid"];
                int callbackid = (int)(parameters as JObject)["callbackid"];
                stream str = getStream(streamid);
                if (str != null)
                {
                    str.CompleteCallbackId = callbackid;
                }
            }
            else if (name == "setStreamVolume")
            {
                int streamid = (int)(parameters as JObject)["streamid"];
                float volume = (float)(parameters as JObject)["volume"];
                stream str = getStream(streamid);
                if (str != null)
                {

                }
            }
            else if (name == "playStream")
            {
                int streamid = (int)(parameters as JObject)["streamid"];
                stream str = getStream(streamid);
                if (str != null)
                {

                }
            }
            else if (name == "pauseStream")
            {
                int streamid = (int)(parameters as JObject)["streamid"];
                stream str = getStream(streamid);
                if (str != null)
                {

                }
            }
            else if (name == "stopStream")
            {
                int streamid = (int)(parameters as JObject)["streamid"];
                stream str = getStream(streamid);
                if (str != null)
                {

                }
            }
            else if (name == "releaseStream")
            {
                int streamid = (int)(parameters as JObject)["streamid"];
                stream str = getStream(streamid);
                if (str != null)
                {
                    streams.Remove(streamid);
                }
            }
            else if (name == "releaseStreams")
            {
                

            }
        }
    }
}
