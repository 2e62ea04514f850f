// Stand-in for the NiceVibrations plug-in (the phone's vibration motor): vibrations are printed.
using System;

namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager
    {
        public static void AndroidVibrate(long milliseconds) { Console.WriteLine("[vibrate] " + milliseconds + " ms"); }
    }
}
