/*
 * Waits startDelay, then spawns and plays a freeze particle effect at each affected tile's grid
 * position, and calls onFinished after a further finishTime.
 */
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class FreezeEffectListener : GenericEffectListener
    {
        Framework.Core.ServiceLocator.ServiceReference<IGrid> grid = new Framework.Core.ServiceLocator.ServiceReference<IGrid>();
        [SerializeField] float startDelay = 0.2f;
        [SerializeField] float finishTime = 0.2f;

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(Results.GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            Framework.Routines.Routine.WaitForSeconds(startDelay, () =>
            {
                for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
                {
                    // The position comes from grid coordinates through the IGrid service rather
                    // than from tile visuals.
                    Vector3 tileWorldPosition = grid.Reference.CoordinatesToWorldPosition(gameResult.AffectedTiles[i].Coordinates);
                    PoolMember freezeEffect = SimplePool.SpawnType(VisualEffectsPoolDataItem.FreezeEffect, tileWorldPosition, Quaternion.identity, 2f);
                    freezeEffect.GetComponent<ParticleSystem>().Play();
                }

                // onFinished is timed by finishTime alone and does not wait for the particles to
                // end.
                Framework.Routines.Routine.WaitForSeconds(finishTime, onFinished);
            });
        }
    }
}
