/*
 * Holds two static events, one for closing a panel and one for a change of game login; each is
 * raised through Dispatch, which does nothing while no handler is subscribed.
 */
using System;
using Pelsara.Mirage.UI.Windows;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.DonkeyKong 
{
    public static class DonkeyKongManager 
    {
        public static event Action eventClosePanel;

        public static void DispatchPanelCloseEvent()
        {
            eventClosePanel.Dispatch();
        }

        public static event Action eventGameAuthChanged;
        
        public static void DispatchGameAuthChangedEvent()
        {
            eventGameAuthChanged.Dispatch();
        }
    }
}
