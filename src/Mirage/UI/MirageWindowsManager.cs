/*
 * Specializes the window manager by destroying windows built for the other screen orientation and
 * by reporting orientation and platform from the running player. Mobile players count as portrait
 * and everything else as landscape.
 */
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Core;
using Pelsara.Framework.UserInterface;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.UI
{
    public class MirageWindowsManager : WindowManager
    {
        [Header("Debug")]
        [SerializeField]
        bool debugScreen = true;


        [SerializeField, HideIf("debugScreen", false)]
        OrientationID orientation;

        [SerializeField, HideIf("debugScreen", false)]
        PlatformID platform;

        /// <summary>
        /// Editor callback that fills unset debug fields with Portrait and Mobile.
        /// </summary>
        void OnValidate()
        {
            if (orientation == null)
            {
                orientation = OrientationID.Portrait;
            }

            if (platform == null)
            {
                platform = PlatformID.Mobile;
            }
        }

        protected override List<Window> CullWindows(Window[] windows)
        {
            OrientationID orientationID = GetOrientationID();
            PlatformID platformID = GetPlatformID();


            List<Window> culledList = new List<Window>();

            // Walking backwards returns the kept windows in reverse of the input order.
            for (int i = windows.Length - 1; i >= 0; i--)
            {
                Window window = windows[i];

                // Generic windows are kept everywhere. On a desktop build, where orientation is
                // Landscape, a Portrait window's GameObject is destroyed and left out of the list.
                if(window.OrientationID != OrientationID.Generic && window.OrientationID != orientationID)
                {
                    Destroy(window.gameObject);
                    continue;
                }

                culledList.Add(window);
            }

            return culledList;
        }

        public override OrientationID GetOrientationID()
        {
            if (Application.isMobilePlatform)
            {
                return OrientationID.Portrait;
            }

            return OrientationID.Landscape;
        }

        public override PlatformID GetPlatformID()
        {
            if (Application.isMobilePlatform)
            {
                return PlatformID.Mobile;
            }

            // This is checked after the mobile test, so a player reporting both gets Mobile.
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                return PlatformID.WebGL;
            }

            return PlatformID.Standalone;
        }
    }
}
