// Stand-in for the NiceVibrations plug-in (the phone's vibration motor): vibrations are printed and kept in a list.
using System;
using System.Collections.Generic;

namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager
    {
        public static readonly List<long> vibrations = new List<long>();

        public static void AndroidVibrate(long milliseconds)
        {
            vibrations.Add(milliseconds);
            Console.WriteLine("[vibrate] " + milliseconds + " ms");
        }
    }
}
