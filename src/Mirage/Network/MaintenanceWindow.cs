/*
 * Turns a maintenance period, given as two decimal Unix-timestamp strings, into start and end
 * times in the device's local time zone.
 */
using System;
using Pelsara.Framework.Core;
using Pelsara.Mirage.Multiplayer.Socket;
using Pelsara.Mirage.Multiplayer.Socket.Services;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows;
using UnityEngine;
using Pelsara.Pangaea.Client;

namespace Pelsara.Mirage.Network
{
    public class MaintenanceWindow
    {
        public MaintenanceWindow(string startUtcTime, string endUtcTime)
        {
            // ulong.Parse throws if either string is null, non-numeric or negative, so a malformed
            // period makes construction fail.
            var utcDateTime = DateTimeExtensions.FromUnixTimestamp(default(DateTime), ulong.Parse(startUtcTime));
            StartTime = utcDateTime.ToLocalTime();
            EndTime = DateTimeExtensions.FromUnixTimestamp(default(DateTime), ulong.Parse(endUtcTime)).ToLocalTime();
        }

        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }
    }
}
