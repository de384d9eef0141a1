/*
 * Plays an optional damage particle whenever a TileObjectDamaged result concerns this tile object.
 * The listener is added in OnInitialize and removed in OnReset with the same filter. The handler
 * is the form that takes no completion callback.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public sealed class PlayDamageAnimationTask : TileObjectResultTask
    {

        [SerializeField]
        private ParticleSystem damageParticle;

        private ServiceReference<VisualsManager> visualsManager;
        private ServiceReference<IGameService> gameService;

        protected override void OnInitialize()
        {
            var resultQueue = gameService.Reference.GameResultQueue;
            resultQueue.AddResultListener<TileObjectDamaged>(OnTileObjectDamaged, IsResultForMe);
        }

        public override void OnReset()
        {
            var resultQueue = gameService.Reference.GameResultQueue;
            resultQueue.RemoveResultListener<TileObjectDamaged>(OnTileObjectDamaged, IsResultForMe);
        }

        private void OnTileObjectDamaged(TileObjectDamaged gameResult)
        {
            // With no particle assigned, a damage result does nothing here.
            if (damageParticle != null)
                damageParticle.Play();
        }
    }
}
