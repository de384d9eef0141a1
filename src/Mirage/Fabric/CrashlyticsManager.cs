/*
 * Adds two tweak-panel actions under "Crashlytics" that trigger Crashlytics test events: one
 * reports a non-fatal error, the other crashes the app.
 */
using Fabric.Crashlytics;
using Pelsara.Framework.TweakPanel;
using UnityEngine;

namespace Pelsara.Mirage.Fabric
{
    /// <summary>
    /// Fabric's Crashlytics manager.
    /// </summary>
    [TweakableClass( "Crashlytics" )]
    public class CrashlyticsManager : MonoBehaviour
    {
        [TweakAction]
        private void ThrowNonFatal()
        {
            // The global:: prefix is needed because a bare Fabric here would resolve to the
            // enclosing Pelsara.Mirage.Fabric namespace.
            global::Fabric.Crashlytics.Crashlytics.ThrowNonFatal();
        }

        [TweakAction]
        private void Crash()
        {
            global::Fabric.Crashlytics.Crashlytics.Crash();
        }
    }
}
