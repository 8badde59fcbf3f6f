/*
 * Gives callers access to the phone accelerometer. A "start" call opens the sensor and remembers
 * one callback id, and every second reading is then sent to that callback as a JSON object with X,
 * Y and Z. A "stop" call, and init, unhook the handler, stop the sensor and drop it, so a later
 * start builds a fresh one.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Devices.Sensors;
using System.Windows.Threading;
using System.Text;

namespace Quatalia.Plugins
{
    public class AccelerometerPlugin : QuataliaPlugin
    {
        private Accelerometer accelerometer = null;
        /// <summary>
        /// Toggles between 0 and 1 on each reading, and only readings that bring it back to 0 are
        /// forwarded: of readings 1, 2, 3 and 4, just 2 and 4 reach the callback.
        /// </summary>
        private int skipSecondStep = 0;
        private int callbackid;

        public AccelerometerPlugin()
            : base("Accelerometer")
        {
            
        }


        public override void init()
        {
            stop();
        }



        private void start(int callbackid)
        {
            // Set even when the sensor is already running, so a repeated start only sends later
            // readings to the new callback id.
            this.callbackid = callbackid;
            if (accelerometer == null)
            {
                accelerometer = new Accelerometer();
                accelerometer.ReadingChanged += new EventHandler<AccelerometerReadingEventArgs>(accelerometer_ReadingChanged);

                try
                {
                    accelerometer.Start();
                }catch(Exception ex)
                {
                    App.showError(ex.Message);
                    // Undoes the subscription made above and sets the sensor back to null, so a
                    // failed start leaves nothing half open and the next start tries again.
                    stop();
                }
            
            }
        }

        void accelerometer_ReadingChanged(object sender, AccelerometerReadingEventArgs e)
        {
            skipSecondStep = (skipSecondStep+1)%2;

            if (skipSecondStep == 0)
            {
                callCallback(callbackid, new JObject(new JProperty("X", e.X), new JProperty("Y", e.Y), new JProperty("Z", e.Z)));
            }
        }

        private void stop()
        {
            if (accelerometer != null)
            {
                accelerometer.ReadingChanged -= accelerometer_ReadingChanged;
                accelerometer.Stop();
                accelerometer = null;
                callbackid = -1;
            }
           
            
        }

        public override void callFunction(string name, Newtonsoft.Json.Linq.JContainer parameters)
        {

            if (name == "start")
            {
                int callbackid = (int)parameters["callbackid"];
                start(callbackid);
            }else if (name == "stop")
            {
                stop();
            }
        }
    }
}
