/*
 * Shakes the camera when this tile object is damaged and reports the result finished 0.3 s later.
 * The listener is registered in OnInitialize and removed in OnReset with the same IsResultForMe
 * filter.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client.Results;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public sealed class ShakeDamageTask : TileObjectResultTask
    {

        [SerializeField]
        private float shakeAmount;
        [SerializeField]
        private float shakeDuration;

        private ServiceReference<IGameService> gameService;
        private ServiceReference<CameraEffects> cameraEffects;

        protected override void OnInitialize()
        {
            GameResultQueue resultQueue = gameService.Reference.GameResultQueue;
            resultQueue.AddResultListener<TileObjectDamaged>(OnTileObjectDamaged, IsResultForMe);

        }

        public override void OnReset()
        {
            GameResultQueue resultQueue = gameService.Reference.GameResultQueue;
            resultQueue.RemoveResultListener<TileObjectDamaged>(OnTileObjectDamaged, IsResultForMe);
        }

        private void OnTileObjectDamaged(TileObjectDamaged gameResult, System.Action finishResult)
        {
            // Shake length and strength come from the inspector, while the vibrato of 15 and the
            // remaining arguments are fixed.
            cameraEffects.Reference.Shake(shakeDuration, Vector3.one * shakeAmount, 15, 40, false);
            // The finish delay is a fixed 0.3 s tied to this component, independent of
            // shakeDuration, so with a longer shake the result can be reported finished while the
            // camera still moves.
            Routine.WaitForSeconds(this, 0.3f, finishResult);
        }
    }
}
