// Stand-in for the phone's local notifications plug-in: scheduled reminders are printed and kept until cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum NotificationIcon { Message }

public static class NotificationManager
{
    public static readonly List<(TimeSpan delay, string title, string message)> pending = new List<(TimeSpan, string, string)>();

    public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Message, bool silent = false)
    {
        pending.Add((delay, title, message));
        Console.WriteLine("[notification in " + delay + "] " + title + ": " + message);
    }

    public static void CancelAll() { pending.Clear(); }
}
