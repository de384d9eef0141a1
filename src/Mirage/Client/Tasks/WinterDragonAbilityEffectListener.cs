/*
 * Plays a dragon ability that destroys tiles and grants mana. A bolt flies from the destroy source
 * to the last affected tile, hit effects and mana bolts are scheduled on each affected tile as the
 * bolt passes, and onFinished runs after the last tile's wait. ShowEffect reads the Destroy and
 * GainMana parts of the result. It uses the row coordinate y to time each tile against the bolt
 * speed.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class WinterDragonAbilityEffectListener : GenericEffectListener
    {
        #region Serialized Fields

        [SerializeField] private AudioGroup abilityAudio;

        [Header("Bolt Effect")]
        [SerializeField] private VisualEffectsPoolDataItem boltEffect;

        [Header("Hit Effect")]
        [SerializeField] private VisualEffectsPoolDataItem hitEffect;
        [SerializeField] private float heightOffset;
        [SerializeField] private float speed = 1f;
        [SerializeField] private float timeBeforeDestroyEffect = 0.1f;

        [Header("Mana Effect")]
        [SerializeField] private float timeBeforeManaEffect = 0.1f;
        [SerializeField] private float manaBoltDuration = 0.5f;
        [SerializeField] private float manaBoltOffsetRandom = 0.6f;
        [SerializeField] private float manaEffectStagger = 0.086f;

        #endregion

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            IAbilityEffectData destroyEffectData = gameResult[AbilityEffectType.Destroy];
            IAbilityEffectData managainedData = gameResult[AbilityEffectType.GainMana];

            TriggerHeroAbilityAnimation(gameResult.SourceTile);

            if (abilityAudio != null)
                abilityAudio.PlayRandom();

            // With no destroyed tiles, only the animation and audio play and onFinished runs at
            // once.
            if (destroyEffectData.AffectedTiles.Count > 0)
            {
                var startPosition = visualsManager.Reference.GetTileVisuals(destroyEffectData.FirstSourceTile).transform.position;
                var targetPosition = visualsManager.Reference.GetTileVisuals(destroyEffectData.AffectedTiles.Last()).transform.position;
                FireBolt(startPosition, targetPosition, boltEffect, 0f, 0f, 0f, 1f, 0f, false, false, true, speed);
                int distance = destroyEffectData.FirstSourceTile.Coordinates.y;
                for (int i = 0; i < destroyEffectData.AffectedTiles.Count; ++i)
                {
                    // distanceDelta is the row gap from the previous tile, or from the source for
                    // the first tile. Hits are delayed by (distanceDelta - 1) / speed +
                    // timeBeforeDestroyEffect, so with speed 1 and one-row steps each hit comes
                    // 0.1 seconds into that tile's turn.
                    int distanceDelta = Math.Abs(distance - destroyEffectData.AffectedTiles[i].Coordinates.y);
                    distance = destroyEffectData.AffectedTiles[i].Coordinates.y;

                    var affectedTile = destroyEffectData.AffectedTiles[i];
                    Routine.WaitForSeconds(1 / speed * (distanceDelta - 1) + timeBeforeDestroyEffect, () =>
                    {
                        SpawnEffectAtTile(affectedTile, hitEffect);
                    });

                    var affectedTileLocation = Service<IGrid>.Instance.CoordinatesToWorldPosition(destroyEffectData.AffectedTiles[i].Coordinates);
                    // Integer division splits the mana evenly and drops the remainder: 5 mana over
                    // 2 tiles shows 2 bolts per tile.
                    int manaGained = managainedData.GenericAmount / destroyEffectData.AffectedTiles.Count;
                    for (int m = 0; m < manaGained; m++)
                    {
                        float delay = timeBeforeManaEffect + manaEffectStagger * m;
                        var target = affectedTileLocation + Vector3.up * heightOffset;
                        target += UnityEngine.Random.onUnitSphere * manaBoltOffsetRandom;
                        // Bolts on a tile follow the same travel delay and are staggered by
                        // manaEffectStagger, 0.086 seconds each by default.
                        Routine.WaitForSeconds(1 / speed * (distanceDelta - 1) + delay, () =>
                        {
                            FireManaBolt(affectedTileLocation + Vector3.up * heightOffset, gameResult.Player.GetPlayerType(), manaBoltDuration);
                        });
                    }

                    // Before the next tile, waits out this tile's bolt stagger plus one 1 / speed
                    // step per row of gap. For example, 2 bolts, delta 1 and speed 1 give 0.172 +
                    // 1 = 1.172 seconds.
                    yield return new WaitForSeconds(manaGained * manaEffectStagger + 1 / speed * distanceDelta);
                }
            }

            onFinished();
        }
    }
}
