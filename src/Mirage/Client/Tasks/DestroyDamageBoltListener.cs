/*
 * Fires a damage bolt at each affected tile of an ability result and shows a damage or destroy
 * icon at each target. onFinished runs only after every per-tile chain has completed. For OnPlay
 * triggers the bolts start at the acting player's base position, and otherwise at the source
 * tile's visuals. Each tile's amount is negated for display, and an amount of zero selects the
 * destroy icon.
 */
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Pooling;
using Promises;

using Mirage = Pelsara.Mirage;

namespace Pelsara.Mirage.Client.Tasks
{
	public	class DestroyDamageBoltListener : GenericEffectListener
	{
        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            // With no targets the listener finishes at once, so the caller is not left waiting on
            // an empty promise set.
            if (gameResult.AffectedTiles.Length <= 0)
            {
                onFinished();
                return;
            }

            // Done runs onFinished when the combined promise from FireBolts resolves.
            FireBolts(gameResult).Done(onFinished);
        }

        IPromise FireBolts(GenericAbilityEffectResult gameResult)
        {
            UnityEngine.Vector3 startWorldPos = UnityEngine.Vector3.zero;

            switch (gameResult.AbilityTriggerType)
            {
                case AbilityTriggerType.OnPlay:
                    startWorldPos = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
                    break;
                default:
                    startWorldPos = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
                    break;
            }

            var promises = new List<IPromise>();
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                UnityEngine.Vector3 affectedWorldPos = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                // Tiles holding a base aim at their controller's base position in the UI, not at the tile.
                if (gameResult.AffectedTiles[i].Base != null)
                {
                    affectedWorldPos = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.AffectedTiles[i].Base.Controller.GetPlayerType());
                }
                
	            // The pooled bolt spawns half a unit above the start, but the bolt routine itself
	            // is given startWorldPos.
	            UnityEngine.Vector3 spawnPos = startWorldPos + UnityEngine.Vector3.up * 0.5f;

	            Graphics.AbilityGraphics.PlayBoltEffect playBoltEffect = Pelsara.Pooling.SimplePool.SpawnType(Mirage.Pooling.VisualEffectsPoolDataItem.GenericDamageBolt, spawnPos, UnityEngine.Quaternion.identity).GetComponent<Graphics.AbilityGraphics.PlayBoltEffect>();
                // The amount is negated for display, so -3 shows as 3. Zero picks the Destroy icon
                // and calls Show instead of ShowValue.
                int damage = gameResult.AffectedTileData[i] * -1;
	            Mirage.Graphics.AbilityGraphics.EffectIcon effectIcon = Pelsara.Pooling.SimplePool.SpawnType(damage != 0 ? Mirage.Pooling.EffectIconPoolDataItem.Damage : Mirage.Pooling.EffectIconPoolDataItem.Destroy, affectedWorldPos, UnityEngine.Quaternion.identity).GetComponent<Mirage.Graphics.AbilityGraphics.EffectIcon>();
		        // Each tile's chain is bolt, then icon, then despawn. damage and effectIcon are
		        // declared inside the loop, so every closure keeps its own tile's values.
		        promises.Add(Promise.Routine(playBoltEffect.TriggerStartEffectRoutine(startWorldPos, affectedWorldPos))
			        .Then(() => damage != 0 ? effectIcon.ShowValue(damage) : effectIcon.Show())
			        .Then(() => effectIcon.Despawn()));
            }

            // Resolves only when every per-tile chain has resolved.
            return Promise.All(promises);
        }
	}
}
