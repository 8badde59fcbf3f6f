/*
 * Stand-in for the phone's devices (Microsoft.Devices, Microsoft.Devices.Sensors, System.Windows.Input):
 * the vibration motor prints what it is asked, and the accelerometer and the touch screen report the
 * readings and touches that the host types in through the Report hooks.
 */
using System;
using System.Collections.Generic;

namespace Microsoft.Devices
{
    public class VibrateController
    {
        public static VibrateController Default { get; } = new VibrateController();

        public void Start(TimeSpan duration)
        {
            Console.WriteLine("vibrate " + duration.TotalMilliseconds + " ms");
        }

        public void Stop()
        {
            Console.WriteLine("vibration stopped");
        }
    }
}

namespace Microsoft.Devices.Sensors
{
    public class Accelerometer
    {
        private static readonly List<Accelerometer> started = new List<Accelerometer>();
        public event EventHandler<AccelerometerReadingEventArgs> ReadingChanged;

        public void Start() { started.Add(this); }

        public void Stop() { started.Remove(this); }

        /// <summary>Host hook: a reading for every started accelerometer.</summary>
        public static void Report(double x, double y, double z)
        {
            foreach (Accelerometer sensor in started.ToArray())
                sensor.ReadingChanged?.Invoke(sensor, new AccelerometerReadingEventArgs { X = x, Y = y, Z = z });
        }
    }

    public class AccelerometerReadingEventArgs : EventArgs
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}

namespace System.Windows.Input
{
    public static class Touch
    {
        public static event EventHandler<TouchFrameEventArgs> FrameReported;

        /// <summary>Host hook: a touch frame with one point.</summary>
        public static void Report(TouchAction action, double x, double y, int id)
        {
            var point = new TouchPoint { Action = action, Position = new Point(x, y), TouchDevice = new TouchDevice { Id = id } };
            FrameReported?.Invoke(null, new TouchFrameEventArgs { Point = point });
        }
    }

    public class TouchFrameEventArgs : EventArgs
    {
        internal TouchPoint Point;

        /// <summary>Every element lies at the screen's origin, so positions are the same relative to any.</summary>
        public TouchPointCollection GetTouchPoints(UIElement relativeTo)
        {
            return new TouchPointCollection { Point };
        }
    }

    public class TouchPointCollection : List<TouchPoint> { }

    public class TouchPoint
    {
        public TouchAction Action { get; set; }
        public Point Position { get; set; }
        public TouchDevice TouchDevice { get; set; }
    }

    public enum TouchAction { Down = 1, Move = 2, Up = 3 }

    public class TouchDevice
    {
        public int Id { get; set; }
    }
}
