/*
 * Draws a chain-link visual for a group heal. A source effect appears at the affected tile, chains
 * join every affected tile into a tree that grows from there, and then each tile gets a heal
 * effect and a heal popup. OnResultActivated skips empty results and otherwise runs ShowLink.
 * ShowLink looks up tile positions once, orders the tiles by distance from the start and calls
 * onFinished after the final wait. The serialized timings set each wait and also size the source
 * effect's lifetime.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class KindredsGraceEffectListener : GenericEffectListener
    {
        #region Serialized Fields

        [SerializeField] private float mainEffectToChainsTime = 1f;
        [SerializeField] private float chainsDuration = 1.5f;
        [SerializeField] private float delayBetweenChains = 0.1f;
        [SerializeField] private float chainsToAffectedTime = 0.3f;
        [SerializeField] private float affectedToPopupTime = 0.3f;
        [SerializeField] private float popupToFinishTime = 0.2f;

        #endregion

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length <= 0)
            {
                onFinished();
                return;
            }

            Routine.Start(ShowLink(gameResult, onFinished));
        }

        private IEnumerator ShowLink(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            var startPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;

            var tiles = new List<Tile>();
            // Dictionary.Add throws on a repeated key, so AffectedTiles must not list the same
            // tile twice.
            var tilePositions = new Dictionary<Tile, Vector3>();
            for (int t = 0; t < gameResult.AffectedTiles.Length; t++)
            {
                var tile = gameResult.AffectedTiles[t];
                tiles.Add(tile);
                var pos = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[t]).transform.position;
                tilePositions.Add(tile, pos);
            }

            // Nearest tiles come first, so each tile's chain can attach only to the start or to a
            // tile that is already linked.
            tiles = tiles.OrderBy(tile => Vector3.Distance(startPosition, tilePositions[tile])).ToList();

            // Keeps the source effect alive for the whole link. With defaults and four tiles: 1 +
            // 0.3 + 0.3 + 0.2 + 0.1 + 0.1 * 3 = 2.2 seconds.
            float totalDuration = mainEffectToChainsTime + chainsToAffectedTime + affectedToPopupTime + popupToFinishTime + 0.1f;
            if (tiles.Count > 1)
                totalDuration += delayBetweenChains * (tiles.Count - 1);
            SpawnEffectAtPosition(startPosition, VisualEffectsPoolDataItem.KindredsGraceSource, 0f, 0f, totalDuration);
            yield return new WaitForSeconds(mainEffectToChainsTime);

            int chainsSpawned = 0;
            for (int i = 0; i < tiles.Count; ++i)
            {
                var tile = tiles[i];
                var tilePosition = tilePositions[tile];
                // A tile that sits at the start position gets no chain of its own, and the loop
                // skips the between-chain wait for it.
                if (tilePosition == startPosition)
                    continue;
                var previous = startPosition;

                var distance = Vector3.Distance(startPosition, tilePosition);
                // Picks the closest of the start and the earlier tiles as the chain's origin. With
                // the start at x=0 and tiles at x=1 and x=2, the x=2 tile links from x=1 (distance
                // 1) rather than from the start (distance 2).
                for (int j = 0; j < i; ++j)
                {
                    var newPosition = tilePositions[tiles[j]];
                    var newDistance = Vector3.Distance(tilePosition, newPosition);
                    if (newDistance < distance)
                    {
                        distance = newDistance;
                        previous = newPosition;
                    }
                }
                // Each later chain is shorter by one delay (1.5, 1.4, 1.3 seconds by default), so
                // chains started one after another fade out together.
                SpawnChains(previous, tilePosition, VisualEffectsPoolDataItem.KindredsGraceChain, 0.2f, 0.2f, 0f, chainsDuration - chainsSpawned * delayBetweenChains);
                chainsSpawned++;

                if (i < tiles.Count - 1)
                    yield return new WaitForSeconds(delayBetweenChains);
            }
            yield return new WaitForSeconds(chainsToAffectedTime);

            Vector3[] tilesPositions = new Vector3[gameResult.AffectedTiles.Length];
            for (int t = 0; t < gameResult.AffectedTiles.Length; t++)
            {
                tilesPositions[t] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[t]).transform.position;
                SpawnEffectAtPosition(tilesPositions[t], VisualEffectsPoolDataItem.HealEffectAffected);
            }
            yield return new WaitForSeconds(affectedToPopupTime);

            for (int t = 0; t < gameResult.AffectedTiles.Length; t++)
            {
                ShowIconPopup(EffectIconPoolDataItem.Heal, tilesPositions[t], gameResult.AffectedTileData[t]);
            }
            yield return new WaitForSeconds(popupToFinishTime);

            onFinished();
        }
    }
}
