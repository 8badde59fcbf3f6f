/*
 * Runs the phone's vibration motor for callers. "start" vibrates for the given number of
 * milliseconds and "stop" ends it early; both use the default controller taken once in the
 * constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Devices;

namespace Quatalia.Plugins
{
    public class VibrationPlugin : QuataliaPlugin
    {
        VibrateController vibrate;

        public VibrationPlugin()
            : base("Vibration")
        {
            vibrate = VibrateController.Default;
        }


        public override void init()
        {

        }


        public override void callFunction(string name, Newtonsoft.Json.Linq.JContainer parameters)
        {
            if (name == "start")
            {

                 // A duration that cannot be read as an int, or a Start call that throws, is shown
                 // to the user through App.showError and does not reach the caller.
                 try
                 {
                     int duration = (int)parameters["duration"];

                     if (vibrate != null)
                     {
                         vibrate.Start(TimeSpan.FromMilliseconds(duration));
                     }
                 }
                 catch (Exception ex)
                 {
                     App.showError(ex.Message);
                 }
            }
            else if (name == "stop")
            {
                if (vibrate != null)
                {
                    vibrate.Stop();
                }


                    
            }
           
        }
    }
}
