/*
 * Holds a portrait and a widescreen variant of one tutorial and picks between them using the
 * window service's current orientation.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using System;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
    [Serializable]
    public class OrientationTutorialsBase
    {
    }

    [Serializable]
    public class OrientationTutorials<T> : OrientationTutorialsBase where T : TutorialBase
    {
        [SerializeField]
        private T portraitVersion;

        [SerializeField]
        private T widescreenVersion;

        public T PortraitVersion
        {
            get
            {
                return portraitVersion;
            }
        }

        public T WidescreenVersion
        {
            get
            {
                return widescreenVersion;
            }
        }

        /// <summary>
        /// Static, so all instances of the same T share one service reference.
        /// </summary>
        private static ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();

        /// <summary>
        /// If the widescreen variant is missing, portrait is used in every orientation; otherwise
        /// only Landscape picks widescreen.
        /// </summary>
        public T GetTutorialForCurrentOrientation()
        {
            if (widescreenVersion == null)
            {
                return portraitVersion;
            }

            var orientation = windowService.Reference.GetOrientationID();

            return orientation == OrientationID.Landscape ? widescreenVersion : portraitVersion;
        }
    }
}
